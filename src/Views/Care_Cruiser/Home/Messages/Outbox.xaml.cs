/*
 * Shows the sent messages of the client chosen by Settings.indexOfClient and lets the user pick
 * some to delete. Each time the page appears, CallServiceAsync posts the client's ids to the
 * message service. It keeps the returned messages in inbox_msg_lists and their ids in
 * messageID_List at matching positions, formats dates and colors, and binds the list. Tapping a
 * row opens Outbox_Details for that message. Tapping a message image toggles it in delete_msgId
 * and delete_msgfromIdentifier, which are kept in step by position, and shows or hides the Delete
 * toolbar item. Delete posts the selected pairs and then reloads, which clears every selection.
 */
using Garsania.CustomViews;
using Garsania.Data;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Resources;
using Garsania.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Outbox : ContentPage
    {
        /// <summary>
        /// The row last tapped in OnStackClicked; it is reassigned on each tap and read nowhere
        /// else on this page.
        /// </summary>
        StackLayout entity;

        //use to maintain a record of which Message is read/updated
        public List<string> isViewList = new List<string>();
        /// <summary>
        /// Message ids in the order the last load returned them; a position here is the position of
        /// the same message in inbox_msg_lists, which is how msg_Image_Tapped finds a message from
        /// an image's ClassId.
        /// </summary>
        public List<string> messageID_List = new List<string>();

        //ToolbarItem
        ToolbarItem delete_Tool = new ToolbarItem { Text = "Delete", IconImageSource = "delete_white.png", Order = ToolbarItemOrder.Primary, Priority = 1 };
        /// <summary>
        /// Kept as a field, but Delete_Tool_Activated builds and sends its own local list of the
        /// same name.
        /// </summary>
        public List<Inbox.Delete_Msg_Model> list_delete_msg = new List<Inbox.Delete_Msg_Model>();

        /// <summary>
        /// Messages from the last load; emptied at the start of each load, so a failed load leaves
        /// it empty.
        /// </summary>
        public List<JsonResponseSendMsgList> inbox_msg_lists = new List<JsonResponseSendMsgList>();
        /// <summary>
        /// Ids selected for deletion. Its count decides when the Delete toolbar item is shown:
        /// added on the first selection, removed when the last is cleared.
        /// </summary>
        public List<string> delete_msgId = new List<string>();
        /// <summary>
        /// The patientIdentifier of each selected message, added alongside delete_msgId so
        /// Delete_Tool_Activated can pair entries by position.
        /// </summary>
        public List<string> delete_msgfromIdentifier = new List<string>();
        

        public Outbox()
        {
            NavigationPage.SetBackButtonTitle(this, "Back");
            InitializeComponent();

            //Add Event Handler
            delete_Tool.Clicked += Delete_Tool_Activated;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited: OnAppearing returns while the request runs, and every appearance,
            // including coming back from a details page, reloads the list.
            CallServiceAsync();
        }

        private async void OnStackClicked(object sender, EventArgs e)
        {
            try
            {
                // The tapped row's ClassId holds the message id; a sender that is not a
                // StackLayout throws and is only logged.
                entity = (StackLayout)sender;
                isViewList.Add(entity.ClassId);
                var selected_msg_id = entity.ClassId;
                entity.BackgroundColor = Color.White;
                //Clicked Message
                var result = inbox_msg_lists.Where(item => item.messageId.Equals(selected_msg_id));
                // An id with no match in inbox_msg_lists, for example after a failed reload
                // emptied it, opens nothing.
                if( result.Count() > 0)
                    await Navigation.PushAsync(new Outbox_Details(result.ElementAt(0)));
            }
            catch (Exception ex) { Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "OnStackClicked(object sender, EventArgs e)", "Outbox"); }
        }

        public async System.Threading.Tasks.Task CallServiceAsync()
        {
            // Covers the page for the whole request; the lines after the catch hide it again
            // whether the call succeeded or threw.
            overlay.IsVisible = true; loadingLabel.IsVisible = true;
            try
            {
                // Resets all result and selection lists first, so ids from an earlier load or
                // earlier taps can't reach a later delete; the Delete item goes too, since nothing
                // is selected.
                delete_msgId.Clear(); delete_msgfromIdentifier.Clear(); messageID_List.Clear(); inbox_msg_lists.Clear();
                ToolbarItems.Remove(delete_Tool);
                using (HttpClient client = new HttpClient())
                {
                    JObject obj = new JObject();
                    obj.Add("loginUUID", Settings.CareClientId);
                    // Client details come from Cruiser_Home.agencyData at Settings.indexOfClient;
                    // an index outside that list throws and is only logged.
                    obj.Add("careClientUUID", Cruiser_Home.agencyData[Settings.indexOfClient].careClientUUID);
                    obj.Add("boxType", "Outbox");
                    obj.Add("clientId", Cruiser_Home.agencyData[Settings.indexOfClient].clientId);
                    obj.Add("clientIdentifier", Cruiser_Home.agencyData[Settings.indexOfClient].patientIdentifier);
                    obj.Add("patientIdentifier", Cruiser_Home.agencyData[Settings.indexOfClient].clientIdentifier);
                    client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                    var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
                    // The body is obj.ToString(), the same data as jsonString, which is kept only
                    // to be sent to analytics.
                    var response = await client.PostAsync(String.Concat(Cruiser_Constants.baseURL, Cruiser_Constants.showInboxOutboxMsgs), new StringContent(obj.ToString(), Encoding.UTF8, "application/json"));
                    string content = await response.Content.ReadAsStringAsync();
                    // The body is deserialized before the status check. An empty or non-JSON error
                    // body gives an empty response, so the status branches below still run.
                    var data1 = Inbox.ParseResponse(content);
                    var responseCode = data1.ResponseCode;
                    // The call is logged to analytics with its response and request before the
                    // status is checked, so failures are recorded too.
                    Segment_Analytics.Segment_Webservice(Cruiser_Constants.showInboxOutboxMsgs, data1.ResponseCode, content, jsonString);
                    if (response.IsSuccessStatusCode)
                    {
                        // Copied to a list before the formatting loop below; if messageList is
                        // null this throws and the catch only logs it.
                        inbox_msg_lists = data1.messageList.ToList();
                        for (int i = 0; i < data1.messageList.Length; i++)
                        {
                            messageID_List.Add(data1.messageList[i].messageId);
                            isViewList.Add(data1.messageList[i].isView);

                            // A blank createdOn stays blank.
                            if (!String.IsNullOrWhiteSpace(data1.messageList[i].createdOn))
                            {
                                // Reformatted to a three-letter month, two-digit day and
                                // four-digit year; text DateTime.Parse rejects throws, ends the
                                // loop, and no list is bound from this load.
                                data1.messageList[i].createdOn = DateTime.Parse(data1.messageList[i].createdOn).ToString("MMM dd, yyyy");
                            }

                            // Every row gets the selected client's logo and company name;
                            // logoImage is also what msg_Image_Tapped restores when a selection is
                            // cleared.
                            data1.messageList[i].logoImage = Cruiser_Home.agencyData[Settings.indexOfClient].imageUrl;
                            data1.messageList[i].companyName = Cruiser_Home.agencyData[Settings.indexOfClient].companyName;

                            // isView decides the colors: "yes" gives the light cream background
                            // with dark text, any other non-blank value gives dark cream with
                            // white text, and a blank or missing value is treated like "yes".
                            if (!String.IsNullOrWhiteSpace(data1.messageList[i].isView))
                            {
                                if (data1.messageList[i].isView.Equals("yes"))
                                {
                                    data1.messageList[i].bgColor = Application.Current.Resources["lightCreamColor_string"].ToString();
                                    data1.messageList[i].textColor = Color.FromHex("#393f4d");
                                }
                                else
                                {
                                    data1.messageList[i].bgColor = Application.Current.Resources["darkCreamColor_string"].ToString();
                                    data1.messageList[i].textColor = Color.White;
                                }
                            }
                            else
                            {
                                data1.messageList[i].bgColor = Application.Current.Resources["lightCreamColor_string"].ToString();
                                data1.messageList[i].textColor = Color.FromHex("#393f4d");
                            }
                        }
                        
                        // An empty list hides the list view and tells the user; a non-empty one
                        // becomes the ItemsSource.
                        if(data1.messageList.Length > 0)
                        {
                            messagesList.IsVisible = true;
                            messagesList.ItemsSource = data1.messageList;
                        }
                        else
                        {
                            messagesList.IsVisible = false;
                            await DisplayAlert("Message", "No Messages Found", "Ok");
                        }
                        
                    }
                    else
                    {
                        // A 401 means the session has expired: the user is told and logged out.
                        // Any other failure only shows an alert.
                        if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
                        {
                            await DisplayAlert("Messages", AppResources.alert_expirySession, "Ok");
                            Cruiser_Constants.SessionInvalidLogout();
                        }
                        else
                        {
                            await DisplayAlert("Message", "No Message Found", "Ok");
                            messagesList.SeparatorVisibility = SeparatorVisibility.None;

                        }

                    }

                }
            }
            catch (Exception ex) { Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallServiceAsync()", "Outbox"); Console.WriteLine(ex); }
            overlay.IsVisible = false; loadingLabel.IsVisible = false;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Only reads the selected item's text; nothing is kept or changed.
            var item = e.SelectedItem.ToString();
        }

        #region
        //Delete MEthods
        private void msg_Image_Tapped(object sender, EventArgs e)
        {
            try
            {
                var image = (Image)sender;
                // The image's ClassId is a message id. IndexOf gives its position in
                // messageID_List, which also indexes inbox_msg_lists, or -1 if absent, which makes
                // the list access below throw into the catch.
                var id = image.ClassId;
                int index = messageID_List.IndexOf(id);
                if (image.Source != null)
                {
                    var source = image.Source;
                    // Selected state is read from the image source text: a source naming the
                    // checked icon means selected, so this tap deselects it and restores the 60x60
                    // logo.
                    if (image.Source.ToString().Contains("msg_delte_checked"))
                    {
                        image.Source = inbox_msg_lists[index].logoImage;
                        image.HeightRequest = 60;
                        image.WidthRequest = 60;
                        delete_msgId.Remove(id);
                        //Remove Delete from toolbar if No message is selected
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Remove(delete_Tool);
                        }
                        delete_msgfromIdentifier.Remove(inbox_msg_lists[index].patientIdentifier);
                    }
                    else
                    {
                        // Selecting shrinks the image to 30x30 and shows the checked icon.
                        image.HeightRequest = 30;
                        image.WidthRequest = 30;
                        image.Source = "msg_delte_checked.png";

                        //Setting Toolbar Item
                        if (delete_msgId.Count <= 0)
                        {
                            ToolbarItems.Add(delete_Tool);

                        }
                        delete_msgfromIdentifier.Add(inbox_msg_lists[index].patientIdentifier);
                        delete_msgId.Add(id);
                    }
                }
                else
                {
                    // An image with no source yet is treated as unselected and becomes selected.
                    image.HeightRequest = 30;
                    image.WidthRequest = 30;
                    image.Source = "msg_delte_checked.png";

                    //Setting Toolbar Item
                    if (delete_msgId.Count <= 0)
                    {
                        ToolbarItems.Add(delete_Tool);

                    }
                    delete_msgfromIdentifier.Add(inbox_msg_lists[index].patientIdentifier);
                    delete_msgId.Add(id);

                }
            }
            catch (Exception ex) { Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "msg_Image_Tapped(object sender, EventArgs e)", "Outbox"); }
        }

        private async void Delete_Tool_Activated(object sender, EventArgs e)
        {
            overlay.IsVisible = true; loadingLabel.IsVisible = true;
            try
            {
                // The Delete item only shows after a selection, but the count is checked again
                // here.
                if (delete_msgId.Count <= 0)
                {
                    await DisplayAlert("Message", "Please tap on a image to select a message to delete", "Ok");
                }
                else
                {
                    // Pairs delete_msgId[i] with delete_msgfromIdentifier[i], so both lists must
                    // keep the same length and order; ids [a, b] with identifiers [x, y] send (a,
                    // x) and (b, y).
                    List<Inbox.Delete_Msg_Model> list_delete_msg = new List<Inbox.Delete_Msg_Model>();

                    for (int i = 0; i < delete_msgId.Count; i++)
                    {
                        Inbox.Delete_Msg_Model delete_Msg = new Inbox.Delete_Msg_Model();
                        delete_Msg.messageId = delete_msgId[i];
                        delete_Msg.fromIdentifier = delete_msgfromIdentifier[i];
                        list_delete_msg.Add(delete_Msg);
                    }

                    // The session token goes both in the body as jwtToken and in the Authorization
                    // header below.
                    var data = new Inbox.Json_Delete_Model()
                    {
                        type = "outbox",
                        jwtToken = Settings.SessionId,
                        messageIdList = list_delete_msg.ToArray(),
                    };
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Add("Authorization", Settings.SessionId);
                        // The response is not read; the reload below runs either way.
                        await client.PostAsync(Cruiser_Constants.baseURL + Cruiser_Constants.deleteMessages, new StringContent(json, Encoding.UTF8, "application/json"));
                    }
                    // Reloading clears both selection lists, removes the Delete item and hides the
                    // overlay at its end; the lines after the catch hide it again.
                    await CallServiceAsync();


                }
            }
            catch (Exception ex) { Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Delete_Tool_Activated(object sender, EventArgs e)", "Outbox"); }
            overlay.IsVisible = false; loadingLabel.IsVisible = false;
        }

        #endregion
    }
}
