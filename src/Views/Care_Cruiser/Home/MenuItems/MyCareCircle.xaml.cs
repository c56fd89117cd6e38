/*
 * Shows the care client's details for one connected agency and lets the user change the profile
 * photo, switch agency and send invitations. Building the page with the flag constructor posts to
 * the server for the connected agencies and stores the list in the static agencyData. It requests
 * an image for each agency, picks one agency to show (by unread count, by the remembered
 * selection, or the first matching one), saves its position in Settings.indexOfClient and fills
 * the labels. SelectAgency_Tapped takes its index from the tapped Frame's position in its Grid and
 * fills the same labels from agencyData, so that list must be loaded first. A photo change opens a
 * platform picker, receives the bytes through MessagingCenter "ImageSelected", uploads them to
 * blob storage and posts the resulting URL to the server.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCareCircle : ContentPage
    {
        string deviceType = "";
        /// <summary>
        /// These device fields are filled in CallGetClients_ConnectedAgencies just before the
        /// per-agency image requests and passed to each of them; strDevId holds the build number
        /// from ILatestVersion.GetNumber, and strDevIdiom is always "Mobile".
        /// </summary>
        string strDevModel = "";
        string strDevId = "";
        string strDevIdiom = "";
        string strDevPlatform = "";
        string strDevVersion = "";
        string strManufacturer = "";
        /// <summary>
        /// Static, so it is shared by every instance of this page and outlives it; each successful
        /// load replaces it, and SelectAgency_Tapped reads it by Settings.indexOfClient, so a tap
        /// before a load has finished reads the previous list or null.
        /// </summary>
        public static List<ResponseJson_AgencySpecificData> agencyData;
        /// <summary>
        /// Its Tapped event is routed to SelectAgency_Tapped by the flag constructor; the
        /// parameterless constructor does not hook it.
        /// </summary>
        TapGestureRecognizer selectAgency = new TapGestureRecognizer();

        /// <summary>
        /// Builds the XAML only: no agencies are loaded and the agency tap handler is not hooked.
        /// </summary>
        public MyCareCircle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The flag is passed as switchAgency; the returned Task is not awaited, so the constructor
        /// returns at once and the labels fill in when the POST completes, while any exception
        /// thrown before the inner try faults that Task instead of reaching the caller.
        /// </summary>
        public MyCareCircle(bool showDesign)
        {
            InitializeComponent();
            selectAgency.Tapped += SelectAgency_Tapped;
            CallGetClients_ConnectedAgencies(showDesign);
        }
        /// <summary>
        /// Runs each time the page appears; only Android gets the extra margin around the profile
        /// image, and any error while setting it is swallowed.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    profileImage.Margin = new Thickness(20, 10, 10, 20);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Lets the user pick or take a photo and handles the picked bytes; removing the
        /// "ImageSelected" subscription first keeps repeated taps from stacking handlers, each of
        /// which would upload the same picture again.
        /// </summary>
        private async void Upload_ProfilePic(object sender, EventArgs e)
        {
            MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ImageSelected");
            // The action sheet runs in a queued main-thread callback that is not awaited, so the
            // subscription below is already in place before the user chooses; choosing Cancel
            // opens no picker but leaves that subscription active.
            Device.BeginInvokeOnMainThread(async () =>
            {
                string action = await DisplayActionSheet("Please select an action to proceed", "Cancel",null, "Pick from Gallery", "Open Camera");
                switch (action)
                {
                    case "Pick from Gallery":
                        // Android needs a generated file name and the JPEG format for the picker,
                        // while the iOS calls take no arguments.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            string picName = SaveImageName.SetImageFileName();
                            DependencyService.Get<IImagePicker>().LaunchGallery(FileFormat_Enum.JPEG, picName);
                        }
                        else if (Device.RuntimePlatform == Device.iOS)
                        {
                            DependencyService.Get<IImagePicker>().BringUpPhotoGallery();
                        }
                        break;
                    case "Open Camera":
                        // The camera launch is queued on the main thread again, inside the
                        // callback that already runs there.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                string picName = SaveImageName.SetImageFileName();
                                DependencyService.Get<IImagePicker>().LaunchCamera(FileFormat_Enum.JPEG, picName);
                            }
                            else if (Device.RuntimePlatform == Device.iOS)
                            {
                                DependencyService.Get<IImagePicker>().BringUpCamera();
                            }
                        });
                        break;
                }
            });
            // The payload is the picked image as bytes, published under "ImageSelected" by the
            // platform picker launched above.
            MessagingCenter.Instance.Subscribe<byte[]>(this, "ImageSelected", (response) =>
            {
                //convert from byte[] to Imagesource and set it to profile pic image.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var ms = new MemoryStream(response);
                    // The loading panel and overlay are shown for the upload and hidden again on
                    // both the success and the failure path, so a failed upload leaves the screen
                    // usable with the old picture.
                    stack_Loading.IsVisible = true;
                    overlay.IsVisible = true;
                    try
                    {
                    // UploadFileAsync returns a name that is appended to Constants.blobImgURI to
                    // form the public image URL; the image is shown at once and the same URL is
                    // then sent to the server without awaiting it.
                    var profile = await BlobContainer.Instance.UploadFileAsync(ms);
                    this.profileImage.Source = ImageSource.FromUri(new Uri(Constants.blobImgURI + profile));
                    overlay.IsVisible = false;
                    stack_Loading.IsVisible = false;
                    CallService_PhotoUpload(Constants.blobImgURI + profile);
                    }
                    catch (Exception ex)
                    {
                        overlay.IsVisible = false;
                        stack_Loading.IsVisible = false;
                    }
                });
            });
        }
        /// <summary>
        /// Posts mobileNo, loginUUID and the new image URL with the session id as the Authorization
        /// header; Settings.ProfileImage changes only on a success status, a 401 shows the
        /// session-expiry alert and logs out, and other statuses and exceptions leave everything
        /// unchanged.
        /// </summary>
        async void CallService_PhotoUpload(string url)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var requestContent = new JObject();
                    requestContent.Add("mobileNo", Settings.MobilePhone);
                    requestContent.Add("loginUUID", Settings.CareClientId);
                    requestContent.Add("imgURL", url);
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    HttpResponseMessage request = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.uploadProfilePic, new StringContent(requestContent.ToString(), Encoding.UTF8, "application/json"));
                    // The body is parsed before the status is checked, so a body that is not valid
                    // JSON throws into the catch and neither branch below runs.
                    var json = JsonConvert.DeserializeObject<Json_GeneralResponse>(await request.Content.ReadAsStringAsync());
                    if (request.IsSuccessStatusCode)
                    {
                        Settings.ProfileImage = url;
                    }
                    else if (request.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                }
            }
            catch(Exception ex)
            {

            }
        }
        /// <summary>
        /// Shows the agency behind a tapped Frame; its index is the Frame's position among its
        /// parent Grid's children, so the Grid must hold one Frame per agency in agencyData order,
        /// e.g. tapping the third Frame gives index 2 and shows agencyData[2].
        /// </summary>
        public async void SelectAgency_Tapped(object sender, EventArgs e)
        {
            Frame tappedCell = (Frame)sender;
            Settings.indexOfClient = ((Grid)tappedCell.Parent).Children.IndexOf(tappedCell);
            // Convert.ToInt32 turns a null message count into 0, so an agency without a count
            // clears the badge.
            Settings.messageBadge = Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount);
            // Settings names and picture are updated only when a first name is present; otherwise
            // the label is hidden and Settings keep the values of the previous agency.
            if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientFirstName))
            {
                clientName.IsVisible = true;
                Settings.ProfileImage = agencyData[Settings.indexOfClient].clientImageUrl;
                Settings.FirstName = agencyData[Settings.indexOfClient].clientFirstName;
                Settings.LastName = agencyData[Settings.indexOfClient].clientLastName;
                // Displayed as last name, a space, then first name.
                clientName.Text = agencyData[Settings.indexOfClient].clientLastName + " " + agencyData[Settings.indexOfClient].clientFirstName;
            }
            else
                clientName.IsVisible = false;
            if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].companyName))
            {
                agencyName.IsVisible = true;
                agencyNameSpan.Text = agencyData[Settings.indexOfClient].companyName;
            }
            else
                agencyName.IsVisible = false;
            if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].contactNo))
            {
                agencyPhone.IsVisible = true;
                agencyPhoneSpan.Text = agencyData[Settings.indexOfClient].contactNo;
            }
            else
                agencyPhone.IsVisible = false;

            // new Uri throws on a relative or malformed string, so a bad URL falls back to the
            // bundled sample_pic.png just as a blank one does.
            if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].clientImageUrl))
            {
                try
                {
                    this.profileImage.Source = ImageSource.FromUri(new Uri(agencyData[Settings.indexOfClient].clientImageUrl));
                }
                catch (Exception ex)
                {
                    this.profileImage.Source = "sample_pic.png";
                }
            }
            else
                this.profileImage.Source = "sample_pic.png";
            // Type "otherContact" hides the other-contacts section; any other non-blank type shows
            // it with each of its four rows visible only when that detail text is non-blank; a
            // blank type leaves the section as it was for the previous agency.
            if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].type))
            {
                if (agencyData[Settings.indexOfClient].type.Equals("otherContact"))
                {
                    otherContactLayout.IsVisible = false;
                }
                else
                {
                    otherContactLayout.IsVisible = true;
                    if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherPrimaryContactDetail))
                    {
                        primary.IsVisible = true;
                        primarySpan.Text = agencyData[Settings.indexOfClient].otherPrimaryContactDetail;
                    }
                    else
                        primary.IsVisible = false;
                    if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherEmergencyContactDetail))
                    {
                        emergency.IsVisible = true;
                        emergencySpan.Text = agencyData[Settings.indexOfClient].otherEmergencyContactDetail;
                    }
                    else
                        emergency.IsVisible = false;
                    if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherFinancialContactDetail))
                    {
                        financialPOA.IsVisible = true;
                        financialpoaSpan.Text = agencyData[Settings.indexOfClient].otherFinancialContactDetail;
                    }
                    else
                        financialPOA.IsVisible = false;
                    if (!string.IsNullOrWhiteSpace(agencyData[Settings.indexOfClient].otherMedicalContactDetail))
                    {
                        healthPOA.IsVisible = true;
                        healthpoaSpan.Text = agencyData[Settings.indexOfClient].otherMedicalContactDetail;
                    }
                    else
                        healthPOA.IsVisible = false;
                }
            }
            // Closes the agency list opened by Handle_Clicked or by the switch button.
            overlay.IsVisible = false;
            stack_Agency.IsVisible = false;
        }
        /// <summary>
        /// Opens the overlay and agency list, the same as the tap command attached to
        /// btnSwitchAgency during a load.
        /// </summary>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            stack_Agency.IsVisible = true;
        }
        /// <summary>
        /// Loads the connected agencies, chooses which to show and fills the page; with
        /// switchAgency set the first agency in the list is always shown, otherwise the remembered
        /// selection or the agency with the most unread messages wins. A non-success status instead
        /// adds a one-line message label to careHubLayout.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies(bool switchAgency)
        {
            if ((Device.RuntimePlatform == Device.Android))
            {
                // Pixel height divided by density gives device-independent units; e.g. 2400 px at
                // density 3 is 800, and 800 / 3.5 / 16.5 gives a top margin of about 13.85, while
                // on other platforms a page height of 800 / 16.5 gives about 48.5.
                careHubLayout.Margin = new Thickness(0, (float)DeviceDisplay.MainDisplayInfo.Height / (float)DeviceDisplay.MainDisplayInfo.Density / 3.5F / 16.5F, 0, 0);
            }
            else
            {
                careHubLayout.Margin = new Thickness(0, (float)Application.Current.MainPage.Height / (float)16.5F, 0, 0);
            }
            if (switchAgency)
            {
                // The analytics event records whether this load came from an agency switch, with
                // the local time appended.
                AppCenterAnalytics.Instance.CreateAnalytics("User Action", "MyCareCruiseScreen", "LoadData", "SwitchAgency:" + DateTime.Now.ToString());
            }
            else
            {
                AppCenterAnalytics.Instance.CreateAnalytics("User Action", "MyCareCruiseScreen", "LoadData", "SwitchAgency-None:" + DateTime.Now.ToString());
            }
            // Same identity fields as the photo upload; the POST itself sits outside the try, so a
            // network failure faults the returned Task rather than being swallowed here.
            var requestMessage = new JObject();
            requestMessage.Add("mobileNo", Settings.MobilePhone);
            requestMessage.Add("loginUUID", Settings.CareClientId);


            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                HttpResponseMessage request = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getConnectedAgencies_ClientSide, new StringContent(requestMessage.ToString(), Encoding.UTF8, "application/json"));
                try
                {
                    var json = JsonConvert.DeserializeObject<Json_ConnectedAgencies>(await request.Content.ReadAsStringAsync());
                    if (request.IsSuccessStatusCode)
                    {
                        // A success status carrying error code "1003" shows nothing and keeps the
                        // previous agencyData; if the response has no error object, the exception
                        // is caught below and the page stays empty.
                        switch (json.error.code)
                        {
                            case "1003":
                                break;
                            default:
                                agencyData = json.success.data;
                                if (agencyData != null)
                                {
                                    // The switch button appears only when there is more than one
                                    // agency, and each load attaches another tap recognizer to it
                                    // that opens the agency list.
                                    if (agencyData.Count > 1)
                                    {
                                        btnSwitchAgency.IsVisible = true;
                                        btnSwitchAgency.GestureRecognizers.Add(new TapGestureRecognizer()
                                        {
                                            Command = new Command(() =>
                                            {
                                                overlay.IsVisible = true;
                                                stack_Agency.IsVisible = true;
                                            })
                                        });
                                    }
                                    else
                                        btnSwitchAgency.IsVisible = false;
                                    // The build number and device details are read once and reused
                                    // for every agency's image request.
                                    var service = DependencyService.Get<ILatestVersion>();
                                    var builderNumber = service.GetNumber();

                                    strDevModel = DeviceInfo.Model;
                                    strDevId = builderNumber;
                                    strDevIdiom = "Mobile";
                                    strManufacturer = DeviceInfo.Manufacturer;
                                    strDevPlatform = Device.RuntimePlatform;
                                    strDevVersion = DeviceInfo.VersionString;

                                    ////Get the agency image url for each child accounts.
                                    for (int i = 0; i < agencyData.Count; i++)
                                    {
                                        try
                                        {
                                            // The player id is read and stored in
                                            // Settings.PlayerId on every pass; each agency's image
                                            // request is awaited in turn by contactUUID, and a
                                            // failure for one agency is swallowed so the others
                                            // still run.
                                            var imageService = DependencyService.Get<ILatestVersion>();
                                            string playerID = imageService.GetPlayerId();
                                            Settings.PlayerId = playerID;
                                            await Cruiser_Constants.GetConnectedAgencyImage_ClientSide(agencyData[i].contactUUID, Settings.SelectedLanguage, strDevIdiom, strDevModel, strDevId, Device.RuntimePlatform, strDevVersion, playerID, strManufacturer);
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    //Added to extract agenct where has messageBadge.

                                    int holdMessageBadge = 0;
                                    // Keeps the agency with the strictly highest unread count, so
                                    // ties keep the earlier one; e.g. counts 0, 3, 5, 5 pick index
                                    // 2 and set the badge to 5, and if all are 0 the choice stays
                                    // null and Settings.messageBadge is untouched.
                                    ResponseJson_AgencySpecificData responseJson_AgencySpecific_WithBadge = null;
                                    foreach (var caregiverAgency in agencyData)
                                    {
                                        if ((Convert.ToInt32(caregiverAgency.messageCount) > 0))
                                        {
                                            if (Convert.ToInt32(caregiverAgency.messageCount) > holdMessageBadge)
                                            {
                                                holdMessageBadge = Convert.ToInt32(caregiverAgency.messageCount);
                                                responseJson_AgencySpecific_WithBadge = caregiverAgency;
                                                Settings.messageBadge = Convert.ToInt32(caregiverAgency.messageCount);
                                            }
                                        }
                                    }
                                    // Without a switch this is the first agency whose type is not
                                    // "General Enquiries"; with a switch it is the first whose
                                    // type is, or null if none is.
                                    ResponseJson_AgencySpecificData holdFirstAgency = null;
                                    if (switchAgency.Equals(false))
                                        holdFirstAgency = agencyData.FirstOrDefault(d => d.type != "General Enquiries");
                                    else
                                        holdFirstAgency = agencyData.FirstOrDefault(d => d.type == "General Enquiries");

                                    // A remembered agency and name override the unread-count
                                    // choice only when the agency with that contactUUID has a
                                    // first name, last name or company name contained in the
                                    // remembered name; names are tried in that order, and if none
                                    // match the unread-count choice stays.
                                    if ((Settings.LastSelectedAgency != null) && (Settings.LastSelectedName != null))
                                    {
                                        try
                                        {
                                            // When no agency has the remembered contactUUID,
                                            // holdAgencyData is null and reading its names throws,
                                            // so the catch falls back to the first agency.
                                            var holdAgencyData = agencyData.FirstOrDefault(d => d.contactUUID == Settings.LastSelectedAgency);
                                            var index = agencyData.FindIndex(a => a.contactUUID == Settings.LastSelectedAgency);

                                            var fName = holdAgencyData.clientFirstName;
                                            var lName = holdAgencyData.clientLastName;
                                            var agencyName = holdAgencyData.companyName;
                                            if ((fName != null) && (lName != null) && (Settings.LastSelectedName.Contains(fName)) && (Settings.LastSelectedName.Contains(lName)))
                                            {
                                                responseJson_AgencySpecific_WithBadge = agencyData[index];
                                            }
                                            else
                                            {
                                                if ((fName != null) && (Settings.LastSelectedName.Contains(fName)))
                                                {
                                                    responseJson_AgencySpecific_WithBadge = agencyData[index];
                                                }
                                                else
                                                {

                                                    if ((lName != null) && (Settings.LastSelectedName.Contains(lName)))
                                                    {
                                                        responseJson_AgencySpecific_WithBadge = agencyData[index];
                                                    }
                                                    else
                                                    {

                                                        if ((agencyName != null) && (Settings.LastSelectedName.Contains(agencyName)))
                                                        {
                                                            responseJson_AgencySpecific_WithBadge = agencyData[index];
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            responseJson_AgencySpecific_WithBadge = agencyData.First();
                                        }
                                    }
                                    else
                                    {
                                        // With nothing remembered, a normal load shows
                                        // holdFirstAgency even when it is null, which discards the
                                        // unread-count choice; a switch shows holdFirstAgency, or
                                        // the first agency when none has type "General Enquiries".
                                        if (switchAgency.Equals(false))
                                            responseJson_AgencySpecific_WithBadge = holdFirstAgency;
                                        else if (holdFirstAgency == null)
                                            responseJson_AgencySpecific_WithBadge = agencyData.First();
                                        else
                                            responseJson_AgencySpecific_WithBadge = holdFirstAgency;
                                    }

                                    // A switch always shows the first agency, replacing whatever
                                    // the steps above chose.
                                    if (switchAgency)
                                    {
                                        responseJson_AgencySpecific_WithBadge = agencyData.First();
                                    }
                                    // Every non-null choice above comes from agencyData, so its
                                    // index is found and stored unless it is already the stored
                                    // value.
                                    if (responseJson_AgencySpecific_WithBadge != null)
                                    {
                                        // The stored index is recalculated unless it already
                                        // points at the agency displayed.
                                        if (agencyData.IndexOf(responseJson_AgencySpecific_WithBadge) != Settings.indexOfClient)
                                        {
                                            int getIndexNo = agencyData.IndexOf(responseJson_AgencySpecific_WithBadge);
                                            if (getIndexNo > -1)
                                                Settings.indexOfClient = getIndexNo;
                                            else
                                            {
                                                Settings.indexOfClient = 0;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // With no agency chosen, IndexOf(null) is -1 unless the
                                        // list holds a null entry, so the stored index resets to
                                        // 0.
                                        int getIndexNo = agencyData.IndexOf(responseJson_AgencySpecific_WithBadge);
                                        if (getIndexNo > -1)
                                            Settings.indexOfClient = getIndexNo;
                                        else
                                        {
                                            Settings.indexOfClient = 0;
                                        }
                                    }
                                    // Settings.indexOfClient now points at the chosen agency, so
                                    // its count replaces the badge when that count is positive; a
                                    // zero count keeps whatever badge was set earlier.
                                    if (responseJson_AgencySpecific_WithBadge != null)
                                    {
                                        if (responseJson_AgencySpecific_WithBadge.messageCount != null)
                                        {
                                            if (Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount) > 0)
                                            {
                                                Settings.messageBadge = Convert.ToInt32(agencyData[Settings.indexOfClient].messageCount);
                                            }
                                        }
                                    }
                                    // Fills the labels the same way SelectAgency_Tapped does, so a
                                    // change to one of them has to be mirrored in the other.
                                    if (responseJson_AgencySpecific_WithBadge != null)
                                    {
                                        if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.clientFirstName))
                                        {
                                            clientName.IsVisible = true;
                                            Settings.ProfileImage = responseJson_AgencySpecific_WithBadge.clientImageUrl;
                                            Settings.FirstName = responseJson_AgencySpecific_WithBadge.clientFirstName;
                                            Settings.LastName = responseJson_AgencySpecific_WithBadge.clientLastName;
                                            clientName.Text = responseJson_AgencySpecific_WithBadge.clientLastName + " " + responseJson_AgencySpecific_WithBadge.clientFirstName;
                                        }
                                        else
                                        {
                                            clientName.IsVisible = false;
                                        }

                                        if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.companyName))
                                        {
                                            agencyName.IsVisible = true;
                                            agencyNameSpan.Text = responseJson_AgencySpecific_WithBadge.companyName;
                                        }
                                        else
                                            agencyName.IsVisible = false;
                                        // The phone row is hidden when the agency has no contact
                                        // number.
                                        if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.contactNo))
                                        {
                                            agencyPhone.IsVisible = true;
                                            agencyPhoneSpan.Text = responseJson_AgencySpecific_WithBadge.contactNo;
                                        }
                                        else
                                            agencyPhone.IsVisible = false;

                                        // A malformed image URL or a blank one both show the
                                        // bundled sample_pic.png.
                                        if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.clientImageUrl))
                                        {
                                            try
                                            {
                                                this.profileImage.Source = ImageSource.FromUri(new Uri(responseJson_AgencySpecific_WithBadge.clientImageUrl));
                                            }
                                            catch (Exception ex)
                                            {
                                                this.profileImage.Source = "sample_pic.png";
                                            }
                                        }
                                        else
                                            this.profileImage.Source = "sample_pic.png";
                                        // As in SelectAgency_Tapped, "otherContact" hides the
                                        // other-contacts section and a blank type leaves its
                                        // visibility unchanged.
                                        if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.type))
                                        {
                                            if (responseJson_AgencySpecific_WithBadge.type.Equals("otherContact"))
                                            {
                                                otherContactLayout.IsVisible = false;
                                            }
                                            else
                                            {
                                                otherContactLayout.IsVisible = true;
                                                if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.otherPrimaryContactDetail))
                                                {
                                                    primary.IsVisible = true;
                                                    primarySpan.Text = responseJson_AgencySpecific_WithBadge.otherPrimaryContactDetail;
                                                }
                                                else
                                                    primary.IsVisible = false;
                                                if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.otherEmergencyContactDetail))
                                                {
                                                    emergency.IsVisible = true;
                                                    emergencySpan.Text = responseJson_AgencySpecific_WithBadge.otherEmergencyContactDetail;
                                                }
                                                else
                                                    emergency.IsVisible = false;
                                                if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.otherFinancialContactDetail))
                                                {
                                                    financialPOA.IsVisible = true;
                                                    financialpoaSpan.Text = responseJson_AgencySpecific_WithBadge.otherFinancialContactDetail;
                                                }
                                                else
                                                    financialPOA.IsVisible = false;
                                                if (!string.IsNullOrWhiteSpace(responseJson_AgencySpecific_WithBadge.otherMedicalContactDetail))
                                                {
                                                    healthPOA.IsVisible = true;
                                                    healthpoaSpan.Text = responseJson_AgencySpecific_WithBadge.otherMedicalContactDetail;
                                                }
                                                else
                                                    healthPOA.IsVisible = false;
                                            }
                                        }
                                        // Closes the agency list in case this load followed a
                                        // switch made from it.
                                        overlay.IsVisible = false;
                                        stack_Agency.IsVisible = false;
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // A failed status shows the server's first description as a single
                        // truncated white line; this needs success.data with at least one entry,
                        // otherwise the exception is swallowed and nothing is added, and each
                        // failed load adds another label.
                        if ((Device.RuntimePlatform == Device.Android))
                        {
                            // For 800 device-independent units of height, 800 / 0.5 / 16.5 gives a
                            // label height request of about 97.
                            var heightOflabel = (double)DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density / 0.5 / 16.5;
                            var heightOfIcon = (double)DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density / 5 / 16.5;
                            careHubLayout.Children.Add(new StackLayout()
                            {
                                Children = {
                                         new Label()
                                        {
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            Text = json.success.data[0].description,
                                            TextColor = Color.White,
                                            FontFamily = Settings.amFontFamily,
                                            LineBreakMode = LineBreakMode.TailTruncation,
                                            MaxLines=1,
                                            LineHeight = 1.5,
                                            HeightRequest=heightOflabel,
                                            FontSize = 16
                                        }
                                    },
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                            });
                        }
                        else
                        {
                            // Uses the page height directly, e.g. 800 / 0.5 / 16.5 gives about 97,
                            // the same as the Android path.
                            var heightOflabel = (double)Application.Current.MainPage.Height / 0.5 / 16.5;
                            var heightOfIcon = (double)Application.Current.MainPage.Height / 5 / 16.5;
                            careHubLayout.Children.Add(new StackLayout()
                            {
                                Children = {
                                         new Label()
                                        {
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            Text = json.success.data[0].description,
                                            TextColor = Color.White,
                                            FontFamily = Settings.amFontFamily,
                                            LineBreakMode = LineBreakMode.TailTruncation,
                                            MaxLines=1,
                                            LineHeight = 1.5,
                                            HeightRequest=heightOflabel,
                                            FontSize = 16
                                        }
                                    },
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                            });
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Replaces the whole main page with a new navigation page rooted at Cruiser_Home, so the
        /// current navigation stack, this page included, is dropped.
        /// </summary>
        void Tm_Clicked(object sender, EventArgs e)
        {
            var app = Application.Current;
            app.MainPage = new NavigationPage(new Cruiser_Home())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }
        async void Invite_Clicked(object sender, EventArgs e)
        {
            // The chosen button label is passed as it stands to Invite_CareProviders, so it
            // receives "Family Members" or "Caregivers".
            var action = await DisplayActionSheet("To whom to send an invitation", "Cancel", "Close", "Family Members", "Caregivers");
            // A dismissal that returns null does not navigate. Only the buttons' own labels
            // are compared here.
            if (action != null && (action.Contains("Family Members") || action.Contains("Caregivers")))
            {
                await Navigation.PushAsync(new Invite_CareProviders(action));
            }
        }
    }
}
