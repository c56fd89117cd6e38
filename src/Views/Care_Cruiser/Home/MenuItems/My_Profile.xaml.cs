/*
 * Loads, shows and saves a care profile and then, outside edit mode, refreshes the linked agency
 * list before moving to the home page. The constructor fills the state picker from a bundled US
 * state list and starts GetProfileDetails, which fills the entries and, when isEdit is false,
 * calls CallGetClients_ConnectedAgencies. The latitude and longitude fields are shared by the map
 * handlers and SaveDetails_Clicked: geocoding or a tap places one pin, confirming copies its
 * position into those fields, and saving will not send while either is zero. img_url comes from
 * the loaded profile or from Upload_ProfilePic's blob upload and is sent back on save. Each of the
 * three web requests posts JSON with the session id as the Authorization header, logs the call
 * through Segment_Analytics, and on 401 alerts and logs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Garsania.CustomViews;
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.OtherModels;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Segment;
using Segment.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class My_Profile : ContentPage
    {
        /// <summary>
        /// Parsed once in the constructor; the picker's SelectedIndex is used directly as an index
        /// into this list, so the two must stay in the same order.
        /// </summary>
        List<State_Data> states = new List<State_Data>();
        /// <summary>
        /// Both stay 0 until the loaded profile supplies them or the user confirms a pin;
        /// SaveDetails_Clicked reads 0 in either as an unverified address.
        /// </summary>
        double latitude, longitude;
        /// <summary>
        /// Sent as imageUrl on save; stays empty unless the profile had an image or an upload
        /// succeeded.
        /// </summary>
        string img_url = "";
        Geocoder geoCoder = new Geocoder();

        bool isEdit;
        /// <summary>
        /// When isEdit is true a Home toolbar button is added and the agency lookup is skipped
        /// after loading; when false that lookup may navigate away on its own.
        /// </summary>
        public My_Profile(bool isEdit)
        {
            this.isEdit = isEdit;
            InitializeComponent();
            // Shows the stored number before the request returns; the profile response overwrites
            // it.
            entry_mobile.Text = Settings.MobilePhone;

            US_StateData stateData = JsonConvert.DeserializeObject<US_StateData>(Constants.us_statesJson);
            states = stateData.state_dataList.ToList();
            // The item source must be set before GetProfileDetails picks an index from states.
            picker_state.ItemsSource = states;

            // Not awaited, so the constructor returns and the page appears while the request runs;
            // the overlay covers the form until it finishes.
            GetProfileDetails(isEdit);

            if (isEdit)
            {
                ToolbarItem tm = new ToolbarItem
                {
                    IconImageSource = "ic_home.png",
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary,
                    Text = "Home"
                };
                tm.Clicked += Tm_Clicked;
                ToolbarItems.Add(tm);
            }
        }

        void Tm_Clicked(object sender, EventArgs e)
        {
            // Replaces MainPage with a new navigation stack instead of pushing, so Back cannot
            // return to this page.
            App.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        /// <summary>
        /// Fetches the profile for Settings.CareClientId and copies its fields into the form, then
        /// outside edit mode chains into the agency lookup, both on success and on failure.
        /// </summary>
        async Task GetProfileDetails(bool isEdit)
        {
            overlay.IsVisible = true;
            try
            {
                using (HttpClient cl = new HttpClient())
                {
                    var reqObj = new JObject();
                    reqObj.Add("careClientUUID", Settings.CareClientId);
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var reqJSON = JsonConvert.SerializeObject(reqObj);
                    // The body sent is reqObj.ToString() while the compact reqJSON is what gets
                    // logged; both hold the same single careClientUUID field.
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getProfileDetails, new StringContent(reqObj.ToString(), Encoding.UTF8, "application/json"));

                    var response = await request.Content.ReadAsStringAsync();
                    // Logged before the status check, so failed calls are recorded with their raw
                    // body too.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getProfileDetails, request.StatusCode.ToString() ?? "", response, reqJSON);
                    if (request.IsSuccessStatusCode)
                    {
                        var resObj = JsonConvert.DeserializeObject<Res_GetProfileDetails>(response);
                        var profileData = resObj.dataList;
                        // Every entry in dataList is applied in turn, so with several entries the
                        // form ends up holding the last one's values.
                        foreach (var profile in profileData)
                        {
                            entry_firstName.Text = profile.FirstName;
                            entry_lastName.Text = profile.LastName;
                            entry_email.Text = profile.EmailId;
                            entry_mobile.Text = profile.MobileNo;
                            entry_address_1.Text = profile.Address;
                            entry_address_2.Text = profile.AddressLine;
                            entry_City.Text = profile.City;
                            // Copied even when blank, so a save without a new upload keeps
                            // whatever the server had.
                            img_url = profile.ImgURL;
                            if (!string.IsNullOrWhiteSpace(profile.ImgURL))
                            {
                                profileImage.Source = profile.ImgURL;
                            }
                            entry_zipCode.Text = profile.ZipCode;
                            checkbox_profile.IsChecked = profile.ProfileAccess;
                            if (!string.IsNullOrWhiteSpace(profile.State))
                            {
                                // Matches on the state code; if no entry matches, indexing [0]
                                // throws and the outer catch runs, which skips the remaining
                                // fields and the coordinates.
                                var _stateData = states.Where(arg => arg.value.Equals(profile.State));
                                picker_state.SelectedIndex = states.IndexOf(_stateData.ToList()[0]);
                            }
                            if (!string.IsNullOrWhiteSpace(profile.Latitude))
                            {
                                // Parsed with the invariant culture so "40.71" reads the same on
                                // devices whose locale uses a comma; a non-numeric value throws
                                // into the outer catch.
                                latitude = double.Parse(profile.Latitude, CultureInfo.InvariantCulture);
                            }
                            if (!string.IsNullOrWhiteSpace(profile.Longitude))
                            {
                                longitude = double.Parse(profile.Longitude, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        // Execution continues past the logout into the agency step below.
                        Cruiser_Constants.SessionInvalidLogout();
                    }

                    // Failures from the agency lookup are swallowed here so the overlay is still
                    // hidden at the end.
                    try
                    {
                        if (!isEdit)
                        {
                            await CallGetClients_ConnectedAgencies(isEdit);
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the profile load still lets a first-time user proceed through the
                // agency lookup, which may move them to the home page.
                if (!isEdit)
                {
                    await CallGetClients_ConnectedAgencies(isEdit);
                }
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetProfileDetails()", "My_Profile");
            }
            overlay.IsVisible = false;
        }


        /// <summary>
        /// Geocodes the typed address and shows it as a single pin; it does not store the
        /// coordinates, which only happens on confirm.
        /// </summary>
        async void VerifyAddress_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            overlayMap.IsVisible = true;
            try
            {
                // With no state selected SelectedIndex is -1 and this indexing throws; the catch
                // logs it and leaves the map overlay open without a pin.
                var addresses = await geoCoder.GetPositionsForAddressAsync(entry_address_1.Text + " " + entry_address_2.Text + " " + entry_City.Text + " " + states[picker_state.SelectedIndex].value + " " + entry_zipCode.Text);
                // An empty geocoding result yields the default Position, 0,0; confirming that pin
                // would store zeros, which SaveDetails_Clicked still rejects.
                Position center = addresses.FirstOrDefault();
                // A span of 0.01 degrees is roughly 1.1 km north to south, close enough to check a
                // street address.
                MapSpan targetLocation = new MapSpan(center, .01, .01);
                locate_map.MoveToRegion(targetLocation);

                Pin addressPin = new Pin()
                {
                    Label = entry_firstName.Text + " " + entry_lastName.Text,
                    Address = entry_address_1.Text + " " + entry_address_2.Text + " " + entry_City.Text + " " + states[picker_state.SelectedIndex].value + " " + entry_zipCode.Text,
                    Type = PinType.Place,
                    Position = center
                };
                // Cleared first so the map holds exactly one pin, which OnMapConfirmAddressClicked
                // reads as Pins[0].
                locate_map.Pins.Clear();
                locate_map.Pins.Add(addressPin);
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "VerifyAddress_Clicked(object sender, EventArgs e)", "My_Profile");
            }
            // Only the busy overlay is hidden; overlayMap stays open for confirm or cancel.
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Lets the user correct the geocoded spot by tapping; the pin moves to the tapped position
        /// and the address text is rebuilt from the form.
        /// </summary>
        void OnMapClicked(object sender, MapClickedEventArgs e)
        {
            var position = new Position(e.Position.Latitude, e.Position.Longitude);

            Pin pin = new Pin()
            {
                Label = entry_firstName.Text + " " + entry_lastName.Text,
                Address = entry_address_1.Text + " " + entry_address_2.Text + " " + entry_City.Text + " " + (picker_state.SelectedItem as State_Data)?.value + " " + entry_zipCode.Text,
                Type = PinType.Place,
                Position = position
            };
            locate_map.Pins.Clear();
            locate_map.Pins.Add(pin);
        }

        void OnMapConfirmAddressClicked(object sender, EventArgs e)
        {
            // With no pin yet (geocoding failed or no state chosen) the map stays open for a tap.
            if (locate_map.Pins.Count == 0)
            {
                return;
            }
            // Every handler clears the pins before adding one, so index 0 is the current pin.
            Pin pin = locate_map.Pins[0];
            latitude = pin.Position.Latitude;
            longitude = pin.Position.Longitude;

            // The coordinates are now stored for SaveDetails_Clicked; the overlay closes only here
            // or on cancel.
            overlayMap.IsVisible = false;
        }

        void OnCloseMapCancel(object sender, EventArgs e)
        {
            // Closes without touching latitude or longitude, so earlier coordinates remain.
            overlayMap.IsVisible = false;
        }

        async void SaveDetails_Clicked(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                if (string.IsNullOrWhiteSpace(entry_firstName.Text))
                {
                    entry_firstName.Focus();
                }
                else if (string.IsNullOrWhiteSpace(entry_lastName.Text))
                {
                    entry_lastName.Focus();
                }
                else if (string.IsNullOrWhiteSpace(entry_zipCode.Text))
                {
                    entry_zipCode.Focus();
                }
                else if (string.IsNullOrWhiteSpace(entry_address_1.Text))
                {
                    entry_address_1.Focus();
                }
                else if (string.IsNullOrWhiteSpace(entry_City.Text))
                {
                    entry_City.Focus();
                }
                else if (picker_state.SelectedIndex < 0)
                {
                    picker_state.Focus();
                }
                else if (latitude == 0 || longitude == 0)
                {
                    await DisplayAlert("Message", "Please verify your addres on map", "Ok");
                    overlayMap.IsVisible = true;
                    // Same geocode and single-pin setup as VerifyAddress_Clicked; a failure here,
                    // such as an empty result, still drops into the outer catch only on
                    // exceptions.
                    var addresses = await geoCoder.GetPositionsForAddressAsync(entry_address_1.Text + " " + entry_address_2.Text + " " + entry_City.Text + " " + states[picker_state.SelectedIndex].value + " " + entry_zipCode.Text);
                    Position center = addresses.FirstOrDefault();
                    MapSpan targetLocation = new MapSpan(center, .01, .01);
                    locate_map.MoveToRegion(targetLocation);

                    Pin addressPin = new Pin()
                    {
                        Label = entry_firstName.Text + " " + entry_lastName.Text,
                        Address = entry_address_1.Text + " " + entry_address_2.Text + " " + entry_City.Text + " " + states[picker_state.SelectedIndex].value + " " + entry_zipCode.Text,
                        Type = PinType.Place,
                        Position = center
                    };
                    locate_map.Pins.Clear();
                    locate_map.Pins.Add(addressPin);
                }
                else
                {
                    string state_code = "";
                    // The picker was checked non-negative above, so this index is in range.
                    state_code = states[picker_state.SelectedIndex].value;
                    using (HttpClient cl = new HttpClient())
                    {
                        var reqObj = new JObject();
                        reqObj.Add("careClientUUID", Settings.CareClientId);
                        reqObj.Add("firstName", entry_firstName.Text);
                        reqObj.Add("lastName", entry_lastName.Text);
                        reqObj.Add("emailId", entry_email.Text);
                        reqObj.Add("profileAccess", checkbox_profile.IsChecked);
                        reqObj.Add("address", entry_address_1.Text);
                        reqObj.Add("addressLine", entry_address_2.Text);
                        reqObj.Add("city", entry_City.Text);
                        reqObj.Add("state", state_code);
                        reqObj.Add("zipCode", entry_zipCode.Text);
                        // Country is fixed, matching the US-only state list.
                        reqObj.Add("country", "USA");
                        reqObj.Add("imageUrl", img_url);
                        // Coordinates go out as JSON numbers, not the strings the profile response
                        // carries.
                        reqObj.Add("latitude", latitude);
                        reqObj.Add("longitude", longitude);
                        cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                        var reqJSON = JsonConvert.SerializeObject(reqObj);
                        var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.updateProfileDetails, new StringContent(reqObj.ToString(), Encoding.UTF8, "application/json"));

                        var response = await request.Content.ReadAsStringAsync();
                        Segment_Analytics.Segment_Webservice(Cruiser_Constants.updateProfileDetails, request.StatusCode.ToString() ?? "", response, reqJSON);

                        if (request.IsSuccessStatusCode)
                        {
                            // Updating Settings lets other pages show the new name, email and
                            // image without refetching.
                            Settings.FirstName = entry_firstName.Text;
                            Settings.LastName = entry_lastName.Text;
                            Settings.Email = entry_email.Text;
                            Settings.ProfileImage = img_url;
                            // Marks the profile as completed in local settings.
                            Settings.isClientProfileDone = true;
                            await DisplayAlert("Message", "Your details are updated successfully.", "Ok");

                            // Replaces the whole stack with the home page, as the toolbar button
                            // does.
                            App.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                        }
                        else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            // Any other status leaves the form as it is so the user can retry.
                            await DisplayAlert("Message", "Your details are not saved, please try again.", "Ok");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only; the user sees no alert and the overlay is hidden
                // below.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "SaveDetails_Clicked(object sender, EventArgs e)", "My_Profile");
            }
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Lets the user pick or shoot a photo and uploads it; platform pickers report back through
        /// the "ImageSelected" message.
        /// </summary>
        async void Upload_ProfilePic(object sender, EventArgs e)
        {
            // Dropping the previous subscription first keeps repeated taps from stacking several
            // upload handlers.
            MessagingCenter.Unsubscribe<byte[]>(this, "ImageSelected");
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The Cancel button returns "Cancel", which matches neither branch, so nothing is
                // launched.
                var action = await this.DisplayActionSheet("Please select an action to proceed", "Cancel", null, new string[]
                {
                            "Pick from Gallery",
                            "Open Camera"
                            });
                if (action == "Pick from Gallery")
                {
                    // On Android a generated file name and JPEG format are passed to the picker;
                    // the iOS calls take no arguments.
                    if (Device.RuntimePlatform == "Android")
                    {
                        var fileName = SaveImageName.SetImageFileName(null);
                        DependencyService.Get<IImagePicker>().LaunchGallery(FileFormat_Enum.JPEG, fileName);
                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<IImagePicker>().BringUpPhotoGallery();
                    }
                }
                else if (action == "Open Camera")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Device.RuntimePlatform == "Android")
                        {
                            var fileName = SaveImageName.SetImageFileName(null);
                            DependencyService.Get<IImagePicker>().LaunchCamera(FileFormat_Enum.JPEG, fileName);
                        }
                        else if (Device.RuntimePlatform == "iOS")
                        {
                            DependencyService.Get<IImagePicker>().BringUpCamera();
                        }
                    });
                }
            });
            // Subscribes right away, since the action sheet is only queued, so the handler is in
            // place before a picker can send its bytes; it stays subscribed until the next tap.
            MessagingCenter.Subscribe<byte[]>(this, "ImageSelected", (args) => {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The message carries the raw image bytes, which are wrapped in a stream for
                    // the blob upload.
                    MemoryStream stream = new MemoryStream(args);
                    overlay.IsVisible = true;
                    try
                    {
                    var blobUploadResult = await BlobContainer.Instance.UploadFileAsync(stream);

                    profileImage.Source = ImageSource.FromUri(new Uri(Constants.blobImgURI + blobUploadResult));
                    // The result of the upload is appended to Constants.blobImgURI; the server
                    // profile only learns of it when SaveDetails_Clicked succeeds.
                    img_url = Constants.blobImgURI + blobUploadResult;
                    overlay.IsVisible = false;
                    }
                    catch (Exception)
                    {
                        // On failure the old image and img_url are kept and no message is shown.
                        overlay.IsVisible = false;
                    }
                });
            });
        }


        /// <summary>
        /// Fetches agencies linked to the stored mobile number, refreshes the shared
        /// Connections.agencyData list, selects a client index and copies that client's name and
        /// image into Settings; outside edit mode a filled first name moves the user to the home
        /// page.
        /// </summary>
        public async Task CallGetClients_ConnectedAgencies(bool isEdit)
        {
            overlay.IsVisible = true;
            stack_Agency.IsVisible = false;
            try
            {
                using (var cl = new HttpClient())
                {
                    var reqObj = new JObject();
                    // The lookup is keyed by phone number plus the device token and platform.
                    reqObj.Add("mobileNo", Settings.MobilePhone);
                    reqObj.Add("deviceRegistrationId", Settings.DeviceToken);
                    reqObj.Add("deviceType", Device.RuntimePlatform);
                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var reqJSON = JsonConvert.SerializeObject(reqObj);
                    var request = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.getAgencies, new StringContent(reqObj.ToString(), Encoding.UTF8, "application/json"));

                    // Logged before the body is read, so the response text is logged as empty.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.getAgencies, request.StatusCode.ToString() ?? "", "", reqJSON);
                    if (request.IsSuccessStatusCode)
                    {
                        var response = await request.Content.ReadAsStringAsync();
                        var clientsData = JsonConvert.DeserializeObject<ResponseJson_GetClients_AgenciesData>(response);
                        string responseCode = clientsData.responseCode;
                        // Only response code "102" is handled as data; any other code leaves
                        // agencyData unchanged.
                        if (responseCode.Equals("102"))
                        {
                            try
                            {
                                // Identifies the user to Segment by mobile number with name,
                                // email, app version and device details; a failure is logged and
                                // does not stop the list update.
                                Client segmentClient = Analytics.Client;
                                string uniqueId = Settings.MobilePhone;
                                Traits myTraits = new Traits();
                                myTraits.Add("name", Settings.FirstName + " " + Settings.LastName);
                                myTraits.Add("email", Settings.Email);
                                myTraits.Add("mobile phone", Settings.MobilePhone);
                                myTraits.Add("App Version", VersionTracking.CurrentVersion);

                                Options myOptions = new Options();
                                myOptions.SetContext(new Context() {
                                    { "device", new Dict () {
                                                    { "manufacturer", DeviceInfo.Manufacturer },
                                                    { "model", DeviceInfo.Model },
                                                    { "type", DeviceInfo.Platform },
                                                    { "token", Settings.DeviceToken },
                                                    { "devicetype", DeviceInfo.DeviceType }
                                                    }
                                                    },
                                    { "app", new Dict() {
                                                    { "name", DeviceInfo.Name },
                                                    { "version", DeviceInfo.Version },
                                                    { "build", DeviceInfo. VersionString },
                                                    { "namespace", "ai.garsania.app" } }
                                    }
                                });
                                segmentClient.Identify(uniqueId,
                                    myTraits,
                                    myOptions);
                            }
                            catch (Exception ex)
                            {
                                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", "Connections");
                                Console.WriteLine(ex);
                            }
                            // Sorted by company name, so Settings.indexOfClient refers to a
                            // position in this sorted order.
                            clientsData.dataList = clientsData.dataList.OrderBy(o => o.companyName).ToArray();
                            Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData.Clear();
                            Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData = clientsData.dataList.ToList();
                            // Keeps the stored index in range, for example an index of 3 with two
                            // agencies becomes 0.
                            if (Settings.indexOfClient >= clientsData.dataList.Length)
                            {
                                Settings.indexOfClient = 0;
                            }
                            // With a single agency the index is forced to 0 whatever was stored.
                            if (clientsData.dataList.Length == 1)
                            {
                                Settings.indexOfClient = 0;
                            }
                            // With an empty list the index becomes 0 and this access throws, which
                            // sends control to the outer catch.
                            if (!string.IsNullOrWhiteSpace(Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientFirstName))
                            {
                                // These client values overwrite the names and image that
                                // SaveDetails_Clicked stored.
                                Settings.ProfileImage = Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientImageUrl;
                                Settings.FirstName = Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientFirstName;
                                Settings.LastName = Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData[Settings.indexOfClient].clientLastName;
                            }
                        }
                    }
                    else if (request.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                    }

                    else
                    {
                        var response = await request.Content.ReadAsStringAsync();
                        // On a failed status the shared list is emptied and the agency section
                        // shown.
                        Views.Care_Cruiser.Home.MenuItems.CareCircle.Connections.agencyData.Clear();
                        overlay.IsVisible = false;
                        stack_Agency.IsVisible = true;
                    }
                    // Runs after every branch that did not throw, including the 401 one after
                    // logout.
                    if (!isEdit)
                    {
                        // A user whose first name is still empty stays on this page to complete
                        // the profile.
                        if (!string.IsNullOrWhiteSpace(entry_firstName.Text))
                        {
                            App.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures follow the same navigation rule so a first-time user is not stuck here.
                if (!isEdit)
                {
                    if (!string.IsNullOrWhiteSpace(entry_firstName.Text))
                    {
                        App.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                    }
                }
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallGetClients_ConnectedAgencies()", "My_Profile");
                overlay.IsVisible = false;
                stack_Agency.IsVisible = true;
                Console.WriteLine(ex);
            }
            // stack_Agency was hidden at the start and is shown again whichever path finished.
            overlay.IsVisible = false;
            stack_Agency.IsVisible = true;
        }
    }
}
