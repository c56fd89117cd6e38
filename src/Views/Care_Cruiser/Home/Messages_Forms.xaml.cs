/*
 * Builds a tabbed messages screen with a bottom tab bar on Android and three tabs added in order:
 * Inbox, Outbox and Compose. Each constructor reports the screen to Segment analytics. A red badge
 * showing Settings.badgeCount is drawn on a toolbar item through a platform badge service, set
 * once during construction on iOS and refreshed in OnAppearing on Android. The toolbar handlers
 * either push the notifications page or replace the app's root page with Cruiser_Home.
 */
using Garsania.Interfaces;
using Garsania.LocalDB;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Garsania.Views.Care_Cruiser.Home.Messages;

namespace Garsania.Views.Care_Cruiser.Home
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Messages_Forms : Xamarin.Forms.TabbedPage
    {

        public Messages_Forms()
        {

            InitializeComponent();
            // This platform-specific setting applies only on Android; other platforms ignore it.
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        // The badge text is the current count, so a badgeCount of 3 draws "3" in
                        // white on red over the second toolbar item.
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex)
                {
                    // Badge failures are only logged, so the tabs below are still built and the
                    // page still opens.
                    Console.WriteLine(ex);
                }
            }


            Utils.Segment_Analytics.Segment_Screen("Messages_Forms");
            Title = Garsania.Resources.AppResources.tital_messages;
            Children.Add(new Inbox
            {
                IconImageSource = "ic_mail_outline.png",
                Padding = 10,
                Title = Garsania.Resources.AppResources.tabInbox
            });
            Children.Add(new Outbox
            {
                IconImageSource = "send_message.png",
                Padding = 10,
                Title = Garsania.Resources.AppResources.tabOutbox
            });
            Children.Add(new Compose
            {
                IconImageSource = "compose_msg.png",
                Padding = 10,
                Title = Garsania.Resources.AppResources.tabCompose
            });


        }
        /// <summary>
        /// Builds the same tabs as the parameterless constructor and additionally changes the
        /// Android back button.
        /// </summary>
        public Messages_Forms(bool isNavigation)
        {
            // On Android the navigation bar shows no back button for this page.
            if (Device.RuntimePlatform == "Android")
                NavigationPage.SetHasBackButton(this, false);

            InitializeComponent();

            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }


            Utils.Segment_Analytics.Segment_Screen("Messages_Forms");
            Title = Garsania.Resources.AppResources.tital_messages;
            Children.Add(new Inbox
            {
                IconImageSource = "ic_mail_outline.png",
                Padding = 10,
                Title = Garsania.Resources.AppResources.tabInbox
            });
            Children.Add(new Outbox
            {
                IconImageSource = "send_message.png",
                Padding = 10,
                Title = Garsania.Resources.AppResources.tabOutbox
            });
            Children.Add(new Compose
            {
                IconImageSource = "compose_msg.png",
                Padding = 10,
                Title = Garsania.Resources.AppResources.tabCompose
            });


        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            // Pushes the notifications page onto this page's navigation stack; the returned task
            // is not awaited.
            Navigation.PushAsync(new Notification_Form());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // On Android the badge is set here rather than in the constructor, so it is redrawn on
            // the first toolbar item each time the page appears.
            if (Device.RuntimePlatform == "Android")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Replaces the app's main page instead of pushing, which discards this page and its back
        /// history.
        /// </summary>
        private void OnClick(object sender, EventArgs es)
        {

            try
            {

                Xamarin.Forms.Application app = Xamarin.Forms.Application.Current;
                // The new root is Cruiser_Home wrapped in a navigation page with a #393f4d bar and
                // white text.
                NavigationPage cruiser = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
                app.MainPage = cruiser;
            }
            catch (Exception)
            {

            }
        }
    }
}
