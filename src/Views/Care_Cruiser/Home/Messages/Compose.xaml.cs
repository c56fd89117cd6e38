/*
 * Lets the user write a message to the agency selected by Settings.indexOfClient, either as a new
 * message or as a reply whose title starts with "RE: ". One image can be attached: the camera
 * button opens a picker, and the chosen bytes arrive later through the "ImageSelected"
 * MessagingCenter message and are kept in photoStream. On send, the page checks title and body,
 * uploads any image to blob storage, then posts a JSON message with an attachment URL list to the
 * compose endpoint, using the session id as Authorization. The HTTP status then decides whether
 * the page navigates away, reports failure or logs the user out.
 */
using System;
using System.IO;
using System.Text;
using Garsania.Interfaces;
using Garsania.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Garsania.LocalDB;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Garsania.Views.Login;
using System.Net;
using System.Net.Http;
using Garsania.Data;
namespace Garsania.Views.Care_Cruiser.Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Compose : ContentPage
    {
        string[] strImagePath;
        /// <summary>
        /// Holds the most recently received image. It is set back to null after a successful send,
        /// so the next message has no attachment unless a new image is picked.
        /// </summary>
        private Stream photoStream;
        public static string[] strCaregiverId;
        public static string[] strClientIdentifier;
        public static string[] strCgIdentifier;
        public static string[] strClientLocation;
        public static string[] strClientId;
        /// <summary>
        /// Full blob URL of the uploaded image. It stays empty when there is no image or the upload
        /// throws, and empty means the attachment array is sent with no items.
        /// </summary>
        private string strImgPath = "";

        /// <summary>
        /// Reply constructor. A title "Schedule" becomes "RE: Schedule", and CallServiceAsync later
        /// looks for that prefix to pop back instead of switching tabs.
        /// </summary>
        public Compose(string title)
        {
            InitializeComponent();
            // Unlike the parameterless constructor, an out-of-range indexOfClient here is not
            // caught and escapes to the caller.
            companyLabel.Text = "To : " + Cruiser_Home.agencyData[Settings.indexOfClient].companyName;
            messageTitle.Text = "RE: " + title;
            Title = "Reply";
        }
        /// <summary>
        /// New-message constructor. After a successful send, CallServiceAsync expects this page's
        /// Parent to be a TabbedPage.
        /// </summary>
        public Compose()
        {
            InitializeComponent();

            try
            {
                NavigationPage.SetBackButtonTitle(this, "Back");
                companyLabel.Text = "To : " + Cruiser_Home.agencyData[Settings.indexOfClient].companyName;
            }
            catch (Exception eee)
            {
 
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        void Handle_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The title is checked before the body, so at most one alert is shown per tap.
                if (string.IsNullOrWhiteSpace(messageTitle.Text))
                {
                    DisplayAlert("Alert!", "Please Enter Message Title.!", "OK");
                }
                else if (string.IsNullOrWhiteSpace(messageDesc.Text))
                {
                    DisplayAlert("Alert!", "Please Enter Message Description.!", "OK");
                }
                else
                {
                    // Not awaited. Because CallServiceAsync is async, its exceptions are stored in
                    // the returned task rather than reaching the catch below, and it handles them
                    // itself.
                    CallServiceAsync();
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Handle_Clicked(object sender, System.EventArgs e)", "Compose");
                DisplayAlert("Message", "Please enter Subject and Message Body to continue.", "Ok");
            }

        }

        void Cancel(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        async void CameraButton_Clicked(object sender, EventArgs e)
        {
            try
            {

                // Removing the earlier subscription first stops repeated taps from stacking
                // several handlers for the same message.
                MessagingCenter.Instance.Unsubscribe<byte[]>(this, "ImageSelected");
                Device.BeginInvokeOnMainThread(camFunctionality);
                // The subscription only needs to exist by the time the picker returns, which
                // happens after the user chooses an image.
                MessagingCenter.Subscribe<byte[]>(this, "ImageSelected", (arg) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Each new image replaces the previous stream, so only the latest pick is
                        // attached.
                        photoStream = new MemoryStream(arg);

                    });
                });


            }
            catch (Exception ewe)
            {
                Segment_Analytics.Segment_Exception(ewe.Message, ewe.StackTrace, "CameraButton_Clicked(object sender, System.EventArgs e)", "Compose");

            }

        }

        /// <summary>
        /// Cancel or dismissing the sheet matches neither option, so nothing is launched. Android
        /// passes JPEG format and a generated file name, iOS uses its own gallery and camera calls,
        /// and other platforms do nothing.
        /// </summary>
        async void camFunctionality()
        {
            var resz = await DisplayActionSheet("Please select an action to proceed", "Cancel", null, "Pick from Gallery", "Open Camera");
            if (resz == "Pick from Gallery")
            {
                if (Device.RuntimePlatform == "Android")
                {
                    var imageFileName = SaveImageName.SetImageFileName(null);
                    DependencyService.Get<IImagePicker>().LaunchGallery(FileFormat_Enum.JPEG, imageFileName);
                }
                else if (Device.RuntimePlatform == "iOS")
                    DependencyService.Get<IImagePicker>().BringUpPhotoGallery();
            }
            else if (resz == "Open Camera")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        var imageFileName = SaveImageName.SetImageFileName(null);
                        DependencyService.Get<IImagePicker>().LaunchCamera(FileFormat_Enum.JPEG, imageFileName);
                    }
                    else if (Device.RuntimePlatform == "iOS")
                        DependencyService.Get<IImagePicker>().BringUpCamera();
                });
            }
        }

        public async Task CallServiceAsync()
        {
            overlay.IsVisible = true;
            strImagePath = new string[1];
            try
            {
                strImgPath = "";
                if (photoStream != null)
                {
                    // Rewinds the stream so the upload reads it from the start, even if it was
                    // read before.
                    photoStream.Position = 0;
                    string str = await BlobContainer.Instance.UploadFileAsync(photoStream);
                    // The upload returns a name, which is appended to the base blob URI to form
                    // the attachment URL.
                    string img_path = Constants.blobImgURI + str;
                    strImgPath = img_path;
                    strImagePath[0] = Constants.blobImgURI + str;
                }
            }
            catch (Exception ex)
            {
                // A failed upload does not stop the send. The message still goes out, just without
                // an attachment.
                strImgPath = "";
            }
            try
            {
                using (var cl = new HttpClient())
                {
                    // All identifiers come from the selected agency entry. careClientUUID is sent
                    // as both careClientUUID and sendBy.
                    JObject json = new JObject();
                    json.Add("loginUUID", Settings.CareClientId);
                    json.Add("messageTitle", messageTitle.Text.ToString());
                    json.Add("message", messageDesc.Text.ToString());
                    json.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    json.Add("fromIdentifier", Cruiser_Home.agencyData[Settings.indexOfClient].patientIdentifier);
                    json.Add("toIdentifier", Cruiser_Home.agencyData[Settings.indexOfClient].clientIdentifier);
                    json.Add("sendBy", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    json.Add("clientLocationId", Cruiser_Home.agencyData[Settings.indexOfClient].clientId);

                    JArray attachmentArray = new JArray();
                    // "attachment" is always present, either as an empty array or as one URL.
                    if (!string.IsNullOrWhiteSpace(strImgPath)) { attachmentArray.Add(strImgPath); }
                    json.Add("attachment", attachmentArray);
                    var reqJSON = JsonConvert.SerializeObject(json);

                    cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    // The body sent is json.ToString(). reqJSON is used only for the analytics
                    // record below.
                    HttpResponseMessage resp = await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.composeMessagesWithAttachments, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                    var resposnses = await resp.Content.ReadAsStringAsync();
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.composeMessagesWithAttachments, resp.StatusCode.ToString() == null ? "" : resp.StatusCode.ToString(), resposnses, reqJSON);
                    JsonResponseComposeMsg resp1 = null;
                    try
                    {
                        resp1 = JsonConvert.DeserializeObject<JsonResponseComposeMsg>(resposnses);
                    }
                    catch (JsonException)
                    {
                    }
                    string respStatus = resp1?.ResponseCode;
                    overlay.IsVisible = false;
                    // Success depends only on the HTTP status, not on the parsed ResponseCode.
                    if (resp.IsSuccessStatusCode)
                    {
                        await DisplayAlert("Message", "Message sent successfully", "Ok");
                        // Any title containing "RE: " takes this branch, including one typed by
                        // hand on a new message.
                        if (messageTitle.Text.Contains("RE: "))
                        {
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            var parent = this.Parent as TabbedPage;
                            // Switches the parent tabbed page to its second tab.
                            parent.CurrentPage = parent.Children[1];
                        }
                        // The fields are cleared after navigating, so a tab page that stays alive
                        // starts empty the next time it is shown.
                        messageTitle.Text = "";
                        messageDesc.Text = "";
                        photoStream = null;

                    }
                    else if (resp.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        // A 401 shows the session-expiry alert and then logs out, returning
                        // without touching the form.
                        await DisplayAlert("Messages", Garsania.Resources.AppResources.alert_expirySession, "Ok");
                        Cruiser_Constants.SessionInvalidLogout();
                        return;
                    }

                    else
                    {
                        overlay.IsVisible = false;
                        await DisplayAlert("Message", "Message not send.", "Ok");
                    }

                }
            }
            catch (Exception ewy)
            {
                // Any failure in building, sending or handling the request hides the overlay and
                // is logged. No alert is shown to the user.
                overlay.IsVisible = false;
                Segment_Analytics.Segment_Exception(ewy.Message, ewy.StackTrace, "CallServiceAsync()", "Compose");
            }
        }

        /// <summary>
        /// Shape of the compose response body. Deserialization failures leave it null, which is why
        /// ResponseCode is read with a null-conditional.
        /// </summary>
        private class JsonResponseComposeMsg
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public string EmployeeUniqueId { get; set; }
        }
    }
}
