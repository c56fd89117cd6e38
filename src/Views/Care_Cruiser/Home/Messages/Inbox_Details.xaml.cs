/*
 * Shows one received message: company, title, the body converted from HTML to plain text, time, an
 * optional sender name and a tappable link for each attachment. The constructor fills the labels,
 * clears a shared static link, wires one tap recognizer and then starts CallServiceAsync.
 * CallServiceAsync turns each attachment into labels that carry their URL in StyleId, and
 * Url_Tapped opens that URL. The toolbar badge is set in OnAppearing on Android and in the
 * constructor on iOS, and the remaining handlers navigate to compose, home or notifications.
 */
using System;
using System.Linq;
using System.Net.Http;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Garsania.Resources;
using Garsania.Models.RequestJSON;
using Garsania.Models.ResponseJSON;
using Garsania.LocalDB;
using System.Threading.Tasks;
using Garsania.Interfaces;
using Xamarin.Forms;
using Garsania.Views.Care_Cruiser.Home;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.Internals;

namespace Garsania.Views.Care_Cruiser.Home.Messages
{
    public partial class Inbox_Details : ContentPage
    {

        #region INBOX_DETAILS

        class JsonResponseSendMsg
        {
            public String ResponseCode { get; set; }
            public String ResponseMessage { get; set; }
        };

        /// <summary>
        /// On Android the badge is reapplied each time the page appears, on the first toolbar item.
        /// Failures from the badge service are only written to the console.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// The message being shown, replaced by the constructor argument; CallServiceAsync reads
        /// its attachments.
        /// </summary>
        JsonResponseSendMsgList selected_message = new JsonResponseSendMsgList();
        public Inbox_Details(JsonResponseSendMsgList inboxMessage)
        {
            selected_message = new JsonResponseSendMsgList();
            InitializeComponent();

            // Clears the static link read by MessageURL_Tapped, so that handler opens nothing
            // until the link is set again.
            Care_Worker.Home.Views_Home.Messages.Inbox_Details.MessageURL = "";
            selected_message = inboxMessage;

            // The same recognizer is added to every attachment label; Url_Tapped tells them apart
            // by the sender's StyleId.
            UrlTapped.Tapped += Url_Tapped;

            lblFrom.Text = inboxMessage.companyName;
            lblEntry.Text = inboxMessage.messageTitle;
            EntryMessage.Text = Care_Worker.Home.Views_Home.Messages.HtmlToText.ConvertHtml(inboxMessage.message);

            lblTime.Text = inboxMessage.createdOn + " " + inboxMessage.time;
            
            // The sender row, both the value and its caption, appears only when sendBy has
            // non-whitespace text.
            if (!string.IsNullOrWhiteSpace(inboxMessage.sendBy))
            {
                lblSenderName.Text = inboxMessage.sendBy;
                lblSenderName.IsVisible = true;
                titleSender.IsVisible = true;
            }
            else
            {
                lblSenderName.IsVisible = false;
                titleSender.IsVisible = false; 
            }

            // iOS sets the badge once here, on the second toolbar item.
            if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            // Not awaited, so attachment labels are added after the constructor returns; errors
            // are handled inside CallServiceAsync.
            CallServiceAsync();
        }
        #endregion

        /// <summary>
        /// Loads the layout and clears the shared link, but shows no message and adds no
        /// attachments.
        /// </summary>
        public Inbox_Details()
        {
            InitializeComponent();
            Care_Worker.Home.Views_Home.Messages.Inbox_Details.MessageURL = "";
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // The current title is passed on to the compose page.
            Navigation.PushAsync(new Compose(this.lblEntry.Text));
        }

        private void MessageURL_Tapped(Object sender, EventArgs e)
        {
            try
            {
                if(!string.IsNullOrWhiteSpace(Care_Worker.Home.Views_Home.Messages.Inbox_Details.MessageURL) && Care_Worker.Home.Views_Home.Messages.Inbox_Details.MessageURL.Contains("https"))
                {
                    Device.OpenUri(new Uri(Care_Worker.Home.Views_Home.Messages.Inbox_Details.MessageURL));
                }
            }
            catch (Exception)
            {

            }
        }

        TapGestureRecognizer UrlTapped = new TapGestureRecognizer();

        public void Url_Tapped(Object sender, EventArgs e)
        {
            try
            {
                // StyleId holds the attachment URL assigned in CallServiceAsync.
                string url = ((Label)sender).StyleId;

                indicatorLayout.IsVisible = true;
                activity_indicator.IsVisible = true; //this will show the spinner
                activity_indicator.IsRunning = true; //this will start the spinner

                // A malformed URL throws here and goes to the catch, which logs it through
                // Segment_Exception and skips the hiding steps below.
                Device.OpenUri(new Uri(url));

                indicatorLayout.IsVisible = false;
                activity_indicator.IsVisible = false; //this will hide the spinner
                activity_indicator.IsRunning = false; //this will stop the spinner
            }
            catch (Exception ex)
            {
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "Url_Tapped(object sender, EventArgs e)", "Inbox_Details");
            }
        }

        internal async Task CallServiceAsync()
        {
            indicatorLayout.IsVisible = true;
            activity_indicator.IsRunning = true; //this will start the spinner
            activity_indicator.IsVisible = true; //this will show the spinner

            try
            {
                // A null attachment list counts as empty. Each attachment's url field is parsed as
                // a JSON array, and one label is added per entry, numbered from 1 within that
                // attachment; two attachments with two entries each give labels 1, 2, 1, 2.
                foreach (var item in selected_message.messageAttachment ?? new JsonAttachment[0])
                {
                    JArray jsonArray = JArray.Parse(item.url);
                    var i = 0;
                    for (; i < jsonArray.Count; i++)
                    {
                        int v = i + 1;
                        Label label = new Label { Text = "View attachment " + v };
                        label.TextColor = (Color)Application.Current.Resources["darkBlueColor"];
                        label.FontSize = 15;
                        label.TextDecorations = TextDecorations.Underline;
                        attachmentLayout.Children.Add(label);

                        label.Margin = new Thickness(2, 5, 0, 0);
                        // Each array entry must have a "url" key; if it doesn't, the exception
                        // skips the remaining entries.
                        label.StyleId = jsonArray[i]["url"].ToString();
                        label.GestureRecognizers.Add(UrlTapped);
                        label.TextDecorations = TextDecorations.Underline;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached on an unparseable url string or a missing key; labels already added stay
                // on the page.
                Utils.Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace, "CallServiceAsync()", "Inbox_Details");
                ex.GetBaseException();
                await DisplayAlert("Alert!", "Web service is down, please try again after some time.", "Ok");
            }

            // Runs after both success and failure, so the spinner is always hidden.
            indicatorLayout.IsVisible = false;
            activity_indicator.IsRunning = false; //this will stop the spinner
            activity_indicator.IsVisible = false; //this will hide the spinner
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem;
        }

        void OnClick(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack with a new home page instead of pushing onto it.
            Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            // Pushes the notifications page onto the current stack.
            Navigation.PushAsync(new Notification_Form());
        }
    }
}
