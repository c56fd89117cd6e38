/*
 * Shows the care worker's sent messages and lets them pick several to delete. Each time the page
 * appears, CallSMSAsync posts the user's email, phone, box type and session token as a form, and
 * binds the parsed reply to messagesList. Tapping a row or its button opens the matching message's
 * details page. Tapping a message's image toggles its selection: the message id and its
 * patientIdentifier go into two parallel lists. The Delete toolbar item is shown only while at
 * least one message is selected; activating it posts those pairs as JSON and then reloads the
 * list. Failures are sent to Segment analytics as an "Exception" event.
 */
using Garsania.Data;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Button = Xamarin.Forms.Button;
using Image = Xamarin.Forms.Image;
using Segment;
using Segment.Model;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    public partial class Outbox : ContentPage
    {
        /// <summary>
        /// Messages from the last success reply, in reply order; details navigation and selection
        /// toggling look up entries here.
        /// </summary>
        List<JsonResponse_Outbox_List> outbox_msg_lists = new List<JsonResponse_Outbox_List>();

        /// <summary>
        /// Declared but not read or written by the handlers that follow.
        /// </summary>
        public List<Delete_Msg_Model> list_delete_msg = new List<Delete_Msg_Model>();
        /// <summary>
        /// Selected message ids, in tap order. Entry k pairs with entry k of
        /// delete_msgfromIdentifier, and Delete_Tool_Activated relies on both lists keeping the
        /// same length and order.
        /// </summary>
        public List<string> delete_msgId = new List<string>();
        public List<string> delete_msgfromIdentifier = new List<string>();
        /// <summary>
        /// Message ids in the same order as outbox_msg_lists, so an id's index here is its position
        /// there.
        /// </summary>
        public List<string> messageID_List = new List<string>();

        public Outbox()
        {
            InitializeComponent();

            // Field initializers run before the constructor body, so delete_Tool already exists
            // here. It only appears on the page once something is selected.
            delete_Tool.Activated += Delete_Tool_Activated;

            NavigationPage.SetBackButtonTitle(this, "Back");

        }
        ToolbarItem delete_Tool = new ToolbarItem()
        {
            Text = "Delete",
            IconImageSource = "delete_white.png",
            Order = ToolbarItemOrder.Primary,
            Priority = 1
        };
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Not awaited, so OnAppearing returns while the request runs. Errors thrown after
                // the first await are handled by CallSMSAsync's own catch, not this one.
                CallSMSAsync();
            }
            catch (Exception ex)
            {
                var client = Analytics.Client;
                string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                var properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "SendMsg_Form");
                client.Track(distinctId, "Exception", properties);
            }
        }
        public async Task CallSMSAsync()
        {
            try
            {
              

                // Every load resets the selection and hides Delete. This matters because the list
                // is rebuilt from the reply, and old ids may no longer match any shown row.
                delete_msgId.Clear();
                delete_msgfromIdentifier.Clear();
                messageID_List.Clear();
                ToolbarItems.Remove(delete_Tool);
                // The page content is swapped to the indicator during the load, and swapped back
                // to parentStack when a reply has been parsed or when the request throws.
                Content = activity_indicator;
                activity_indicator.IsRunning = true;
                activity_indicator.IsVisible = true;
                int msgCount = 0;

                using (var cl = new HttpClient())
                {

                    var formContent = new FormUrlEncodedContent(new[]
                    {
                       new KeyValuePair<string, string>("emailId", Garsania.LocalDB.Settings.Email),
                          new KeyValuePair<string, string>("mobileNumber", Garsania.LocalDB.Settings.MobilePhone),
                        new KeyValuePair<string, string>("boxType", "Outbox"),
                        new KeyValuePair<string, string>("jwtToken", Garsania.LocalDB.Settings.SessionId),

                    });

                    var response = await cl.PostAsync(Garsania.Data.Constants.baseUrl + Garsania.Data.Constants.showInboxOutboxMsgs, formContent);
                    // A non-success HTTP status throws here and goes to the catch, which restores
                    // the list and shows the failure alert.
                    response.EnsureSuccessStatusCode();
                    var stringResponse = await response.Content.ReadAsStringAsync();
                    // Sends the raw reply body to the analytics helper together with the endpoint
                    // name.
                    Segment_Analytics.Segment_Webservice(Data.Constants.showInboxOutboxMsgs, "", stringResponse, "");
                    JsonResponseOutbox Root = JsonConvert.DeserializeObject<JsonResponseOutbox>(stringResponse);

                    string resCode = Root.ResponseCode;
                    activity_indicator.IsVisible = false;
                    activity_indicator.IsRunning = false;
                    Content = parentStack;
                    var client = Analytics.Client;
                    string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                    var properties = new Properties();
                    properties.Add("User Email", Garsania.LocalDB.Settings.Email);
                    properties.Add("Response Code", Root.ResponseCode);
                    properties.Add("Response Message", Root.ResponseMessage);
                    client.Track(distinctId, "Response of Outbox WS " + Constants.showInboxOutboxMsgs, properties);

                    // "102" is the only reply code treated as success; any other code shows the
                    // failure alert.
                    if (resCode.Equals("102"))
                    {
                        // Stores the reply's messages before the loop below rewrites their dates
                        // and colors.
                        outbox_msg_lists = Root.messageList.ToList();
                        foreach (var val in Root.messageList)
                        {
                            messageID_List.Add(val.messageId);
                            msgCount = msgCount + 1;
                        }


                        try
                        {
                            // Formatting runs in its own try block. A parse error leaves the
                            // current entry and every later entry unformatted, but the list is
                            // still bound below.
                            for (int i = 0; i < Root.messageList.Length; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(Root.messageList[i].createdOn))
                                {
                                    // Reformats the server's date text as three-letter month,
                                    // two-digit day, comma, four-digit year. The date is parsed
                                    // with the device's current culture.
                                    Root.messageList[i].createdOn = DateTime.Parse(Root.messageList[i].createdOn).ToString("MMM dd, yyyy");
                                }
                                // "Read" gets a white background and any other non-blank value
                                // gets grey. A blank value leaves bgColor as the reply set it.
                                if (!string.IsNullOrWhiteSpace(Root.messageList[i].isView))
                                {
                                    if (Root.messageList[i].isView.Equals("Read"))
                                    {
                                        Root.messageList[i].bgColor = "#fff";
                                    }
                                    else
                                    {
                                        Root.messageList[i].bgColor = "#dee0e2";
                                    }
                                }

                            }
                        }
                        catch (Exception)
                        {

                        }
                        // A non-empty list also makes the list view visible. An empty list is
                        // bound without changing IsVisible.
                        if (Root.messageList.Length > 0)
                        {
                            messagesList.IsVisible = true;
                            messagesList.ItemsSource = Root.messageList;

                        }
                        else
                        {
                            // An empty list on a success reply clears what the list view showed.
                            messagesList.ItemsSource = Root.messageList;

                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_failed, AppResources.alert_ok);

                    }
                }
            }
            catch (Exception ex)
            {
                var client = Analytics.Client;
                string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                var properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "SendMsg_Form");
                client.Track(distinctId, "Exception", properties);
                activity_indicator.IsVisible = false;
                activity_indicator.IsRunning = false;
                Content = parentStack;
                await DisplayAlert(AppResources.alert_message, AppResources.alert_inbox_failed, AppResources.alert_ok);
            }
        }
        private async void OnStackClicked(object sender, EventArgs e)
        {
            try
            {

                // The row Grid carries the message id in ClassId. Its background is set to white,
                // which matches the color used for read messages.
                var a = (Grid)sender;
                a.BackgroundColor = Color.White;
                string selected_msg_id = ((Grid)a).ClassId;
                int i = 0;
                // If no stored message has this id, i stays 0 and the first message's details
                // open. An empty list throws on indexing, and that is logged below.
                var val = outbox_msg_lists.Where((arg) => arg.messageId.Equals(selected_msg_id));
                if (val.Count() > 0)
                {
                    i = outbox_msg_lists.IndexOf(val.ElementAt(0));
                }
                await Navigation.PushAsync(new Outbox_Details(outbox_msg_lists[i]));

            }
            catch (Exception ex)
            {
                var client = Analytics.Client;
                string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                var properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "SendMsg_Form");
                client.Track(distinctId, "Exception", properties);
            }


        }
        /// <summary>
        /// Same lookup as OnStackClicked but triggered from a Button. PushAsync is not awaited, so
        /// a failed navigation is not caught here.
        /// </summary>
        private void btnView(object sender, EventArgs e)
        {
            try
            {
                var a = (Button)sender;
                var b = (Button)sender;
                string selected_msg_id = b.ClassId;
                int i = 0;

                var val = outbox_msg_lists.Where((arg) => arg.messageId.Equals(selected_msg_id));
                if (val.Count() > 0)
                {
                    i = outbox_msg_lists.IndexOf(val.ElementAt(0));
                }
                Navigation.PushAsync(new Outbox_Details(outbox_msg_lists[i]));

            }
            catch (Exception ex)
            {
                var client = Analytics.Client;
                string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                var properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "SendMsg_Form");
                client.Track(distinctId, "Exception", properties);
            }


        }
        /// <summary>
        /// Toggles one message's selection. The check image's source text is how the handler tells
        /// whether the message is already selected.
        /// </summary>
        private void msg_Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                var imgLogo = (Image)sender;
                string selected_msg_id = imgLogo.ClassId;
                // The index comes from messageID_List, which has the same order as
                // outbox_msg_lists. An unknown id gives -1, and the indexing below then throws
                // into the catch.
                int i = messageID_List.IndexOf(selected_msg_id);
                if (imgLogo.Source != null)
                {
                    var source = imgLogo.Source;

                    if (source.ToString().Contains("msg_delte_checked"))
                    {

                        // Deselecting restores the message's own logo at 60×60.
                        imgLogo.Source = outbox_msg_lists[i].logoImage;
                        imgLogo.HeightRequest = 60;
                        imgLogo.WidthRequest = 60;

                        // The position is read before removal so the identifier at the same
                        // position can be removed. This keeps the two selection lists paired.
                        int selected_position = delete_msgId.IndexOf(selected_msg_id);
                        delete_msgId.Remove(selected_msg_id);

                        // Delete is hidden once the last selection is removed.
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Remove(delete_Tool);

                        }
                        if (selected_position >= 0 && selected_position < delete_msgfromIdentifier.Count)
                        {
                            delete_msgfromIdentifier.RemoveAt(selected_position);
                        }
                        else
                        {
                            // Fallback when the position is out of range: removes the first
                            // identifier equal to this message's patientIdentifier.
                            delete_msgfromIdentifier.Remove(outbox_msg_lists[i].patientIdentifier);
                        }

                    }
                    else
                    {
                        imgLogo.HeightRequest = 30;
                        imgLogo.WidthRequest = 30;

                        imgLogo.Source = "msg_delte_checked.png";
                        // The count is checked before adding, so the toolbar item is added only on
                        // the first selection. For example, with ids [A] selected, tapping B
                        // leaves the toolbar alone and gives ids [A,B].
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Add(delete_Tool);

                        }
                        // The identifier and id are appended together so index k in both lists
                        // refers to the same message.
                        delete_msgfromIdentifier.Add(outbox_msg_lists[i].patientIdentifier);
                        delete_msgId.Add(selected_msg_id);
                    }
                }
                else
                {
                    // An image with no source is treated as unselected and becomes selected, as in
                    // the branch above.
                    imgLogo.HeightRequest = 30;
                    imgLogo.WidthRequest = 30;
                    imgLogo.Source = "msg_delte_checked.png";
                    if (delete_msgId.Count <= 0)
                    {
                        ToolbarItems.Add(delete_Tool);

                    }
                    delete_msgfromIdentifier.Add(outbox_msg_lists[i].patientIdentifier);
                    delete_msgId.Add(selected_msg_id);
                }
            }
            catch (Exception ex)
            {
                var client = Analytics.Client;
                string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                var properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "SendMsg_Form");
                client.Track(distinctId, "Exception", properties);
            }
        }
        /// <summary>
        /// Deletes the selected messages. The loading indicator replaces the page before any check
        /// runs.
        /// </summary>
        private async void Delete_Tool_Activated(object sender, EventArgs e)
        {
            Content = activity_indicator;
            activity_indicator.IsRunning = true;
            activity_indicator.IsVisible = true;
            try
            {
                if (delete_msgId.Count <= 0)
                {
                    await DisplayAlert(Garsania.Resources.AppResources.alert_message, AppResources.alert_inbox_deleteValidation, AppResources.alert_ok);
                }
                else
                {
                    var list = new List<Delete_Msg_Model>();
                    // Pairs the lists by index. For example, ids [A,B] with identifiers [p1,p2]
                    // become [{A,p1},{B,p2}].
                    for (int i = 0; i < delete_msgId.Count; i++)
                    {
                        var data1 = new Delete_Msg_Model();
                        data1.messageId = delete_msgId[i];
                        data1.fromIdentifier = delete_msgfromIdentifier[i];
                        list.Add(data1);
                    }

                    var data = new Json_Delete_Model();
                    // The type value "outbox" is sent along with the id and identifier pairs,
                    // serialized as JSON.
                    data.type = "outbox";
                    data.messageIdList = list.ToArray();
                    string contentType = "application/json";
                    string JSON_DeleteMsg = JsonConvert.SerializeObject(data);

                    using (var cl = new HttpClient())
                    {
                        var response = await cl.PostAsync(Garsania.Data.Constants.baseUrl + Garsania.Data.Constants.deleteMessages,
                            new StringContent(JSON_DeleteMsg, Encoding.UTF8, contentType)
                        );
                        response.EnsureSuccessStatusCode();
                        var stringResponse = await response.Content.ReadAsStringAsync();
                        JsonResponseOutbox Root = JsonConvert.DeserializeObject<JsonResponseOutbox>(stringResponse);
                        // Only reply code "102" shows the success alert. Any other code shows no
                        // message, and the page still reloads.
                        if (Root.ResponseCode.Equals("102"))
                        {
                            await DisplayAlert(Garsania.Resources.AppResources.alert_message, Garsania.Resources.AppResources.alert_inbox_deleteSuccess, Garsania.Resources.AppResources.alert_ok);
                            ToolbarItems.Remove(delete_Tool);
                        }

                        activity_indicator.IsVisible = false;
                        activity_indicator.IsRunning = false;
                        Content = parentStack;
                        // The reload clears both selection lists and hides Delete, so the
                        // selection always starts empty after a delete. It is not awaited.
                        CallSMSAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the indicator set at the top of this handler is replaced by the list.
                activity_indicator.IsVisible = false;
                activity_indicator.IsRunning = false;
                Content = parentStack;
                // Logged with the same event name and properties as the other handlers.
                var client = Analytics.Client;
                string distinctId = Garsania.LocalDB.Settings.MobilePhone;
                var properties = new Properties();
                properties.Add("Exception ", ex.StackTrace);
                properties.Add("Exception Message ", ex.Message);
                properties.Add("Exception Class ", "SendMsg_Form");
                client.Track(distinctId, "Exception", properties);
            }
        }

    }
}
