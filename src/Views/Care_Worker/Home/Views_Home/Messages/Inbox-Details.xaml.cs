/*
 * Shows one inbox message. The constructor fills the header labels from the message object it is
 * given, then starts a form-encoded POST to the message-details service. When the response code is
 * "102", the service's JSON attachment lists become underlined labels, one per link. All of these
 * labels share one tap recognizer, and each label's StyleId holds the link it opens. A second tap
 * handler opens either the static MessageURL or the last link found in a label's text. Most
 * exceptions are sent to Segment analytics with the stack trace, the message and a fixed class
 * tag.
 */
using Segment;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Garsania.Utils;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using Garsania.Models.ResponseJSON;
using Garsania.Data;
using Garsania.Resources;
using Garsania.LocalDB;
using Newtonsoft.Json.Linq;


namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    public partial class Inbox_Details : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares it. Both constructors reset it to empty, so
        /// MessageURL_Tapped scans the label text unless something sets the value after
        /// construction.
        /// </summary>
        public static string MessageURL= "";
        /// <summary>
        /// Replaced by the message passed to the second constructor. Call_GetMessageDetails posts
        /// its identifiers, and Handle_Clicked passes its companyName to Compose. The parameterless
        /// constructor keeps this empty instance.
        /// </summary>
        JsonResponse_InboxMsgList selected_message = new JsonResponse_InboxMsgList();
        /// <summary>
        /// One recognizer is shared by all attachment labels; Url_Tapped tells them apart by the
        /// sender's StyleId.
        /// </summary>
        TapGestureRecognizer UrlTapped = new TapGestureRecognizer();
        public Inbox_Details()
        {
            InitializeComponent();
            MessageURL = "";
        }

        public Inbox_Details(JsonResponse_InboxMsgList inboxMessage)
        {
            InitializeComponent();

            selected_message = inboxMessage;
            MessageURL = "";
            // Subscribed before Call_GetMessageDetails adds this recognizer to any label, so every
            // attachment label raises Url_Tapped.
            UrlTapped.Tapped += Url_Tapped;

            lblFrom.Text = inboxMessage.companyName;
            lblEntry.Text = inboxMessage.messageTitle;
            // The body arrives as HTML and is shown as plain text.
            EntryMessage.Text = HtmlToText.ConvertHtml(inboxMessage.message);
            lblTime.Text = inboxMessage.createdOn + " " + inboxMessage.time;
            // The "sent by" caption and its value are shown together only when sendBy is not
            // blank.
            if (!String.IsNullOrWhiteSpace(inboxMessage.sendBy))
            {
                lblSendBy.IsVisible = true;
                lblSendByValue.Text = inboxMessage.sendBy;
                lblSendByValue.IsVisible = true;

            }
            else
            {
                lblSendBy.IsVisible = false;
                lblSendByValue.IsVisible = false;
            }

            // Not awaited, so the constructor returns once the POST is under way, and attachment
            // labels are appended when the response arrives.
            Call_GetMessageDetails();

        }

        private void Handle_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Opens Compose with the sender's company name and the title shown on this page.
                Navigation.PushAsync(new Views.Care_Worker.Home.Views_Home.Messages.Compose(selected_message.companyName, lblEntry.Text));
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Inbox_Details_Form" } });

            }

        }

        //this method opens the tapped attachment link.
        public void Url_Tapped(Object sender, EventArgs e)
        {
            try
            {
                // StyleId carries the attachment link set in Call_GetMessageDetails. If the text
                // is not an absolute URI, new Uri throws and the catch below logs it.
                var labelStyleID = ((Label)sender).StyleId;
                indicatorLayout.IsVisible = true;
                activity_indicator.IsVisible = true;
                activity_indicator.IsRunning = true;
                // The indicator is shown and hidden within this one synchronous call.
                Device.OpenUri(new Uri(labelStyleID));
                indicatorLayout.IsVisible = false;
                activity_indicator.IsVisible = false;
                activity_indicator.IsRunning = false;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Inbox_Details_Form" } });

            }
        }

        internal async Task Call_GetMessageDetails()
        {
            try
            {
                indicatorLayout.IsVisible = true;
                activity_indicator.IsRunning = true;
                activity_indicator.IsVisible = true;

                //calling web service and sending it to the server and getting the response from it.
                using (var httpClient = new HttpClient())
                {
                    // The body carries identifiers from selected_message plus the stored session
                    // id; boxType is fixed to "Inbox".
                    var queryString = new FormUrlEncodedContent(new[]
                   {
                       new KeyValuePair<string, string>("clientIdentifier", selected_message.fromIdentifier),
                        new KeyValuePair<string, string> ("sessionId", Settings.SessionId),
                        new KeyValuePair<string, string>("patientId", selected_message.patientId),
                        new KeyValuePair<string, string>("boxType", "Inbox"),
                        new KeyValuePair<string, string>("patientIdentifier", selected_message.patientIdentifier),
                        new KeyValuePair<string, string>("messageId", selected_message.messageId)

                   });

                    HttpResponseMessage response = await httpClient.PostAsync((Constants.baseUrl + Constants.showMessageDetails), queryString);
                    // A non-success status throws here and goes to the outer catch, which hides
                    // the indicator and logs.
                    response.EnsureSuccessStatusCode();
                    string userJson = await response.Content.ReadAsStringAsync();
                    JsonResponseOutbox getPatientMessageObject = JsonConvert.DeserializeObject<JsonResponseOutbox>(userJson);

                    // The raw response is logged before its code is read.
                    Segment_Analytics.Segment_Webservice(Constants.showMessageDetails, "", userJson, "");

                    // If ResponseCode is null, the Equals call below throws and the outer catch
                    // handles it.
                    string code = getPatientMessageObject.ResponseCode;
                    indicatorLayout.IsVisible = false;
                    activity_indicator.IsRunning = false;
                    activity_indicator.IsVisible = false;

                    // Only "102" builds attachment labels; any other code leaves the page with the
                    // indicator hidden and nothing added.
                    if (code.Equals("102"))
                    {
                        try
                        {
                            foreach (var messageMessage in getPatientMessageObject.dataList)
                            {
                                foreach (var attachment in messageMessage.messageAttachment)
                                {
                                     // Each attachment's url field is itself a JSON array of
                                     // objects with a "url" property. For example,
                                     // [{"url":"a"},{"url":"b"}] yields two labels. A parse
                                     // failure jumps to the inner catch.
                                     JArray  getArray = JArray.Parse(attachment.url);
                                    

                                    for (var i = 0; i < getArray.Count; i++)
                                    {
                                        // Numbering is 1-based and restarts for each attachment,
                                        // because i restarts. The second entry's label reads the
                                        // resource text followed by "2".
                                        var linkCount = i + 1;
                                        FormattedString text = new FormattedString();

                                        Label messageLinkLabel = new Label()
                                        {
                                            TextColor = Color.FromHex("#808080"),
                                            FontSize = 15
                                        };

                                        text.Spans.Add(new Span { Text = AppResources.inboxdetails_viewAttachments + linkCount, TextDecorations = TextDecorations.Underline });

                                       
                                        messageLinkLabel.FormattedText = text;
                                        attachmentLayout.Children.Add(messageLinkLabel);

                                        messageLinkLabel.Margin = new Thickness(2, 5, 0, 0);
                                        // The label stores its own link, so the shared recognizer
                                        // can open the right one.
                                        messageLinkLabel.StyleId = getArray[i]["url"].ToString();
                                        messageLinkLabel.GestureRecognizers.Add(UrlTapped);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            var baseException = ex.GetBaseException();

                            // A failure while building the labels shows this alert. Labels already
                            // added stay on the page.
                            await DisplayAlert(AppResources.alert_alert, AppResources.alert_webServiceDown, AppResources.alert_ok);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached on network, status, deserialization or null-code failures; the indicator
                // is hidden before tracking.
                indicatorLayout.IsVisible = false;
                activity_indicator.IsRunning = false;
                activity_indicator.IsVisible = false;

                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Inbox_Details_Form" } });

            }
        }
        /// <summary>
        /// Reads the selected item only; any exception is tracked.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {

                var log = e.SelectedItem;
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception", new Segment.Model.Properties() { { "Exception ", ex.StackTrace }, { "Exception Message ", ex.Message }, { "Exception Class ", "Inbox_Details_Form" } });

            }
        }

        private void MessageURL_Tapped(object sender, EventArgs e)
        {
            try
            {
                var lbl = (Label)sender;
                // A non-blank MessageURL is opened only when it contains "https"; otherwise
                // nothing opens.
                if (!String.IsNullOrWhiteSpace(MessageURL))
                {
                    if ((MessageURL).Contains("https"))
                    {
                        Xamarin.Essentials.Launcher.OpenAsync(MessageURL);
                    }
                }
                else
                {
                    string url = "";
                    // Matches http, ftp and https links. The loop keeps only the last match, so
                    // text with two links opens the second. With no match, url stays empty.
                    // Exceptions thrown synchronously fall into the empty catch below.
                    var matches = Regex.Matches(lbl.Text, @"(http|ftp|https):\/\/([\w\-_]+(?:(?:\.[\w\-_]+)+))([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?");//matching the url link
                    foreach (var match in matches)
                        url = match.ToString();

                    Xamarin.Essentials.Launcher.OpenAsync(url);
                }
            }
            catch (Exception)
            {
            }
        }

        public string ConvertTextUrlToLink(string rawString)
        {
            var regx = new Regex(@"\b(?:http://|www\.)\S+\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            foreach (Match match in regx.Matches(rawString))
            {
                if (match.Value.IndexOf("http") != -1 || match.Value.IndexOf("https") != -1)
                {
                    // Replace rewrites every occurrence of the matched text in the whole string,
                    // not only this match.
                    rawString = rawString.Replace(match.Value, string.Format("<a target='_blank' href = '{0}'>{0}</a>", match.Value));
                }
                else
                {
                    rawString = rawString.Replace(match.Value, string.Format("<a target='_blank' href = 'http://{0}'>{0}</a>", match.Value));
                }
            }
            return rawString;
        }
    }
}
