/*
 * Shows a caregiver's certificates for one connected agency, lets the user attach a photo and an
 * expiry date to each one, and posts the edited list back to the certificates API. The constructor
 * starts getAgencies, which fills agencyPicker and selects the first agency. That selection fires
 * AgencyPicker_SelectedIndexChanged, which runs GetAllLormeTorCertificates to rebuild
 * CertificationsList with display flags for each item. CertificateAction and
 * DatePicker_DateSelected change the bound items in place, and Save_Clicked copies them into a
 * request that SaveDataService sends. The fields selectedAgency and CertificationsList are shared
 * by all of these steps, and most failures are sent to Segment analytics instead of being
 * rethrown.
 */
using Garsania.Data;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LormeTorCertificates : ContentPage
    {
        /// <summary>
        /// Agencies returned by the connected-agency call; getAgencies replaces the whole list and
        /// uses it as the picker's ItemsSource.
        /// </summary>
        List<AgencyData> agencyList;
        /// <summary>
        /// Bound to collectionCertificatesList and cleared and refilled for each agency; the upload
        /// and date handlers change its items in place, and Save_Clicked reads them, so edits last
        /// until the next agency load.
        /// </summary>
        ObservableCollection<CG_GetCertificates> CertificationsList;
        /// <summary>
        /// Starts as an empty AgencyData so the field is never null before the picker chooses one;
        /// its cgConnectUUID keys both the certificate fetch and the save request, and its clientId
        /// selects approval records.
        /// </summary>
        AgencyData selectedAgency;


        public LormeTorCertificates()
        {
            InitializeComponent();
            // The fields are created before getAgencies is started, because setting the picker's
            // SelectedItem there fires AgencyPicker_SelectedIndexChanged, which reads them;
            // getAgencies is not awaited, so the constructor returns before the request completes.
            agencyList = new List<AgencyData>();
            selectedAgency = new AgencyData();
            CertificationsList = new ObservableCollection<CG_GetCertificates>();

            // Service
            getAgencies();

        }

        //This method give only those Agency Names that are associated to caregiver
        private async Task getAgencies()
        {
            // Holds a JSON copy of only the phone number for the exception report; it stays empty
            // if the POST itself throws.
            string strReq = "";
            try
            {
                // Without internet access, only an alert is shown: the page stays open with an
                // empty picker and no certificates.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        var contentType = "application/json";
                        
                        // The request body carries the session JWT and the caregiver's mobile
                        // phone.
                        JObject oJsonObject = new JObject();                
                        oJsonObject.Add("jwtToken", Settings.SessionId);                
                        oJsonObject.Add("mobilePhone", Settings.MobilePhone);
                
                        var uri = Constants.certsApiHost + "/WebServices-0.0.1-SNAPSHOT/api/CaregiverContactInformation/getConnectedAgencyListByMobileNo";
                       
                        HttpResponseMessage strLoginResponse = await httpClient.PostAsync(uri, new StringContent(oJsonObject.ToString(), Encoding.UTF8, contentType));
                        strReq = JsonConvert.SerializeObject(new JObject { { "mobilePhone", Settings.MobilePhone } });
                        // A non-success HTTP status throws here, and the catch below only tracks
                        // it, so the user sees no alert and the page stays open.
                        strLoginResponse.EnsureSuccessStatusCode();
                        
                        var responseContent = await strLoginResponse.Content.ReadAsStringAsync();
                        JsonResponseAgencies agencyResponse = JsonConvert.DeserializeObject<JsonResponseAgencies>(responseContent);

                        // Only response code "102" with a non-null, non-empty list fills the
                        // picker; any other code, a null list or an empty list shows the same
                        // alert and pops the page, so the page is never left open without an
                        // agency.
                        if (agencyResponse.responseCode == "102")
                        {
                            if(agencyResponse.list != null)
                            {
                                agencyList = agencyResponse.list.ToList();
                                if(agencyList.Count > 0)
                                {
                                    // Setting SelectedItem fires the selection handler, so the
                                    // first agency's certificates load with no user action.
                                    agencyPicker.ItemsSource = agencyList;
                                    agencyPicker.SelectedItem = agencyList[0];
                                }
                                else
                                {
                                    await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                                    await Navigation.PopAsync();

                                }

                            }
                            else
                            {
                                await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                                await Navigation.PopAsync();
                                

                            }

                        }
                        else
                        {
                            await DisplayAlert(AppResources.alert_alert, "No resources found. Your agency is not connected with LormeTor", AppResources.alert_ok);
                            await Navigation.PopAsync();
                            
                        }

                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Please check your internet connection", "Ok");
                }
            }
            catch (Exception ex)
            {
                
                // The failure is tracked under the phone number as user id, together with the
                // stack trace, the message and strReq.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ",ex.StackTrace },
                    { "Exception Message ",ex.Message },
                    { "Exception Class ","CaregiversOtherTraining/getAgencies" },
                    {"Req Json",strReq }
                });
            }
        }

        /// <summary>
        /// Replaces the application's main page with a new NavigationPage rooted at Home_Page,
        /// which discards the whole navigation stack instead of popping back.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage = new NavigationPage(new Home_Page()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
            }
            catch (Exception ex)
            {

                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ",ex.StackTrace },
                    { "Exception Message ",ex.Message },
                    { "Exception Class ","ChangePasscode" }
                });
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so this catch only sees exceptions thrown before the
                // returned task starts; a fault in that task is not seen here.
                this.Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ",ex.StackTrace },
                    { "Exception Message ",ex.Message },
                    { "Exception Class ","ChangePasscode" }
                });
            }
        }

        /// <summary>
        /// Runs on every selection change, including the programmatic first selection made in
        /// getAgencies.
        /// </summary>
        async void AgencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var selectedIndex = agencyPicker.SelectedIndex;
                selectedAgency = agencyPicker.SelectedItem as AgencyData;
                // A null item leaves the previously loaded certificates in place and sends no
                // request.
                if (selectedAgency != null)
                {
                    var agencyId = selectedAgency.caregiverId;
                    // GetAllLormeTorCertificates reads the selectedAgency field instead of taking
                    // a parameter, so the field must be assigned before this call.
                    await GetAllLormeTorCertificates();

                }
            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ",ex.StackTrace },
                    { "Exception Message ",ex.Message },
                    { "Exception Class ","Certificates/frame_Tapped" }
                });
            }
        }

        /// <summary>
        /// Fetches the selected agency's certificates and sets each item's icon, status badge,
        /// expiry visibility and date-picker state from its document URL, validity and approval
        /// records.
        /// </summary>
        async Task GetAllLormeTorCertificates()
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // The overlay works as a busy indicator; the success path, a non-"102" reply,
                    // the offline path and the catch each hide it again.
                    overlay.IsVisible = true;
                    using (HttpClient httpClient = new HttpClient())
                    {

                        var contentType = "application/json";
                       
                        JObject oJsonObject = new JObject();
                        // The certificate list is requested by the selected agency's cgConnectUUID
                        // alone; no token is sent.
                        oJsonObject.Add("uuid", selectedAgency.cgConnectUUID);
                        

                        var uri = Constants.certsApiHost + "/WebServices-0.0.1-SNAPSHOT/api" + Constants.getcgAllCertificates;
                       
                        HttpResponseMessage response = await httpClient.PostAsync(uri, new StringContent(oJsonObject.ToString(), Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();
                       
                        var CommentResponse = await response.Content.ReadAsStringAsync();
                        JsonResponseGetCertification getResponse = JsonConvert.DeserializeObject<JsonResponseGetCertification>(CommentResponse);
                        var resCode = getResponse.ResponseCode;
                        

                        // Every reply is tracked in full, body included, together with its code,
                        // its message and the endpoint name.
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                        {
                            {   "Response", CommentResponse},
                            { "Response Code",resCode},
                            { "Response Message",getResponse.ResponseMessage},
                            { "WS",Constants.getcgAllCertificates }
                        });

                        // Only code "102" rebuilds the list; any other code leaves
                        // CertificationsList as it is and only sets the EmptyView text.
                        if (resCode == "102")
                        {
                            // Clearing and refilling the same ObservableCollection keeps it the
                            // bound instance, so the view updates without a new source.
                            CertificationsList.Clear();
                            if (getResponse.certificateList != null)
                            {
                                foreach (var item in getResponse.certificateList)
                                {
                                    // Items with a blank Certification name are dropped: they are
                                    // neither shown nor later saved.
                                    if (!string.IsNullOrWhiteSpace(item.Certification))
                                    {
                                        // An item with a document URL gets expiry and status
                                        // handling; one without a URL gets the upload icon and a
                                        // date picker that starts at today.
                                        if (!string.IsNullOrWhiteSpace(item.documentUrl))
                                        {
                                            if (!string.IsNullOrWhiteSpace(item.validity))
                                            {
                                                // Only the icon assignment depends on this test; the
                                                // three lines after it run for every item that has a
                                                // validity. The test is strict on whole days, so
                                                // with today as D a validity of D counts as current
                                                // and D minus one as expired. A string that fails to
                                                // parse throws and ends the whole loop in the catch,
                                                // leaving the list partly filled.
                                                if (DateTime.Parse(item.validity, CultureInfo.InvariantCulture).Date < DateTime.Now.Date)
                                                    item.ActionDocImg = "edit_channel.png";
                                                item.IsExpiryVisible = true;
                                                item.StartDate = item.validity;
                                                item.IsEnableDP = true;
                                            }
                                            else
                                            {
                                                item.IsExpiryVisible = false;
                                                // With no validity, the picker starts at today in
                                                // "MM-dd-yyyy", the same format that
                                                // CertificateAction and DatePicker_DateSelected
                                                // write back into validity.
                                                item.StartDate = DateTime.Now.Date.ToString("MM-dd-yyyy");
                                            }
                                            // An item gets the "In-Review" badge, the edit icon
                                            // and an enabled picker when approveStatus is null,
                                            // when no record matches the agency, when IsApprove is
                                            // blank, or when IsApprove is anything but exactly
                                            // "yes".
                                            if (item.approveStatus != null)
                                            {
                                                // Approval records are matched by comparing their
                                                // AgencyUUID with the selected agency's clientId,
                                                // and only the first match counts; a record whose
                                                // AgencyUUID is null makes Equals throw and ends the
                                                // load in the catch.
                                                var filteredStatus = item.approveStatus.ToList().Where(arg => arg.AgencyUUID.Equals(selectedAgency.clientId)).ToList();
                                                if (filteredStatus.Count > 0)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(filteredStatus[0].IsApprove))
                                                    {
                                                        // The comparison is case-sensitive, so "Yes" counts
                                                        // as not approved.
                                                        if (filteredStatus[0].IsApprove.Equals("yes"))
                                                        {
                                                            item.DocStatus = "Approved";
                                                            item.StatusBgColor = Color.Green;
                                                            item.StatusTxtColor = Color.White;
                                                            // An approved item keeps its date picker disabled
                                                            // unless its validity has passed; only an expired
                                                            // approved item gets the edit icon and a changeable
                                                            // date.
                                                            if (!string.IsNullOrWhiteSpace(item.validity) && DateTime.Parse(item.validity, CultureInfo.InvariantCulture).Date < DateTime.Now.Date)
                                                            {
                                                                //For Edit icon
                                                                item.ActionDocImg = "edit_channel.png";

                                                                //For Expiry Date
                                                                item.IsExpiryVisible = true;
                                                                item.IsEnableDP = true;

                                                            }
                                                            else
                                                                item.IsEnableDP = false;
                                                        }
                                                        else
                                                        {
                                                            //For Edit icon
                                                            item.ActionDocImg = "edit_channel.png";

                                                            item.DocStatus = "In-Review";
                                                            item.StatusBgColor = Color.White;
                                                            item.StatusTxtColor = Color.FromHex("#092a5e");
                                                            item.IsEnableDP = true;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // A blank IsApprove gets the same In-Review state as
                                                        // a value other than "yes".
                                                        item.DocStatus = "In-Review";
                                                        item.StatusBgColor = Color.White;
                                                        item.StatusTxtColor = Color.FromHex("#092a5e");
                                                        item.IsEnableDP = true;

                                                        //For Edit icon
                                                        item.ActionDocImg = "edit_channel.png";
                                                    }
                                                    //Status View
                                                    item.IsStatusVisible = true;
                                                }
                                                else
                                                {                                                   
                                                    // No approval record for this agency is treated as
                                                    // In-Review.
                                                    item.ActionDocImg = "edit_channel.png";

                                                    item.DocStatus = "In-Review";
                                                    item.StatusBgColor = Color.White;
                                                    item.StatusTxtColor = Color.FromHex("#092a5e");
                                                    item.IsEnableDP = true;
                                                    //Status View
                                                    item.IsStatusVisible = true;
                                                }
                                            }
                                            else
                                            {                                               
                                                // A missing approval list is also treated as
                                                // In-Review.
                                                item.ActionDocImg = "edit_channel.png";

                                                item.DocStatus = "In-Review";
                                                item.StatusBgColor = Color.White;
                                                item.StatusTxtColor = Color.FromHex("#092a5e");
                                                item.IsEnableDP = true;
                                                //Status View
                                                item.IsStatusVisible = true;
                                            }

                                        }
                                        else
                                        {
                                            // The upload icon marks an item with no document; its
                                            // expiry and status rows stay hidden until
                                            // CertificateAction attaches a file.
                                            item.ActionDocImg = "upload_certificate.png";

                                            item.IsExpiryVisible = false;
                                            item.IsStatusVisible = false;

                                            item.StartDate = DateTime.Now.Date.ToString("MM-dd-yyyy");
                                            item.IsEnableDP = true;
                                        }
                                        // Items are added only after all flags are set, so the
                                        // view gets their final values.
                                        CertificationsList.Add(item);
                                    }

                                }

                            }

                            collectionCertificatesList.ItemsSource = CertificationsList;
                            overlay.IsVisible = false;

                        }
                        else
                        {
                            overlay.IsVisible = false;
                            // The EmptyView text appears only while the bound collection is empty.
                            collectionCertificatesList.EmptyView = "Certificates not found";
                        }
                    }
                }
                else
                {
                    overlay.IsVisible = false;
                    await DisplayAlert(AppResources.alert_alert, AppResources.no_internet, AppResources.alert_ok);
                }
            }
            catch (Exception ex)
            {
                overlay.IsVisible = false;
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ",ex.StackTrace },
                    { "Exception Message ",ex.Message },
                    { "Exception Class ","AllQualifications" }
                });
            }
        }



        /// <summary>
        /// Finds the tapped item's DatePicker by walking the visual tree: the Image's grandparent
        /// StackLayout, its second child, then that child's second child. Any change to this layout
        /// in the XAML makes these casts or indexes throw, which the outer catch absorbs by hiding
        /// the overlay.
        /// </summary>
        private void CertificateAction(object sender, EventArgs es)
        {
            try
            {
                Image selectedDoc = (Image)sender;
                StackLayout parentStack = (StackLayout)selectedDoc.Parent.Parent;
                StackLayout stackExpiry = (StackLayout)parentStack.Children[1];
                DatePicker dp = (DatePicker)stackExpiry.Children[1];

                // This is the same instance held in CertificationsList, so the writes below are
                // what Save_Clicked later sends.
                var selectedItems = selectedDoc.BindingContext as CG_GetCertificates;

                var flagUpload = true;

                try
                {

                    MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ImageSelected");


                }
                catch (Exception)
                {
                }

                // The outer try covers only queuing this work; exceptions inside the async lambda
                // are not caught by it.
                Device.BeginInvokeOnMainThread(async () =>

                {
                    // The choice is compared with the two resource strings, so Cancel or
                    // dismissing the sheet matches neither and does nothing.
                    var result = await DisplayActionSheet(AppResources.imageupload_title, AppResources.btn_Cancel, null, AppResources.imageupload_gallery, AppResources.imageupload_camera);
                    if (result == AppResources.imageupload_gallery)
                    {
                        if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
                        {
                            await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                            return;
                        }
                        // The gallery image is scaled to the plugin's Medium size at 90 percent
                        // quality before it is uploaded.
                        var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions()
                        {
                            PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                            CompressionQuality = 90
                        });
                        // A null file means the user left the picker without choosing, and the
                        // item stays unchanged.
                        if (file == null)
                            return;
                        var stream = file.GetStream();
                        if (stream != null)
                        {

                            Device.BeginInvokeOnMainThread(async () =>

                            {
                                overlay.IsVisible = true;
                                string name;
                                try
                                {
                                    // The upload returns a name, and that name is appended to
                                    // Constants.blobImgURI to form the document URL; if the upload
                                    // fails, the overlay is hidden and the item is left untouched.
                                    name = await BlobContainer.Instance.UploadFileAsync(stream);
                                }
                                catch (Exception)
                                {
                                    overlay.IsVisible = false;
                                    return;
                                }
                                var url = Constants.blobImgURI + name;

                                // Setting documentUrl and showing the expiry row here changes only
                                // the local item; nothing reaches the server until Save is
                                // pressed.
                                selectedItems.documentUrl = url;
                                selectedItems.IsExpiryVisible = true;
                                stackExpiry.IsVisible = true;
                                try
                                {
                                    // Validity is copied from whatever date the picker shows at
                                    // that moment, so an uploaded document always carries a date
                                    // even if the user never picked one.
                                    selectedItems.validity = dp.Date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                                    selectedItems.StartDate = selectedItems.validity;
                                    selectedItems.IsEnableDP = true;
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {

                                    MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ImageSelected");


                                }
                                catch (Exception)
                                {
                                }
                                flagUpload = false;

                                overlay.IsVisible = false;

                            });
                        }
                    }
                    else if (result == AppResources.imageupload_camera)
                    {
                        // The camera permission is read again after the request, and
                        // TakePhotoAsync is called only when it is granted.
                        await CheckAndRequestCameraPermission();
                        if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
                            return;
                        // The camera photo is saved to the album under a "Garsania" directory,
                        // limited to 2000 pixels on its longest side, with cropping allowed and
                        // metadata dropped.
                        var mediaCross = Plugin.Media.CrossMedia.Current;
                        var file = await mediaCross.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            Directory = "Garsania",
                            SaveToAlbum = true,
                            CompressionQuality = 75,
                            CustomPhotoSize = 50,
                            PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                            MaxWidthHeight = 2000,
                            DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                            SaveMetaData = false,
                            AllowCropping = true

                        });
                        // A null file means the user closed the camera without taking a photo.
                        if (file == null)
                            return;
                        var stream = file.GetStream();
                        if (stream != null)
                        {
                            // The same steps as the gallery branch: upload, build the URL, copy
                            // the picker date into validity, then hide the overlay.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                overlay.IsVisible = true;
                                string name;
                                try
                                {
                                    name = await BlobContainer.Instance.UploadFileAsync(stream);
                                }
                                catch (Exception)
                                {
                                    overlay.IsVisible = false;
                                    return;
                                }
                                var url = Constants.blobImgURI + name;

                                selectedItems.documentUrl = url;
                                selectedItems.IsExpiryVisible = true;
                                stackExpiry.IsVisible = true;
                                try
                                {
                                    selectedItems.validity = dp.Date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                                    selectedItems.StartDate = selectedItems.validity;
                                    selectedItems.IsEnableDP = true;
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {

                                    MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ImageSelected");


                                }
                                catch (Exception)
                                {
                                }
                                flagUpload = false;

                                overlay.IsVisible = false;
                            });
                        }
                    }
                });


            }
            catch (Exception)
            {
                // Reached when the visual-tree casts or lookups at the start fail.
                overlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds the save request from a trimmed copy of each item: its name, ID, status and URL,
        /// plus validity only when the expiry row is visible, so items with a hidden expiry send no
        /// date.
        /// </summary>
        void Save_Clicked(object sender, EventArgs es)
        {
            try
            {
                JsonRequest_Certificates reqModel = new JsonRequest_Certificates();
                reqModel.jwtToken = Settings.SessionId;
                reqModel.uuid = selectedAgency.cgConnectUUID;

                List<CG_GetCertificates> certList = new List<CG_GetCertificates>();
                foreach (var item in CertificationsList)
                {
                    CG_GetCertificates cgCert = new CG_GetCertificates();
                    cgCert.Certification = item.Certification;
                    if (item.IsExpiryVisible)
                        cgCert.validity = item.validity;
                    cgCert.certificationID = item.certificationID;
                    cgCert.status = item.status;
                    cgCert.documentUrl = item.documentUrl;
                    certList.Add(cgCert);

                    // The list is assigned inside the loop, so certifications is set only when
                    // CertificationsList has at least one item.
                    reqModel.certifications = certList;
                }
                // SaveDataService is started without being awaited; its own handlers deal with
                // failures and with hiding the overlay.
                if (reqModel.certifications.Count > 0)
                    SaveDataService(reqModel);
            }
            catch (Exception ex)
            {
            }
        }

        async Task SaveDataService(JsonRequest_Certificates reqModel)
        {
            try
            {
                overlay.IsVisible = true;

                JsonRequest_Certificates oJsonObject = new JsonRequest_Certificates();
                oJsonObject.jwtToken = Settings.SessionId;
                oJsonObject.uuid = selectedAgency.caregiverId;


                using (HttpClient httpClient = new HttpClient())
                {
                    try
                    {
                        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                        {

                            using (HttpClient wb = new HttpClient())
                            {
                                var contentType = "application/json";
                                var uri = Constants.certsApiHost + "/WebServices-0.0.1-SNAPSHOT/api" + Constants.addcgAllCertificates;
                                // The request sent includes the JWT, while logJson is built
                                // without it, so the analytics event carries the uuid and
                                // certifications but not the session token.
                                string reqJson = JsonConvert.SerializeObject(reqModel);
                                string logJson = JsonConvert.SerializeObject(new JsonRequest_Certificates { uuid = reqModel.uuid, certifications = reqModel.certifications });
                                // No status check is made: the body is read and deserialized even
                                // for an error status, and a reply without a ResponseCode makes
                                // the comparison below throw into the inner catch.
                                HttpResponseMessage strLoginResponse = await wb.PostAsync(uri, new StringContent(reqJson, Encoding.UTF8, contentType));

                                var responseContent = await strLoginResponse.Content.ReadAsStringAsync();
                                Json_GeneralResponse cgRes = JsonConvert.DeserializeObject<Json_GeneralResponse>(responseContent);
                                var resCode = cgRes.ResponseCode;
                                Segment.Analytics.Client.Track(Settings.MobilePhone, "Response", new Segment.Model.Properties()
                                {
                                 { "Request",logJson},
                                    {   "Response", responseContent},
                                    { "Response Code",resCode},
                                    { "Response Message",cgRes.ResponseMessage},
                                    { "WS",Constants.addcgAllCertificates }
                                });

                                // On "102" the page is popped after the alert; any other code
                                // keeps the page open with its edits so the user can try again.
                                if (resCode.Equals("102"))
                                {
                                    overlay.IsVisible = false;
                                    await DisplayAlert(AppResources.alert_success, "Document uploaded successfully", AppResources.alert_ok);
                                    await Navigation.PopAsync();

                                }
                                else
                                {
                                    overlay.IsVisible = false;
                                    await DisplayAlert(AppResources.alert_success, "Data not saved", AppResources.alert_ok);

                                }
                            }
                        }
                        else
                        {
                            // Offline, the overlay is hidden and no message is shown.
                            overlay.IsVisible = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are tracked with the user's email, and control then falls
                        // through to hide the overlay.
                        Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception in WS /CaregiverSkills/addCgCertification", new Segment.Model.Properties()
                        {
                            { "User Email", LocalDB.Settings.Email},
                            { "Exception Message", ex.Message },
                            { "Exception" , ex.StackTrace }
                        });
                    }

                    overlay.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "ReadyBtn_Clicked", "Qualifications");
                overlay.IsVisible = false;
            }
        }

        /// <summary>
        /// Writes the chosen date into the bound item's validity as "MM-dd-yyyy", but only when the
        /// picker can take focus and the date is not in the past.
        /// </summary>
        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                DatePicker dp = (DatePicker)sender;
                if (dp.Focus())
                {
                    var selectedItems = dp.BindingContext as CG_GetCertificates;
                    // Today is accepted because the test is strict; for a past date the alert is
                    // shown and validity keeps its old value, though the picker still shows the
                    // rejected date.
                    if (e.NewDate.Date < DateTime.Now.Date)
                    {
                        DisplayAlert(AppResources.alert_alert, "Date should be future date", "Ok");
                    }
                    else
                        selectedItems.validity = e.NewDate.Date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "DatePicker_DateSelected", "Certificates");
            }
        }

        /// <summary>
        /// Opens the certificate's document URL in an external app through Launcher; a blank URL
        /// does nothing, and a malformed URL throws and is tracked.
        /// </summary>
        async void DownloadCertificate_Tapped(object sender, EventArgs es)
        {
            try
            {
                Label selectedDoc = (Label)sender;
                var selectedItem = selectedDoc.BindingContext as CG_GetCertificates;
                if (selectedItem != null)
                {
                    if (!string.IsNullOrWhiteSpace(selectedItem.documentUrl))
                    {
                        await Launcher.OpenAsync(new Uri(selectedItem.documentUrl));
                    }
                }
                
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "DownloadCertificate_Tapped", "Certificates");
            }
        }

        /// <summary>
        /// Hides both the agency overlay and the busy overlay without any further action.
        /// </summary>
        private void remindLater(object sender, EventArgs e)
        {
            overlay_agency.IsVisible = false;
            overlay.IsVisible = false;
        }

        private void DatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            // Scrolls the list back so that its first item is visible after a date picker loses
            // focus.
            collectionCertificatesList.ScrollTo(0, -1, ScrollToPosition.MakeVisible, true);
        }

        /// <summary>
        /// Returns the status read before any request, so a caller must read the permission again
        /// to learn whether the request was granted.
        /// </summary>
        async Task<PermissionStatus> CheckAndRequestStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

            if (status == PermissionStatus.Granted)
                return status;

            if (status != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.StorageRead>();
            }
            else
            {
                await DisplayAlert("Alert", "Garsania wants the storage permission for uploading the documents. Please allow your storage permission from Settings - Apps - Garsania Permissions", "Ok");
                DependencyService.Get<IOpenSettings>().OpenAppSettings();
                return status;
            }

            return status;
        }

        /// <summary>
        /// Returns the status read before the request is made; this is why the camera branch reads
        /// the permission again before taking a photo.
        /// </summary>
        async Task<PermissionStatus> CheckAndRequestCameraPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

            if (status == PermissionStatus.Granted)
                return status;

            if (status != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.Camera>();
            }
            else
            {
                await DisplayAlert("Alert", "Garsania wants the camera permission for uploading the documents. Please allow your storage permission from Settings - Apps - Garsania Permissions", "Ok");
                DependencyService.Get<IOpenSettings>().OpenAppSettings();
                return status;
            }

            return status;
        }
    }
}
