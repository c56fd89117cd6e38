/*
 * Loads the signed-in client's inbox from the web service each time the page appears and shows it
 * in a list. Each message is formatted for display: its date is reformatted, the selected agency's
 * logo and name are added, and its colours are chosen by read state. Tapping a row marks an unread
 * message as read on the server, then opens its details. Tapping a row's image toggles the message
 * in two parallel delete lists that drive the Delete toolbar item. A delete posts those lists,
 * then reloads the inbox. messageID_List and inbox_msg_lists are rebuilt together on each load, so
 * the same index points to the same message in both.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using Garsania.Utils;
using AppConstants = Garsania.Data.Constants;
using Garsania.Models.ResponseJSON;
using Garsania.Data;
using Garsania.Resources;
using Garsania.LocalDB;
using Garsania.CustomViews;
using System.Linq.Expressions;

namespace Garsania.Views.Care_Cruiser.Home.Messages
{
    public partial class Inbox : ContentPage
    {
        /// <summary>
        /// The row last tapped; the sender of OnStackClicked cast to a StackLayout.
        /// </summary>
        StackLayout entity;
        public Inbox()
        {
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();
            // The toolbar item comes from a field initializer, which runs before this constructor
            // body, so it already exists when the handler is attached here. It is only added to
            // ToolbarItems once a message is selected.
            delete_Tool.Clicked += Delete_Tool_Activated;
        }
        public List<String> isViewList = new List<string>();
        /// <summary>
        /// Message ids in server order, filled in the same loop as inbox_msg_lists.
        /// msg_Image_Tapped finds an id's index here and uses it to index inbox_msg_lists.
        /// </summary>
        public List<String> messageID_List = new List<string>();
        public List<Delete_Msg_Model> list_delete_msg = new List<Delete_Msg_Model>();
        /// <summary>
        /// The messages from the last successful load, read by row taps and image taps.
        /// </summary>
        public List<JsonResponseSendMsgList> inbox_msg_lists = new List<JsonResponseSendMsgList>();
        /// <summary>
        /// Selected message ids, paired by index with delete_msgfromIdentifier.
        /// Delete_Tool_Activated reads the two lists together at each index.
        /// </summary>
        public List<String> delete_msgId = new List<string>();
        public List<String> delete_msgfromIdentifier = new List<string>();
        ToolbarItem delete_Tool = new ToolbarItem
        {
            Text = "Delete",
            IconImageSource = "delete_white.png",
            Order = ToolbarItemOrder.Primary,
            Priority = 1
        };
        /// <summary>
        /// The reply shape shared by the inbox and read-message calls; ParseResponse fills it.
        /// </summary>
        public class JsonResponseSendMsg
        {
            public String ResponseCode { get; set; }
            public String ResponseMessage { get; set; }
            public JsonResponseSendMsgList[] messageList { get; set; }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, and it runs on every appearance, including a return from Inbox_Details,
            // so read-state colours are refreshed after a message is opened.
            CallServiceAsync();
        }
        /// <summary>
        /// A row tap finds the message whose messageId equals the row's ClassId. If isView is "no",
        /// the message is first marked read on the server and the details page opens only if that
        /// call succeeds. Any other value, including a blank one, opens the details page at once.
        /// </summary>
        private async void OnStackClicked(object sender, EventArgs e)
        {
            try
            {
                entity = (StackLayout)sender;

                isViewList.Add(entity.ClassId);
                string selected_msg_id = entity.ClassId;
                // The row turns white before any call, so it shows as opened even while the read
                // request is pending.
                entity.BackgroundColor = Color.White;
                JsonResponseSendMsgList[] selectedList_id = inbox_msg_lists.Where(item => item.messageId.Equals(selected_msg_id)).ToArray();
                // When no loaded message has this id, the tap does nothing more.
                if (selectedList_id.Count() > 0)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(selectedList_id[0].isView))
                        {
                            if (selectedList_id[0].isView.Equals("no"))
                            {
                                await CallServiceReadUnReadAsync(selectedList_id.ElementAt(0));
                            }
                            else if (selectedList_id[0].isView.Equals("yes"))
                            {
                               await Navigation.PushAsync(new Inbox_Details(selectedList_id.ElementAt(0)));
                           }
                            else
                            {
                                await Navigation.PushAsync(new Inbox_Details(selectedList_id.ElementAt(0)));
                            }
                        }
                        else
                        {
                            await Navigation.PushAsync(new Inbox_Details(selectedList_id.ElementAt(0)));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed navigation or read call is logged here; the outer catch covers
                        // the cast and the lookup.
                        Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnStackClicked(object sender, EventArgs e)", "Inbox");
                        ex.GetBaseException();
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnStackClicked(object sender, EventArgs e)", "Inbox");
            }

        }

        /// <summary>
        /// Clears the selections and the message lists, then posts the client keys from the agency
        /// entry at Settings.indexOfClient. On a success status it formats each message and binds
        /// the array to the list. A 401 alerts the user and logs out; any other status alerts the
        /// user.
        /// </summary>
        public async Task CallServiceAsync()
        {
            // The overlay is shown for the whole call and is hidden after the catch, so an
            // exception still hides it.
            overlay.IsVisible = true;
            try
            {
                delete_msgId.Clear();
                delete_msgfromIdentifier.Clear();
                messageID_List.Clear();
                inbox_msg_lists.Clear();
                // The Delete item is removed along with the cleared selections, so no stale
                // selection survives a reload.
                ToolbarItems.Remove(delete_Tool);
                using (HttpClient client = new HttpClient())
                {
                    //loginUUID,careClientUUID,boxType,clientId,clientIdentifier, patientIdentifier

                    JObject obj = new JObject();
                    obj.Add(Garsania.Data.Cruiser_Constants.KEY_loginUUID, Settings.CareClientId);
                    obj.Add(Garsania.Data.Cruiser_Constants.KEY_CareClientUUID, Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    obj.Add(Cruiser_Constants.KEY_BoxType, "Inbox");
                    obj.Add(Garsania.Data.Cruiser_Constants.KEY_ClientId, Cruiser_Home.agencyData[Settings.indexOfClient].clientId);
                    obj.Add(Garsania.Data.Cruiser_Constants.KEY_ClientIdentifier, Cruiser_Home.agencyData[Settings.indexOfClient].patientIdentifier);
                    obj.Add(Garsania.Data.Cruiser_Constants.KEY_PatientIdentifier, Cruiser_Home.agencyData[Settings.indexOfClient].clientIdentifier);

                    // The session id goes in the Authorization header as a raw value, with no
                    // scheme prefix.
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string reqJSON = JsonConvert.SerializeObject(obj);
                    var response = await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.showInboxOutboxMsgs, new StringContent(obj.ToString(), Encoding.UTF8, "application/json"));
                    var content = await response.Content.ReadAsStringAsync();
                    // ParseResponse never returns null, so reading ResponseCode and logging the
                    // reply are reached even when the body is not JSON.
                    JsonResponseSendMsg responseMsg = ParseResponse(content);
                    var responseCode = responseMsg.ResponseCode;
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.showInboxOutboxMsgs, responseMsg.ResponseCode, content, reqJSON);
                    if (response.IsSuccessStatusCode)
                    {
                        // If a success reply has no messageList, this throws; the catch logs it
                        // and the lists stay empty.
                        inbox_msg_lists = responseMsg.messageList.ToList();

                        for (int a = 0; a < responseMsg.messageList.Length; a++)
                        {
                            messageID_List.Add(responseMsg.messageList[a].messageId);
                            isViewList.Add(responseMsg.messageList[a].isView);
                            // The date is shown as a three-letter month, a two-digit day and a
                            // four-digit year, each separated as in "MMM dd, yyyy"; a blank one stays blank.
                            if (!string.IsNullOrWhiteSpace(responseMsg.messageList[a].createdOn))
                            {
                                // DateTime.Parse uses the current culture. A value it cannot read
                                // throws, and the catch ends the whole load.
                                responseMsg.messageList[a].createdOn = DateTime.Parse(responseMsg.messageList[a].createdOn).ToString("MMM dd, yyyy");
                            }
                            // Every message shows the selected agency's logo and name.
                            // msg_Image_Tapped restores this logo when a selection is undone.
                            responseMsg.messageList[a].logoImage = Cruiser_Home.agencyData[Settings.indexOfClient].imageUrl;
                            responseMsg.messageList[a].companyName = Cruiser_Home.agencyData[Settings.indexOfClient].companyName;

                            // "yes" or a blank isView gives the light cream background with dark
                            // text. Any other value, such as "no", gives dark cream with white
                            // text, which marks an unread message.
                            if (!string.IsNullOrWhiteSpace(responseMsg.messageList[a].isView))
                            {
                                if (responseMsg.messageList[a].isView.Equals("yes"))
                                {
                                    responseMsg.messageList[a].bgColor = Xamarin.Forms.Application.Current.Resources["lightCreamColor_string"].ToString();
                                    responseMsg.messageList[a].textColor = Color.FromHex("#393f4d");
                                }
                                else
                                {
                                    responseMsg.messageList[a].bgColor = Xamarin.Forms.Application.Current.Resources["darkCreamColor_string"].ToString();
                                    responseMsg.messageList[a].textColor = Color.White;
                                }
                            }
                            else
                            {
                                responseMsg.messageList[a].bgColor = Xamarin.Forms.Application.Current.Resources["lightCreamColor_string"].ToString();
                                responseMsg.messageList[a].textColor = Color.FromHex("#393f4d");
                            }
                        }

                        if (responseMsg.messageList.Length > 0)
                        {
                            messagesListInbox.IsVisible = true;
                            // The array itself is bound, so the values written in the loop above
                            // are the ones shown.
                            messagesListInbox.ItemsSource = responseMsg.messageList;
                        }
                        else
                        {
                            // An empty inbox hides the list and tells the user that no messages
                            // were found.
                            messagesListInbox.IsVisible = false;
                            await DisplayAlert(AppConstants.alert_message, "No Messages Found", AppConstants.alert_ok);

                        }
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert(AppConstants.alert_messages, AppResources.alert_expirySession, AppConstants.alert_ok);
                        // The alert is awaited first, so the user sees the expiry notice before
                        // being logged out.
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        await DisplayAlert(AppConstants.alert_message, "No Message Found", AppConstants.alert_ok);
                        // The previous ItemsSource is left in place; only the separators are
                        // hidden.
                        messagesListInbox.SeparatorVisibility = SeparatorVisibility.None;
                    }
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallServiceAsync()", "Inbox");
                Console.WriteLine(ex);
            }
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Marks one message as read and, on success, opens its details page with the same message
        /// object. The unread badge is lowered by one but never below zero. On failure the server's
        /// ResponseMessage is shown and no page opens.
        /// </summary>
        public async Task CallServiceReadUnReadAsync(JsonResponseSendMsgList message)
        {

            overlay.IsVisible = true;
            try
            {
                using (HttpClient client2 = new HttpClient())
                {
                    JObject objReadMsg = new JObject();
                    objReadMsg.Add(Garsania.Data.Cruiser_Constants.KEY_loginUUID, Settings.CareClientId);
                    // This call sends the agency entry's clientIdentifier under "fromIdentifier"
                    // and its patientIdentifier under KEY_ClientIdentifier.
                    objReadMsg.Add("fromIdentifier", Cruiser_Home.agencyData[Settings.indexOfClient].clientIdentifier);
                    objReadMsg.Add(Garsania.Data.Cruiser_Constants.KEY_CareClientUUID, Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    objReadMsg.Add(Cruiser_Constants.KEY_MessageId, message.messageId);
                    objReadMsg.Add(Cruiser_Constants.KEY_ClientIdentifier, Cruiser_Home.agencyData[Settings.indexOfClient].patientIdentifier);

                    client2.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    string reqJSON = JsonConvert.SerializeObject(objReadMsg);
                    var response = await client2.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.readMessage, new StringContent(objReadMsg.ToString(), Encoding.UTF8, "application/json"));

                    var content = await response.Content.ReadAsStringAsync();
                    JsonResponseSendMsg responseMsg = ParseResponse(content);
                    var responseCode = responseMsg.ResponseCode;
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.readMessage, responseMsg.ResponseCode, content, reqJSON);
                    if (response.IsSuccessStatusCode)
                    {
                        if (Settings.messageBadge > 0)
                        {
                            Settings.messageBadge = Settings.messageBadge - 1;
                        }
                        // Navigation happens only after the read succeeds; when this page appears
                        // again it reloads and shows the message as read.
                        await Navigation.PushAsync(new Inbox_Details(message));
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        await DisplayAlert(AppConstants.alert_messages, AppResources.alert_expirySession, AppConstants.alert_ok);
                        Cruiser_Constants.SessionInvalidLogout();
                    }
                    else
                    {
                        // ResponseMessage may be null when the body did not parse, since
                        // ParseResponse then returns an empty instance.
                        await DisplayAlert(AppConstants.alert_message, responseMsg.ResponseMessage, AppConstants.alert_ok);
                    }
                }

            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, " CallServiceReadUnReadAsync(JsonResponseSendMsgList message)", "Inbox");
                Console.WriteLine(ex);
            }
            overlay.IsVisible = false;
        }

        /// <summary>
        /// Deserializes a service reply. An empty or "null" body, or malformed JSON, yields an
        /// empty instance instead of null or an exception, so callers can read its properties
        /// directly. Other exception types are not caught here.
        /// </summary>
        internal static JsonResponseSendMsg ParseResponse(string content)
        {
            try
            {
                return JsonConvert.DeserializeObject<JsonResponseSendMsg>(content) ?? new JsonResponseSendMsg();
            }
            catch (JsonException)
            {
                return new JsonResponseSendMsg();
            }
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem.ToString();
        }

        /// <summary>
        /// An image tap toggles a message's delete selection; the image's ClassId is the message
        /// id. A selected image shows the checked icon at 30×30, and deselecting restores the
        /// agency logo at 60×60. An id missing from messageID_List gives index -1, and the indexing
        /// then throws into the catch.
        /// </summary>
        void msg_Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                Image select_img = (Image)sender;
                string selected_msg_Id = select_img.ClassId;
                int primaryIndex = messageID_List.IndexOf(selected_msg_Id);
                if (select_img.Source != null)
                {
                    // The checked state is read from the image source's text, so a source naming
                    // "msg_delte_checked" counts as selected.
                    if (select_img.Source.ToString().Contains("msg_delte_checked"))
                    {
                        select_img.Source = inbox_msg_lists[primaryIndex].logoImage;
                        select_img.HeightRequest = 60;
                        select_img.WidthRequest = 60;
                        delete_msgId.Remove(selected_msg_Id);
                        // Removing the last selected id hides the Delete item.
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Remove(delete_Tool);
                        }
                        // The identifier is removed by value, not by position.
                        delete_msgfromIdentifier.Remove(inbox_msg_lists[primaryIndex].patientIdentifier);
                    }
                    else
                    {
                        select_img.HeightRequest = 30;
                        select_img.WidthRequest = 30;
                        select_img.Source = "msg_delte_checked.png";
                        // The count is checked before the id is added, so the Delete item is added
                        // only on the first selection.
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Add(delete_Tool);
                        }
                        delete_msgfromIdentifier.Add(inbox_msg_lists[primaryIndex].patientIdentifier);
                        delete_msgId.Add(selected_msg_Id);
                    }
                }
                else
                {
                    // An image with no source counts as unselected, so the tap selects it.
                    select_img.HeightRequest = 30;
                    select_img.WidthRequest = 30;
                    select_img.Source = "msg_delte_checked.png";
                    if (delete_msgId.Count <= 0)
                    {
                        ToolbarItems.Add(delete_Tool);
                    }
                    delete_msgfromIdentifier.Add(inbox_msg_lists[primaryIndex].patientIdentifier);
                    delete_msgId.Add(selected_msg_Id);
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "msg_Image_Tapped(object sender, EventArgs e)", "Inbox");
            }
        }


        /// <summary>
        /// Without any selection the user is asked to tap an image first. Otherwise each selected
        /// id is paired with the identifier at the same index, and the list is posted with type
        /// "inbox". The session token goes in both the body and the header.
        /// </summary>
        private async void Delete_Tool_Activated(object sender, EventArgs e)
        {
            overlay.IsVisible = true;
            try
            {
                if (delete_msgId.Count <= 0)
                {
                    await DisplayAlert(AppConstants.alert_message, "Please tap on a image to select a message to delete", AppConstants.alert_ok);

                }

                else
                {

                    List<Delete_Msg_Model> tobedelete_msg_datalist = new List<Delete_Msg_Model>();
                    for (int a = 0; a < delete_msgId.Count; a++)
                    {
                        Delete_Msg_Model tobedelete_msg_data = new Delete_Msg_Model();
                        tobedelete_msg_data.messageId = delete_msgId[a];
                        // If this list is shorter than delete_msgId, the indexing throws and the
                        // catch logs it before anything is sent.
                        tobedelete_msg_data.fromIdentifier = delete_msgfromIdentifier[a];
                        tobedelete_msg_datalist.Add(tobedelete_msg_data);
                    }

                    var obj = new Json_Delete_Model
                    {
                        type = "inbox",
                        jwtToken = Settings.SessionId,
                        messageIdList = tobedelete_msg_datalist.ToArray()
                    };

                    var reqJSON = JsonConvert.SerializeObject(obj);

                    using (HttpClient cl = new HttpClient())
                    {
                        cl.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                        await cl.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.deleteMessages, new StringContent(reqJSON, Encoding.UTF8, "application/json"));
                    }
                    // Whatever the delete reply, the inbox is reloaded. The reload also clears
                    // both selection lists and removes the Delete item.
                    await CallServiceAsync();
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Delete_Tool_Activated(object sender, EventArgs e)", "Inbox");
            }
            // CallServiceAsync has already hidden the overlay on the success path; this line also
            // hides it after an early alert or an exception.
            overlay.IsVisible = false;
        }
        /// <summary>
        /// The delete request body, serialized with these property names as they stand.
        /// </summary>
        public class Json_Delete_Model
        {
            public Delete_Msg_Model[] messageIdList { get; set; }
            public String type { get; set; }
            public String jwtToken { get; set; }
        }
        /// <summary>
        /// One entry in messageIdList, pairing a message id with the identifier chosen for it in
        /// msg_Image_Tapped.
        /// </summary>
        public class Delete_Msg_Model
        {
            public String messageId { get; set; }
            public String fromIdentifier { get; set; }
        }
    }
}
