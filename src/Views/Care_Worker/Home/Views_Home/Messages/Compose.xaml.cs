/*
 * Lets a care worker write a message to one of their connected agencies and post it to the server.
 * On construction the page fetches the agency list and fills the picker with each agency's first
 * name. It keeps the full records in agencylists, so the picker's SelectedIndex points at the same
 * record in that list. The reply constructor prefills the subject with "RE: " and, once the list
 * arrives, preselects and locks the sender's agency. Sending checks the subject and body, uploads
 * any photo, and posts form fields taken from the selected agency record. On success the page
 * switches its tabbed parent to the second tab or pops back, and exceptions are reported to
 * Segment analytics under the phone number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Segment;
using Segment.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Compose : ContentPage
    {
        /// <summary>
        /// Holds the attachment URL in its single slot; it is recreated on every send.
        /// </summary>
        string[] strImagePath;
        /// <summary>
        /// Same value as strImagePath[0], sent as photoUrl; it is reset to empty when the upload
        /// throws.
        /// </summary>
        string strImgPath = "";

        /// <summary>
        /// Photo handed to the blob upload on send; if the upload throws, the message still goes
        /// out with empty photo fields.
        /// </summary>
        System.IO.Stream photoStream;
        /// <summary>
        /// Empty for a new message and set by the reply constructor; after a successful send it
        /// decides between switching tabs and popping the page.
        /// </summary>
        string companyName = "";

        /// <summary>
        /// Parallel to thePicker.Items: entry i is the agency shown at picker index i, so the send
        /// form reads its fields by SelectedIndex.
        /// </summary>
        List<Agencylist> agencylists = new List<Agencylist>();

        /// <summary>
        /// New-message constructor; the empty string means no agency is preselected and the picker
        /// stays enabled.
        /// </summary>
        public Compose()
        {
            try
            {
                NavigationPage.SetBackButtonTitle(this, "Back");//For List view back button
                InitializeComponent();
                // The returned task is not awaited, so the constructor returns while the request
                // runs and the picker fills when it completes.
                Call_GetAgencyList("");
            }
            catch (Exception e)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", e.StackTrace },
                    { "Exception Message ", e.Message },
                    { "Exception Class ", "ComposeMsg_Form" },
                });
            }
        }

        /// <summary>
        /// Reply constructor. InitializeComponent runs before the try, so a failure there reaches
        /// the caller instead of being tracked.
        /// </summary>
        public Compose(string companyName, string messageTitle)
        {
            InitializeComponent();
            try
            {
                this.companyName = companyName;
                // For example, a title of "Schedule" becomes "RE: Schedule".
                this.messageTitle.Text = "RE: " + messageTitle;
                Call_GetAgencyList(companyName);
            }
            catch (Exception e)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", e.StackTrace },
                    { "Exception Message ", e.Message },
                    { "Exception Class ", "ComposeMsg_Form" },
                });



            }

        }

        /// <summary>
        /// The subject is checked before the body, and Call_SendMsg starts only when both are
        /// non-empty; whitespace-only text passes because IsNullOrEmpty is used.
        /// </summary>
        void Handle_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(messageTitle.Text))
                {
                    DisplayAlert(AppResources.alert_alert, AppResources.alert_compose_subError, AppResources.alert_ok);
                }
                else if (string.IsNullOrEmpty(messageDesc.Text))
                {
                    DisplayAlert(AppResources.alert_alert, AppResources.alert_compose_descError, AppResources.alert_ok);
                }
                else
                {
                    // Not awaited, so errors inside Call_SendMsg are handled by its own catch and
                    // alert, not by the catch below.
                    Call_SendMsg();

                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ComposeMsg_Form" },
                });
                DisplayAlert(AppResources.alert_message, AppResources.alert_compose_validError, AppResources.alert_ok);
            }
        }

        void Cancel(object sender, System.EventArgs e)
        {
            try
            {
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ComposeMsg_Form" },
                });
            }
        }

        /// <summary>
        /// Posts the session token and email as JSON. On "102" it stores the returned list and adds
        /// one picker item per agency, showing firstName. Any other code shows the server's
        /// ResponseMessage. The value argument is a companyName to preselect.
        /// </summary>
        public async Task Call_GetAgencyList(string value)
        {
            try
            {
                // Cleared first so that a repeated call does not append a second copy of the
                // names.
                thePicker.Items.Clear();

                using (var client = new HttpClient())
                {

                    var contentType = "application/json";

                    JObject reqObjects = new JObject();
                    reqObjects.Add("jwtToken", Settings.SessionId);
                    reqObjects.Add("email", Settings.Email);

                    // reqJSON is only passed to analytics; the request body is
                    // reqObjects.ToString(), which carries the same two fields.
                    string reqJSON = JsonConvert.SerializeObject(reqObjects);

                    var response = await client.PostAsync(Constants.baseUrl + Constants.getConnectedAgencyList, new StringContent(reqObjects.ToString(), Encoding.UTF8, contentType));

                    // A non-success HTTP status throws here and lands in the catch, so the picker
                    // stays empty and no alert is shown.
                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync();

                    Utils.Segment_Analytics.Segment_Webservice(Constants.getConnectedAgencyList, "", result, reqJSON);

                    JsonResponseAgencyData jsonResponse = JsonConvert.DeserializeObject<JsonResponseAgencyData>(result);

                    // The code treats "102" as success here, as the send call also does.
                    if (jsonResponse.ResponseCode.Equals("102"))
                    {

                        agencylists = jsonResponse.list.ToList<Agencylist>();

                        foreach (Agencylist agencylist in jsonResponse.list)
                        {
                            thePicker.Items.Add(agencylist.firstName);
                        }

                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, jsonResponse.ResponseMessage, AppResources.alert_ok);
                    }
                }

                // Runs after the list is filled: the items show firstName, so the agency is found by
                // companyName in the list. A reply locks the picker to the original sender's agency.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // FindIndex returns -1 when no companyName matches, which leaves the picker
                    // with no selection while still disabling it.
                    thePicker.SelectedIndex = agencylists.FindIndex(agency => agency.companyName == value);
                    thePicker.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ComposeMsg_Form" },
                });
            }
        }

        /// <summary>
        /// Shows the "Sending..." overlay, uploads the photo, posts the message fields for the
        /// selected agency as a form, and reacts to the response code.
        /// </summary>
        public async Task Call_SendMsg()
        {
            try
            {
                // With nothing selected this is -1, and agencylists[-1] throws while the form is
                // built; the catch then hides the overlay and shows the failure alert.
                int pickerIndex = thePicker.SelectedIndex;
                indicatorLayout.IsVisible = true;
                actIndicator2.IsVisible = true;
                actIndicator2.IsRunning = true;

                strImagePath = new string[1];
                string imgUrl;
                // A failed upload does not stop the send: both path fields become empty and the
                // message goes out without an attachment.
                try
                {
                    imgUrl = await BlobContainer.Instance.UploadFileAsync(photoStream);
                    // The full URL is Constants.blobImgURI followed by the name returned by
                    // UploadFileAsync.
                    strImgPath = Garsania.Data.Constants.blobImgURI + imgUrl;
                    strImagePath[0] = Garsania.Data.Constants.blobImgURI + imgUrl;
                }
                catch (Exception)
                {
                    strImgPath = "";
                    strImagePath[0] = "";
                }

                using (var client = new HttpClient())
                {
                    // All values come from the selected agency record. patientId and sendBy both
                    // use clientId, clientLocationId uses caregiverId, and the from and to
                    // identifiers are the caregiver's and client's. Unlike the list call, this
                    // body is form-url-encoded.
                    var form = new FormUrlEncodedContent(new[]
                     {
                        new KeyValuePair<string, string>("messageTitle", messageTitle.Text.ToString()),
                         new KeyValuePair<string, string>("message", messageDesc.Text.ToString()),
                        new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                        new KeyValuePair<string, string>("patientId", agencylists[pickerIndex].clientId),
                       new KeyValuePair<string, string>("fromIdentifier", agencylists[pickerIndex].caregiverIdentifier),
                       new KeyValuePair<string, string>("toIdentifier",agencylists[pickerIndex].clientIdentifier),
                        new KeyValuePair<string, string>("sendBy", agencylists[pickerIndex].clientId),
                        new KeyValuePair<string, string>("clientLocationId", agencylists[pickerIndex].caregiverId),
                        new KeyValuePair<string, string>("photoUrl", strImgPath),
                        new KeyValuePair<string, string>("attachment", strImagePath[0]),

                    });

                    var response = await client.PostAsync(Constants.baseUrl + Constants.composeMessagesWithAttachments, form);

                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync();
                    JsonResponseComposeMsg jsonResponse = JsonConvert.DeserializeObject<JsonResponseComposeMsg>(result);
                    string responseCode = jsonResponse.ResponseCode;
                    Utils.Segment_Analytics.Segment_Webservice(Constants.composeMessagesWithAttachments, jsonResponse.ResponseCode, result, "");

                    // The overlay is hidden before the code is checked, so both branches start
                    // with it off.
                    indicatorLayout.IsVisible = false;
                    actIndicator2.IsVisible = false;
                    actIndicator2.IsRunning = false;

                    if (responseCode.Equals("102"))
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_compose_success, AppResources.alert_ok);
                        messageTitle.Text = "";
                        messageDesc.Text = "";


                        // A new message is composed inside a tabbed page, so success moves to its
                        // second child; a reply page was pushed, so it is popped instead.
                        if (string.IsNullOrWhiteSpace(companyName))
                        {
                            var parent = this.Parent as TabbedPage;
                            parent.CurrentPage = parent.Children[1];
                        }
                        else
                        {
                            Navigation.PopAsync();
                        }

                    }
                    else
                    {
                        indicatorLayout.IsVisible = false;
                        actIndicator2.IsRunning = false;
                        actIndicator2.IsVisible = false;
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_compose_failed, AppResources.alert_ok);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are tracked, the "Sending..." overlay is hidden and the user is told
                // the message was not sent.
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties()
                {
                    { "Exception ", ex.StackTrace },
                    { "Exception Message ", ex.Message },
                    { "Exception Class ", "ComposeMsg_Form" },
                });
                indicatorLayout.IsVisible = false;
                actIndicator2.IsRunning = false;
                actIndicator2.IsVisible = false;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_compose_failed, AppResources.alert_ok);
            }

        }


        async void CameraButton_Clicked(System.Object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Sets App.ImageIdToSave and returns the chosen name. On Android, a null argument falls
        /// back to App.DefaultImageId, so SetImageFileName() returns that default. On other
        /// platforms, a null argument leaves App.ImageIdToSave unchanged and returns null, while
        /// SetImageFileName("a.jpg") stores and returns "a.jpg" on every platform.
        /// </summary>
        public static string SetImageFileName(string fileName = null)
        {
            //Android
            if (Device.RuntimePlatform == "Android")
            {
                if (fileName != null)
                {
                    App.ImageIdToSave = fileName;
                }
                else
                {
                    App.ImageIdToSave = App.DefaultImageId;
                }

                return App.ImageIdToSave;
            }
            else
            {
                if (fileName != null)
                {
                    App.ImageIdToSave = fileName;
                    return fileName;
                }
            }

            return null;
        }
    }
}
