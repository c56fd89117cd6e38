/*
 * Shows a care worker's inbox. Each time the page appears, it posts the stored email, phone and
 * session token to the inbox/outbox service. It then formats each returned message's date and
 * background colour and binds the array to messagesListInbox. Tapping a row or its view button
 * finds the message by the id held in the sender's ClassId and opens Inbox_Details; an unread
 * message is first reported to the message status service. Tapping a message image toggles it in
 * two parallel selection lists that drive a Delete toolbar item, which posts the selection as JSON
 * and then reloads the inbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Inbox : ContentPage
    {
        /// <summary>
        /// Grid of the row most recently tapped in OnStackClicked; its background is set to white
        /// as soon as it is tapped.
        /// </summary>
        private Grid entity;
        /// <summary>
        /// Last date parsed in Call_GetInbox_Messages. It is kept across loop iterations, so a
        /// message with a blank createdOn shows the previous message's date, or DateTime's default
        /// (Jan 01, 0001) if none has been parsed yet.
        /// </summary>
        private DateTime createdDate;
        private HashSet<string> hash = new HashSet<string>();
        /// <summary>
        /// Gets each loaded message's isView value appended on every load, and each tapped row's
        /// ClassId appended in OnStackClicked.
        /// </summary>
        public List<string> isViewList = new List<string>();
        /// <summary>
        /// Message ids in server order, refilled on each load; msg_Image_Tapped uses it to map an
        /// image's ClassId back to a position in inbox_msg_lists.
        /// </summary>
        public List<string> messageID_List = new List<string>();
        public List<Delete_Msg_Model> list_delete_msg = new List<Delete_Msg_Model>();
        /// <summary>
        /// Messages from the latest successful load; the tap handlers look messages up here by
        /// messageId and pass them to Inbox_Details or the status call.
        /// </summary>
        public List<JsonResponse_InboxMsgList> inbox_msg_lists = new List<JsonResponse_InboxMsgList>();
        /// <summary>
        /// delete_msgId and delete_msgfromIdentifier are parallel: position i in one belongs with
        /// position i in the other, and Delete_Tool_Activated pairs them by index when building the
        /// request.
        /// </summary>
        public List<string> delete_msgId = new List<string>();
        public List<string> delete_msgfromIdentifier = new List<string>();
        /// <summary>
        /// Delete button shown only while at least one message is selected; the same instance is
        /// added to and removed from ToolbarItems rather than recreated.
        /// </summary>
        private ToolbarItem delete_Tool = new ToolbarItem
        {
            Text = "Delete",
            IconImageSource = "delete_white.png",
            Order = ToolbarItemOrder.Primary,
            Priority = 1
        };

        public Inbox()
        {
            try
            {
                NavigationPage.SetBackButtonTitle(this, "Back");
                InitializeComponent();
                // Subscribing once here keeps a single handler attached however often the item is
                // removed and re-added.
                delete_Tool.Clicked += Delete_Tool_Activated;
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", e.StackTrace).Add("Exception Message ", e.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Not awaited, so the page finishes appearing while the request runs; the call
                // catches its own exceptions. Running on every appearance also refreshes the list
                // when returning from Inbox_Details or Compose.
                Call_GetInbox_Messages();

                Segment.Analytics.Client.Screen(LocalDB.Settings.MobilePhone, "Message Inbox Screen", new Segment.Model.Properties().Add("type", "Caregiver App"));
            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", e.StackTrace).Add("Exception Message ", e.Message).Add("Exception Class ", "SendMessages_Form"));
            }

        }

        public async Task Call_GetInbox_Messages()
        {
            try
            {
                overlay.IsVisible = true;
                activity_indicator.IsRunning = true;
                activity_indicator.IsVisible = true;
                loadingLabel.IsVisible = true;
                // A reload clears any delete selection and hides the Delete button, since the rows
                // and their check images are rebuilt.
                delete_msgId.Clear();
                delete_msgfromIdentifier.Clear();
                messageID_List.Clear();
                ToolbarItems.Remove(delete_Tool);
                using (var client = new HttpClient())
                {
                    // Posted as form fields; boxType picks the inbox rather than the outbox from
                    // the shared endpoint.
                    var values = new[]
                    {
                        new KeyValuePair<string, string>("emailId", LocalDB.Settings.Email),
                        new KeyValuePair<string, string>("mobileNumber", LocalDB.Settings.MobilePhone),
                        new KeyValuePair<string, string>("boxType", "Inbox"),
                        new KeyValuePair<string, string>("jwtToken", LocalDB.Settings.SessionId)
                    };
                    var content = new FormUrlEncodedContent(values);

                    var response = await client.PostAsync(Constants.baseUrl + Constants.showInboxOutboxMsgs, content);

                    // A non-success HTTP status throws here and is caught below, so nothing after
                    // this runs and the list keeps its previous contents.
                    response.EnsureSuccessStatusCode();

                    var responseString = await response.Content.ReadAsStringAsync();

                    JsonResponse_InboxMsg responseMessage =
                        JsonConvert.DeserializeObject<JsonResponse_InboxMsg>(responseString);
                    Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Response of Inbox WS " + Constants.showInboxOutboxMsgs, new Segment.Model.Properties().Add("User Email", Garsania.LocalDB.Settings.Email).Add("Response Code", responseMessage.ResponseCode).Add("Response Message", responseMessage.ResponseMessage).Add("Response Json",responseString));
                    var ResponseCode = responseMessage.ResponseCode;
                    overlay.IsVisible = false;
                    activity_indicator.IsRunning = false;
                    activity_indicator.IsVisible = false;
                    loadingLabel.IsVisible = false;
                    // Only response code "102" fills the list; any other code shows the
                    // inbox-failed alert.
                    if (ResponseCode.Equals("102"))
                    {
                        inbox_msg_lists = responseMessage.messageList.ToList();

                        // Builds messageID_List in the same order as the array, and rewrites each
                        // message's date and colour before the array is bound.
                        for (int i = 0; i < responseMessage.messageList.Length; i++)
                        {
                            messageID_List.Add(responseMessage.messageList[i].messageId);
                            isViewList.Add(responseMessage.messageList[i].isView);
                            if (!string.IsNullOrWhiteSpace(responseMessage.messageList[i].createdOn))
                            {
                                createdDate =
                                    DateTime.Parse(responseMessage.messageList[i].createdOn);
                            }
                            // Reformatted for display in the current culture, e.g. a parsed fifth
                            // of March becomes "Mar 05, " followed by the four-digit year.
                            responseMessage.messageList[i].createdOn = createdDate.ToString("MMM dd, yyyy");


                            // Only the exact value "Read" gets a white row; "Unread" and any other
                            // value get the grey background.
                            if (responseMessage.messageList[i].isView.Equals("Read"))
                            {
                                responseMessage.messageList[i].bgColor = "#fff";
                            }
                            else
                            {
                                responseMessage.messageList[i].bgColor = "#dee0e2";
                            }
                        }

                        // An empty array hides the list view instead of showing an empty list.
                        if (responseMessage.messageList.Length != 0)
                        {
                            this.messagesListInbox.IsVisible = true;
                            this.messagesListInbox.ItemsSource = responseMessage.messageList;
                        }
                        else
                        {
                            this.messagesListInbox.IsVisible = false;
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_failed, AppResources.alert_ok);
                        overlay.IsVisible = false;
                        activity_indicator.IsRunning = false;
                        activity_indicator.IsVisible = false;
                        loadingLabel.IsVisible = false;
                        this.messagesListInbox.SeparatorVisibility = SeparatorVisibility.None;
                    }
                }

            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", e.StackTrace).Add("Exception Message ", e.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        /// <summary>
        /// Reports that the message at index in inbox_msg_lists has been opened, then opens it. The
        /// index must be valid for that list; an out-of-range index throws while building the form
        /// and is caught below.
        /// </summary>
        public async Task CallServiceReadUnReadAsync(int index)
        {
            try
            {
                overlay.IsVisible = true;
                activity_indicator.IsRunning = true;
                activity_indicator.IsVisible = true;
                loadingLabel.IsVisible = true;
                using (var client = new HttpClient())
                {
                    // The message's patientIdentifier is sent as toIdentifier, alongside its
                    // sender and message id.
                    var values = new[]
                    {
                        new KeyValuePair<string, string>("fromIdentifier", inbox_msg_lists[index].fromIdentifier),
                        new KeyValuePair<string, string>("messageId", inbox_msg_lists[index].messageId),
                        new KeyValuePair<string, string>("toIdentifier",inbox_msg_lists[index].patientIdentifier),
                        new KeyValuePair<string, string>("jwtToken", LocalDB.Settings.SessionId)
                    };
                    var content = new FormUrlEncodedContent(values);

                    var response = await client.PostAsync(Constants.baseUrl + Constants.messageStatus, content);
              
                    response.EnsureSuccessStatusCode();

                    var responseString = await response.Content.ReadAsStringAsync();
                    // Logs the status call and its raw response to analytics before parsing.
                    Segment_Analytics.Segment_Webservice(Constants.messageStatus, Constants.addFeedback ?? "", responseString, "");

                    JsonResponse_InboxMsg responseMessage = JsonConvert.DeserializeObject<JsonResponse_InboxMsg>(responseString);

                    var jObj = responseMessage.ResponseCode;
                    overlay.IsVisible = false;
                    activity_indicator.IsRunning = false;
                    activity_indicator.IsVisible = false;
                    loadingLabel.IsVisible = false;
                    if (jObj.Equals("102"))
                    {
                        // Lowers the unread badge by one for the message just marked, never going
                        // below zero.
                        if (LocalDB.Settings.messageBadge > 0)
                        {
                            LocalDB.Settings.messageBadge--;
                        }
                        // Details open only after the status call succeeds; a failed call leaves
                        // the user on the inbox with an alert.
                        await Navigation.PushAsync(new Inbox_Details(inbox_msg_lists[index]));
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_failed, AppResources.alert_ok);
                    }
                }

            }
            catch (Exception e)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", e.StackTrace).Add("Exception Message ", e.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        /// <summary>
        /// Handler for a row's view button; the button's ClassId holds the message id.
        /// </summary>
        private void btnView(Object sender, EventArgs e)
        {
            try
            {
                var g = (Button) sender;
               
                var btn = (Button) sender;
                var selected_msg_id = btn.ClassId;
                int index = 0;
                // When no message matches the id, index stays 0 and the first message in the list
                // is used. An empty list makes the indexing below throw, which is caught and shown
                // as the inbox-failed alert.
                var item = from msg in inbox_msg_lists
                    where msg.messageId.Equals(selected_msg_id)
                    select msg;
                if (item.Count() > 0)
                {
                    index = inbox_msg_lists.IndexOf(item.ElementAt(0));
                }

                try
                {
                    if (inbox_msg_lists[index].isView.Equals("Unread"))
                    {
                        // Started without awaiting, so this handler returns at once and the alert
                        // or navigation happens when the call completes; its exceptions are caught
                        // inside the call.
                        CallServiceReadUnReadAsync(index);
                    }
                    else
                    {
                        Navigation.PushAsync(new Inbox_Details(inbox_msg_lists[index]));
                    }
                }
                catch (Exception ex)
                {
                    ex.GetBaseException();
                    DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_failed,
                        AppResources.alert_ok);
                }
            }
            catch (Exception exception)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", exception.StackTrace).Add("Exception Message ", exception.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        private async void OnStackClicked(object sender, EventArgs e)
        {
            try
            {
                // Row tap handler: the tapped Grid is kept in entity and turned white right away,
                // before the status call confirms the read.
                entity = (Grid) sender;
                isViewList.Add(entity.ClassId);
                var selected_msg_id = entity.ClassId;
                entity.BackgroundColor = Color.White;
                int index = 0;
                // Same lookup as btnView: an unmatched id falls back to index 0.
                var item = from msg in inbox_msg_lists
                    where msg.messageId.Equals(selected_msg_id)
                    select msg;
                if (item.Count() > 0)
                {
                    index = inbox_msg_lists.IndexOf(item.ElementAt(0));
                }

                try
                {
                    // Unread messages go through the status call, which also handles navigation;
                    // "Read" and any other value open details directly, so the last two branches
                    // behave the same.
                    if (inbox_msg_lists[index].isView.Equals("Unread"))
                    {
                        await CallServiceReadUnReadAsync(index);
                    }
                    else if (inbox_msg_lists[index].isView.Equals("Read"))
                    {
                        await Navigation.PushAsync(new Inbox_Details(inbox_msg_lists[index]));
                    }
                    else
                    {
                        await Navigation.PushAsync(new Inbox_Details(inbox_msg_lists[index]));
                    }
                }
                catch (Exception ex)
                {
                    // Errors from navigation or the status call end here without an alert or
                    // analytics event.
                    ex.GetBaseException();
                }
            }
            catch (Exception exception)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", exception.StackTrace).Add("Exception Message ", exception.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the compose page on top of the inbox; coming back triggers OnAppearing and
                // a reload.
                await Navigation.PushAsync(new Compose());
            }
            catch (Exception exception)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", exception.StackTrace).Add("Exception Message ", exception.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Only reads the selection; when SelectedItem is null, as after the selection is
                // cleared, the resulting exception goes to the analytics report below.
                e.SelectedItem.ToString();
            }
            catch (Exception exception)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", exception.StackTrace).Add("Exception Message ", exception.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        /// <summary>
        /// Toggles a message's selection for deletion: the image swaps between the message's logo
        /// at 60x60 and a check image at 30x30. The image's ClassId is the message id; an id
        /// missing from messageID_List gives index -1, and the list access throws, which is caught
        /// and reported.
        /// </summary>
        private void msg_Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                Image msg_img = (Image) sender;
                var msgID = msg_img.ClassId;
                var index = messageID_List.IndexOf(msgID);
                if (msg_img.Source != null)
                {
                    var abc = msg_img.Source;
                    // Selection state is read from the image source's string form: a source naming
                    // the check image means the message is currently selected.
                    if (msg_img.Source.ToString().Contains("msg_delte_checked"))
                    {
                        msg_img.Source = inbox_msg_lists[index].logoImage;
                        msg_img.HeightRequest = 60;
                        msg_img.WidthRequest = 60;
                        // The sender id at the same position goes with it, so the two lists stay paired.
                        delete_msgfromIdentifier.RemoveAt(delete_msgId.IndexOf(msgID));
                        delete_msgId.Remove(msgID);
                        // Hides Delete once the last selected message is removed.
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Remove(delete_Tool);
                        }

                    }
                    else
                    {
                        msg_img.HeightRequest = 30;
                        msg_img.WidthRequest = 30;
                        msg_img.Source = "msg_delte_checked.png";
                        // Checked before adding, so the toolbar item is added only on the first
                        // selection and is not duplicated.
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Add(delete_Tool);
                        }

                        // The row's patientIdentifier is stored as the sender id later sent in the
                        // delete request.
                        delete_msgfromIdentifier.Add(inbox_msg_lists[index].patientIdentifier);

                        delete_msgId.Add(msgID);
                    }
                }
                else
                {
                    // An image with no source is treated as unselected and becomes selected, the
                    // same as the branch above.
                    msg_img.HeightRequest = 30;
                    msg_img.WidthRequest = 30;
                    msg_img.Source = "msg_delte_checked.png";
                    if (delete_msgId.Count <= 0)
                    {
                        ToolbarItems.Add(delete_Tool);
                    }

                    delete_msgfromIdentifier.Add(inbox_msg_lists[index].patientIdentifier);

                    delete_msgId.Add(msgID);
                }
            }
            catch (Exception exception)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", exception.StackTrace).Add("Exception Message ", exception.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }

        /// <summary>
        /// Deletes every selected message in one request, then reloads the inbox, which also clears
        /// the selection lists.
        /// </summary>
        private async void Delete_Tool_Activated(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            activity_indicator.IsRunning = true;
            activity_indicator.IsVisible = true;
            loadingLabel.IsVisible = true;
            try
            {
                // With nothing selected, only a validation alert is shown and no request is made.
                if (delete_msgId.Count <= 0)
                {
                    await DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_deleteValidation, AppResources.alert_ok);
                }
                else
                {
                    List<Delete_Msg_Model> list = new List<Delete_Msg_Model>();
                    // Pairs each message id with the sender id at the same position; e.g.
                    // selecting messages A then B gives [{A, sender stored for A}, {B, sender
                    // stored for B}].
                    for (int i = 0; i < delete_msgId.Count; i++)
                    {
                        Delete_Msg_Model obj = new Delete_Msg_Model();
                        obj.messageId = delete_msgId[i];
                        obj.fromIdentifier = delete_msgfromIdentifier[i];
                        list.Add(obj);
                    }

                    // Sent as a JSON body with type "inbox", unlike the form-encoded inbox and
                    // status requests.
                    var jsonmodelObj = new Json_Delete_Model
                    {
                        type = "inbox",
                        messageIdList = list.ToArray()
                    };
                    string contentType = "application/json";
                    

                    string jsonString = JsonConvert.SerializeObject(jsonmodelObj);


                    using (HttpClient client = new HttpClient())
                    {
                        HttpResponseMessage response =
                            await client.PostAsync(Constants.baseUrl + Constants.deleteMessages,
                                new StringContent(jsonString, Encoding.UTF8, contentType));
                        response.EnsureSuccessStatusCode();

                        var responseString = await response.Content.ReadAsStringAsync();
                        Segment_Analytics.Segment_Webservice(Constants.deleteMessages, Constants.addFeedback ?? "", responseString, jsonString);

                        var responseMessage = JsonConvert.DeserializeObject<JsonResponse_InboxMsg>(responseString);
                        // On code "102", a success alert is shown and the Delete button is
                        // removed; on any other code no alert is shown, but the inbox is still
                        // reloaded below.
                        if (responseMessage.ResponseCode.Equals("102"))
                        {
                            await DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_deleteSuccess, AppResources.alert_ok);
                            ToolbarItems.Remove(delete_Tool);
                        }
                     

                        overlay.IsVisible = false;
                        activity_indicator.IsRunning = false;
                        activity_indicator.IsVisible = false;
                        loadingLabel.IsVisible = false;
                        // Not awaited; the reload clears delete_msgId and delete_msgfromIdentifier
                        // and rebinds the list from the server's current inbox.
                        Call_GetInbox_Messages();
                    }
                }
            }
            catch (Exception exception)
            {
                Segment.Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Segment.Model.Properties().Add("Exception ", exception.StackTrace).Add("Exception Message ", exception.Message).Add("Exception Class ", "SendMessages_Form"));
            }
        }
    }
}
