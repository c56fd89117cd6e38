/*
 * Shows one onboarding document for signing and posts the signature back to the onboarding
 * service. The constructor stores the chosen document and agency and starts GetDocument, which
 * fetches the template by id, fills the title and body, and sets the action button to "View Pdf"
 * (opening the signed PDF URL held in its ClassId), hides it, or shows it for signing. Tapping the
 * button in signing mode opens a popup where the user either draws a signature or types a name. On
 * save, a drawn signature is uploaded to blob storage and its URL, or else the typed name, goes to
 * UploadSign, which posts it and closes the page on success.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Garsania.Data;
using Garsania.Utils;
using Garsania.Models.ResponseJSON;

using Xamarin.Essentials;
using SignaturePad.Forms;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignDocumentDetails : ContentPage
    {
        /// <summary>
        /// Cleared after each successful fetch; the fetched template is shown through the labels
        /// and button instead.
        /// </summary>
        ObservableCollection<SignDocumentsDataList> DocumentsDataLists ;
        SignDocumentsDataList documentsData;
        /// <summary>
        /// strImagePath holds the full blob URL of the last uploaded drawing and is emptied by
        /// Clear and by a successful upload, so a later save cannot resend an old image.
        /// </summary>
        string strImagePath = "",strImagePath1="";
        string[] strImageSignClient;
        string[] strImageSignClient1;
        AgencyData selectedAgency;
        /// <summary>
        /// Both arguments must be non-null, since GetDocument and UploadSign read their ids without
        /// checks.
        /// </summary>
        public SignDocumentDetails(SignDocumentsDataList selectedDoc,AgencyData selectedAgency)
        {
            InitializeComponent();
            documentsData = selectedDoc;
            this.selectedAgency = selectedAgency;
            DocumentsDataLists = new ObservableCollection<SignDocumentsDataList>();
            // Not awaited, so the page appears at once and fills in when the request finishes;
            // GetDocument catches its own exceptions, so none reach the constructor.
            GetDocument();
        }
        async Task GetDocument() 
        {
            try
            {
                // The indicator is turned off again on every exit path: success, HTTP failure, no
                // network, or exception.
                indicatorLayout.IsVisible = true;
                // With no internet the request is skipped and the page keeps its XAML defaults.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    JObject json = new JObject();
                    json.Add("loginUUID", selectedAgency.cgConnectUUID);
                    json.Add("jobPostId", documentsData.JobPostId);
                    // The same agency UUID is sent as both the login and the applicant identity.
                    json.Add("applicantUUID", selectedAgency.cgConnectUUID);
                    json.Add("agencyUUID", documentsData.agencyUUID);
                    json.Add("id", documentsData.OnboardingDocumentsId);
                    using (var client = new HttpClient())
                    {
                        var response = await client.PostAsync(Constants.onboardingApiHost + "/WebServices/api/OnboardingDocumentsTemplateWS/getOnboardingDocumentsTemplateDataById", new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                        var contents = await response.Content.ReadAsStringAsync();
                        var PostBody = JsonConvert.SerializeObject(json);
                        // Every response, successful or not, is logged with its status, body and
                        // the JSON that was posted.
                        Segment_Analytics.Segment_Webservice("/OnboardingDocumentsTemplateWS/getOnboardingDocumentsTemplateDataById", response.StatusCode.ToString() ?? "", contents, PostBody);
                        if (response.IsSuccessStatusCode)
                        {
                            // IsSuccessStatusCode is already true here, so this call cannot throw.
                            response.EnsureSuccessStatusCode();
                            SignDocumentDetailsModel userdetails = JsonConvert.DeserializeObject<SignDocumentDetailsModel>(contents);
                            DocumentsDataLists.Clear();
                            if (userdetails.dataList != null)
                            {
                                // Only the first entry is used; an empty list throws here and
                                // lands in the catch, which hides the indicator and logs the
                                // error.
                                lblTitle.Text = userdetails.dataList[0].name;
                                lblBody.Text = userdetails.dataList[0].body;
                                // Three cases: completed with a PDF URL shows "View Pdf"; not
                                // completed but already carrying an applicant signature hides the
                                // button; otherwise the button is shown for signing. A completed
                                // document with no PDF URL leaves the button unchanged.
                                if (userdetails.dataList[0].complete)
                                {
                                    if (!string.IsNullOrWhiteSpace(userdetails.dataList[0].finalPDFUrlWithSign))
                                    {
                                        btnSign.Text = "View Pdf";
                                        // ClassId carries the PDF URL to SignButton_Clicked, which
                                        // opens whatever it finds there.
                                        btnSign.ClassId = userdetails.dataList[0].finalPDFUrlWithSign;
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(userdetails.dataList[0].applicantSign))
                                {
                                    btnSign.IsVisible = false;
                                }
                                else
                                {
                                    btnSign.IsVisible = true;
                                }
                            }
                        }
                        indicatorLayout.IsVisible = false;
                        return;
                    }
                }
                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "GetDocument()", "DocumentDetails");
            }
        }
        async void SignButton_Clicked(Object sender, EventArgs e)
        {
            try
            {
                var SignButton = (Button)sender;
                // The text decides the mode: "Signature" opens the popup, and any other text, such
                // as "View Pdf", opens the URL stored in ClassId.
                if (SignButton.Text.Equals("Signature"))
                {
                    // The popup always opens in draw mode: the coloured draw button and the
                    // signature pad are shown, with the grey write button offered as the switch.
                    viewEmptyBg.IsVisible = true;
                    viewPopup.IsVisible = true;
                    viewSignature.IsVisible = true;
                    viewWriteName.IsVisible = false;
                    btnDraw.IsVisible = true;
                    btnDrawGray.IsVisible = false;
                    btnWriteGray.IsVisible = true;
                    btnWrite.IsVisible = false;
                }
                else
                {
                    var url = SignButton.ClassId;
                    var browserLaunchOptions = new BrowserLaunchOptions
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Show,

                        PreferredToolbarColor = (System.Drawing.Color)Color.FromHex("#092a5e"),
                        PreferredControlColor = (System.Drawing.Color)Color.White
                    };
                    // Any exception here, such as an empty URL, is caught below and discarded.
                    await Xamarin.Essentials.Browser.OpenAsync(url, browserLaunchOptions);
                }
            }
            catch (Exception)
            {

            }
        }
        void Close_Clicked(Object sender, EventArgs es)
        {
            viewPopup.IsVisible = false;
            viewEmptyBg.IsVisible = false;
            // Only the typed name is reset; strokes on the signature pad stay until Clear or a
            // successful upload.
            inputName.Text = string.Empty;
        }
        /// <summary>
        /// Each mode has a coloured and a grey button, and the coloured one marks the active mode.
        /// Both draw buttons produce the same state, so tapping the active one again changes
        /// nothing.
        /// </summary>
        void btnDraw_Clicked(Object sender, EventArgs e)
        {
            try
            {
                btnDraw.IsVisible = true;
                btnDrawGray.IsVisible = false;
                btnWriteGray.IsVisible = true;
                btnWrite.IsVisible = false;
                viewSignature.IsVisible = true;
                viewWriteName.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }
        void btnDrawGray_Clicked(Object sender, EventArgs e)
        {
            try
            {
                btnDraw.IsVisible = true;
                btnDrawGray.IsVisible = false;
                btnWriteGray.IsVisible = true;
                btnWrite.IsVisible = false;
                viewSignature.IsVisible = true;
                viewWriteName.IsVisible = false;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Mirror of the draw handlers: shows the name entry, hides the pad and swaps the coloured
        /// and grey buttons.
        /// </summary>
        void btnWrite_Clicked(Object sender, EventArgs e)
        {
            try
            {
                btnDraw.IsVisible = false;
                btnDrawGray.IsVisible = true;
                btnWriteGray.IsVisible = false;
                btnWrite.IsVisible = true;
                viewSignature.IsVisible = false;
                viewWriteName.IsVisible = true;

            }
            catch (Exception)
            {

            }
        }
        void btnWriteGray_Clicked(Object sender, EventArgs e)
        {
            try
            {
                btnDraw.IsVisible = false;
                btnDrawGray.IsVisible = true;
                btnWriteGray.IsVisible = false;
                btnWrite.IsVisible = true;
                viewSignature.IsVisible = false;
                viewWriteName.IsVisible = true;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Resets both input modes and the saved image URL, so the next save uploads only what is
        /// entered afterwards.
        /// </summary>
        void btnClear_Clicked(Object sender, EventArgs e) {
            try
            {
                signatureView.Clear();
                inputName.Text = string.Empty;
                strImagePath = string.Empty;
            }
            catch (Exception ex) {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnClear_Clicked()", "DocumentDetails");
            }
        }
        async void btnSave_Clicked(Object sender, EventArgs e)
        {
            try
            {
                // A null stream skips the blob upload; the save can still go ahead on a typed name
                // or on strImagePath kept from an earlier save.
                using (var stream = await signatureView.GetImageStreamAsync(SignatureImageFormat.Png, true, true))
                {
                    if (stream != null)
                    {
                        strImageSignClient = new String[1];
                        // The blob name is appended to Constants.blobImgURI to form the URL that
                        // UploadSign sends as the signature.
                        string blobName = await BlobContainer.Instance.UploadSignatureAsync(stream, ".png");
                        strImageSignClient[0] = Constants.blobImgURI + blobName;
                        strImagePath = Constants.blobImgURI + blobName;
                    }
                    // UploadSign is reached only when there is an image path or a typed name.
                    if (!string.IsNullOrWhiteSpace(strImagePath) || !string.IsNullOrWhiteSpace(inputName.Text))
                    {
                        // A drawn signature takes precedence: UploadSign falls back to the typed
                        // name only when this path is blank.
                        await UploadSign(strImagePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "btnSave_Clicked()", "DocumentDetails");
            }
        }
        /// <summary>
        /// sign is expected to be a blob image URL or blank; btnSave_Clicked calls this only when
        /// either it or the typed name is non-blank.
        /// </summary>
        async Task UploadSign(string sign) {
            try
            {
                if (string.IsNullOrWhiteSpace(sign) && !string.IsNullOrWhiteSpace(inputName.Text))
                {
                    sign = inputName.Text;
                }
                indicatorLayout.IsVisible = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    JObject json = new JObject();
                    json.Add("loginUUID", selectedAgency.cgConnectUUID);
                    json.Add("onboardingDocumentsMappingApplicantId", documentsData.Id);
                    // An image URL built in btnSave_Clicked came from an upload given the ".png"
                    // extension, so "image" is chosen for it; a typed name such as "Jane Doe" has
                    // no ".png" and is sent as "text".
                    if (sign.Contains(".png"))
                    {
                        json.Add("signatureType", "image");
                    }
                    else
                    {
                        json.Add("signatureType", "text");
                    }
                    json.Add("signatureUrl", sign);
                    using (var client = new HttpClient())
                    {
                        var response = await client.PostAsync(Constants.onboardingApiHost + "/WebServices/api/OnboardingDocumentsTemplateWS/addSignatureAssignOnboardingDocuments", new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                        var contents = await response.Content.ReadAsStringAsync();
                        var PostBody = JsonConvert.SerializeObject(json);
                        Segment_Analytics.Segment_Webservice("/OnboardingDocumentsTemplateWS/addSignatureAssignOnboardingDocuments", response.StatusCode.ToString() ?? "", contents, PostBody);
                        if (response.IsSuccessStatusCode)
                        {
                            response.EnsureSuccessStatusCode();
                            // After a successful upload the pad, saved path and popup are reset
                            // before the page is popped, returning to the previous page.
                            signatureView.Clear();
                            strImagePath = string.Empty;
                            sign = string.Empty;
                            viewWriteName.IsVisible = false;
                            viewSignature.IsVisible = false;
                            viewEmptyBg.IsVisible = false;
                            viewPopup.IsVisible = false;
                            await Navigation.PopAsync();
                        }
                        // On a non-success status the popup stays open with its input, so the user
                        // can save again.
                        indicatorLayout.IsVisible = false;
                        return;
                    }
                }
                indicatorLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                indicatorLayout.IsVisible = false;
                // Exceptions, such as a failed post, are logged under the same "DocumentDetails"
                // tag as the other handlers.
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "UploadSign()", "DocumentDetails");
            }
        }
    }
}
