/*
 * Shows one sent message. The constructor that takes a message fills the sender, title and body
 * labels, then adds one underlined, tappable label for each link found in the JSON of each
 * attachment entry. Tapping such a label opens the link stored in its StyleId. The notification
 * badge goes on the first toolbar item on Android each time the page appears, and on the second
 * toolbar item on iOS once during construction. The toolbar handlers either replace the main page
 * with a new home navigation page or push the notification form.
 */
using System;
using System.Threading.Tasks;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Models.ResponseJSON;
using Garsania.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Outbox_Details : ContentPage
    {
        /// <summary>
        /// Runs on every appearance, so on Android the badge picks up the current
        /// Settings.badgeCount after the user returns from other pages.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.Android)
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>()
                            .SetBadge(this, this.ToolbarItems[0], Settings.badgeCount.ToString(), Color.Red,
                                Color.White);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// The parameterless constructor leaves this as an empty default instance and fills no
        /// labels or attachments.
        /// </summary>
        JsonResponseSendMsgList selected_message = new JsonResponseSendMsgList();

        /// <summary>
        /// A single recognizer is shared by all attachment labels, and Url_Tapped tells them apart
        /// by the sender label's StyleId.
        /// </summary>
        TapGestureRecognizer UrlTapped = new TapGestureRecognizer();
        public Outbox_Details()
        {
            InitializeComponent();
        }
        /// <summary>
        /// InitializeComponent must run before the label assignments, because it creates the named
        /// controls.
        /// </summary>
        public Outbox_Details(JsonResponseSendMsgList message)
        {
            selected_message = message;

            InitializeComponent();

            lblFrom.Text = selected_message.messageFrom;
            lblEntry.Text = selected_message.messageTitle;
            EntryMessage.Text = selected_message.message;
            // The handler is wired before CallServiceAsync attaches this recognizer to the
            // attachment labels.
            UrlTapped.Tapped += Url_Tapped;

            if (Device.RuntimePlatform == Device.iOS)
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>()
                            .SetBadge(this, this.ToolbarItems[1], Settings.badgeCount.ToString(), Color.Red,
                                Color.White);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }

            // Not awaited. The method contains no await, so its labels are added synchronously
            // before the constructor returns.
            CallServiceAsync();
        }

        internal async Task CallServiceAsync()
        {
            try
            {
                try
                {
                    // Each attachment's url holds a JSON array of objects rather than a single
                    // link. For example, an array of two objects gives "View attachment 1" and
                    // "View attachment 2", and numbering restarts at 1 for the next attachment. A
                    // parse error, a missing "url" key or a null attachment list stops the whole
                    // loop and is reported by the inner catch.
                    foreach (var attachment in selected_message.messageAttachment)
                    {
                        JArray jarray = JArray.Parse(attachment.url);


                        for (int i = 0; i < jarray.Count; i++)
                        {
                            Label urlattachment = new Label
                            {
                                Text = "View attachment " + (i + 1)
                            };

                            urlattachment.TextColor =
                                (Color)Application.Current.Resources["darkBlueColor"];
                            urlattachment.FontSize = 15;
                            urlattachment.TextDecorations = TextDecorations.Underline;
                            Label entryHolder = urlattachment;
                            attachmentLayout.Children.Add(entryHolder);

                            entryHolder.Margin = new Thickness(2, 5, 0, 0);

                            // The link is stored on the label so the shared tap handler can read
                            // it back from the sender.
                            entryHolder.StyleId = jarray[i]["url"].ToString();
                            entryHolder.GestureRecognizers.Add(UrlTapped);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace,
                        "CallServiceAsync()", "Outbox_Details");
                    ex.GetBaseException();
                }
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace,
                    "CallServiceAsync()", "Outbox_Details");
            }
        }

        /// <summary>
        /// A malformed or relative link makes the Uri constructor throw, and that exception is
        /// reported instead of escaping the handler.
        /// </summary>
        public void Url_Tapped(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new Uri(((Label)sender).StyleId));
            }
            catch (Exception ex)
            {
                Segment_Analytics.Segment_Exception(ex.Message, ex.StackTrace,
                    "Url_Tapped(object sender, EventArgs e)", "Outbox_Details");
            }

        }

        private class JsonResponseSendMsg
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
        }

        private class JsonResponseComposeMsg
        {
            public string ResponseCode { get; set; }
            public string ResponseMessage { get; set; }
            public string EmployeeUniqueId { get; set; }
        }
        /// <summary>
        /// Replaces the whole navigation stack rather than popping it, so back navigation cannot
        /// return to this page.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            // Pushes onto this page's stack, so going back returns to this message.
            Navigation.PushAsync(new Notification_Form());
        }
    }
}
