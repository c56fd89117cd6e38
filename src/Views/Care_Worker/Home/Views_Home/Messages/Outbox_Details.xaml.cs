/*
 * Shows the details of one sent message and lists its attachments as links. The constructor fills
 * the sender, title and body labels from the passed list entry, then starts CallServiceAsync
 * without awaiting it. CallServiceAsync posts that entry's identifiers to the message-details
 * service and, on response code "102", adds one underlined label per attachment. Every attachment
 * label shares one tap recognizer, and Url_Tapped opens the URL stored on whichever label was
 * tapped. Failures are sent to Segment analytics, and only errors while building the labels also
 * show an alert.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.Resources;
using Newtonsoft.Json;
using Garsania.Models.ResponseJSON;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Utils;
using Plugin.InputKit.Shared.Controls;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Outbox_Details : ContentPage
    {
        /// <summary>
        /// Entry passed to the constructor; its identifiers become the form fields of the details
        /// request.
        /// </summary>
        JsonResponse_Outbox_List outboxList;
        /// <summary>
        /// One recognizer is shared by all attachment labels, so the handler must tell them apart
        /// through the sender argument.
        /// </summary>
        TapGestureRecognizer UrlTapped = new TapGestureRecognizer();
        WebView browser = new WebView
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 300,
            WidthRequest = 200,
            Margin = 10
        };
        public Outbox_Details(JsonResponse_Outbox_List outboxList)
        {
            this.outboxList = outboxList;
            // The labels below are created by InitializeComponent, so they can only be filled
            // after this call.
            InitializeComponent();
            lblFrom.Text = outboxList.companyName;
            lblEntry.Text = outboxList.messageTitle;
            EntryMessage.Text = outboxList.message;

            // Subscribed once here; adding the same recognizer to many labels does not subscribe
            // the handler again.
            UrlTapped.Tapped += Url_Tapped;

            // The task is not awaited, so the page opens at once and attachment labels appear when
            // the response arrives. Its exceptions are caught inside the method.
            CallServiceAsync();
        }
        internal async Task CallServiceAsync()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[] //Proper coding for form content for API call
                             {
                    new KeyValuePair<string, string>("clientIdentifier", outboxList.fromIdentifier),
                    new KeyValuePair<string, string>("sessionId", Settings.SessionId),
                    new KeyValuePair<string, string>("patientId", outboxList.patientId),
                    new KeyValuePair<string, string>("boxType", "Outbox"),
                    new KeyValuePair<string, string>("patientIdentifier",outboxList.patientIdentifier),
                    new KeyValuePair<string, string>("messageId", outboxList.messageId),
                });

                    var response = await client.PostAsync(Constants.baseUrl + Constants.showMessageDetails, formContent);//API call
                    // A non-success status throws here and goes to the outer catch, which tracks
                    // it without telling the user.
                    response.EnsureSuccessStatusCode();
                    var content = await response.Content.ReadAsStringAsync();
                    JsonResponseOutbox MenuMessage = JsonConvert.DeserializeObject<JsonResponseOutbox>(content);
                    // The response is logged to analytics before its code is checked, so failed
                    // responses are recorded too.
                    Segment_Analytics.Segment_Webservice(Constants.showMessageDetails, MenuMessage.ResponseCode, content,"");
                    Segment.Analytics.Client.Track(Settings.MobilePhone, "Response of Outbox WS " + Constants.showMessageDetails,
                       new Segment.Model.Properties()
                       {
                           { "User Email", Settings.Email},
                           { "Response Code", MenuMessage.ResponseCode },
                           { "Response Message", MenuMessage.ResponseMessage }
                        });
                    //Parse Json API response
                    if (MenuMessage.ResponseCode.Equals("102"))
                    {
                        try
                        {
                            // Produces one label per attachment across all data entries, in order;
                            // for example, entries with one and two attachments give three labels.
                            foreach (var results in MenuMessage.dataList)
                            {
                                foreach (var result in results.messageAttachment)
                                {
                                    var attchmentLink = result.url;

                                    FormattedString txt = new FormattedString();
                                    Label lblAttachmentTitle = new Label
                                    {
                                        TextColor = Color.FromHex("#808080"),
                                        FontSize = 15,
                                    };
                                    txt.Spans.Add(new Span { Text = AppResources.inboxdetails_viewAttachments, TextDecorations = TextDecorations.Underline });
                                    lblAttachmentTitle.FormattedText = txt;
                                    attachmentLayout.Children.Add(lblAttachmentTitle);
                                    lblAttachmentTitle.Margin = new Thickness(2, 0, 0, 0);
                                    // Storing the URL in StyleId lets the shared tap handler
                                    // recover it from the sender label.
                                    lblAttachmentTitle.StyleId = attchmentLink.ToString();
                                    lblAttachmentTitle.GestureRecognizers.Add(UrlTapped);                                                                                                   
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            ex.GetBaseException();
                            // Only errors while walking the attachment lists reach this alert;
                            // request and parsing errors are handled by the outer catch.
                            await DisplayAlert(AppResources.alert_alert, AppResources.alert_webServiceDown, AppResources.alert_ok);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Records the stack trace and message under this page's class tag; the page stays
                // open with whatever text it already shows.
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                     new Segment.Model.Properties()
                     {
                     { "Exception ", ex.StackTrace},
                     { "Exception Message ", ex.Message },
                     { "Exception Class ", "OutboxDetails_forms" }
                     });
            }
        }
        /// <summary>
        /// Casts the sender to Label and builds a Uri from its StyleId; a malformed or relative
        /// string makes the Uri constructor throw, which is tracked below instead of opening
        /// anything.
        /// </summary>
        public void Url_Tapped(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new Uri(((Label)sender).StyleId));

            }
            catch (Exception ex)
            {
                Segment.Analytics.Client.Track(Settings.MobilePhone, "Exception",
                   new Segment.Model.Properties()
                   {
                     { "Exception ", ex.StackTrace},
                     { "Exception Message ", ex.Message },
                   { "Exception Class ", "OutboxDetails_forms" }
                   });
            }
        }
    }
}
