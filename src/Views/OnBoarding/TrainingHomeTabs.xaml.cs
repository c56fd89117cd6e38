/*
 * Builds a bottom-tabbed page with two training tabs: an app-usage guide (LearnApp) and
 * CaregiversOtherTraining. All three constructors apply the same Android tab-bar styling, hook
 * page-title syncing and add the same two children. They differ in toolbar setup: two of them only
 * badge toolbar items that already exist, while the bool overload creates notification and home
 * items itself. The badge shows Settings.badgeCount through the IToolbarItemBadgeService
 * dependency. The toolbar handlers either push the notifications form or replace the app's root
 * page with Home_Page.
 */
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Login;
using Segment;
using Segment.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Garsania.Views.OnBoarding
{
    public partial class TrainingHomeTabs : Xamarin.Forms.TabbedPage
    {
        public TrainingHomeTabs(string fromHomePage)
        {
            InitializeComponent();
            // Android platform-specifics: these move the tab bar to the bottom and set the
            // unselected and selected item colours; other platforms ignore them.
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom).SetBarItemColor(Color.WhiteSmoke).SetBarSelectedItemColor(Color.White);
            // Keeps this page's Title equal to the selected tab's title each time the selection
            // changes.
            CurrentPageChanged += Tapped_CurrentPageChanged;

            try
            {
                // Only toolbar items already present, for example from XAML, get a badge here;
                // index 1 needs at least two items. Any exception from indexing or from the badge
                // service is swallowed, so the tabs below are still added.
                if (ToolbarItems.Count > 0)
                {
                    DependencyService.Get<IToolbarItemBadgeService>(DependencyFetchTarget.GlobalInstance).SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
            }
            catch (Exception e1)
            {
            }
            // Only this overload passes fromHomePage on to LearnApp; the other two constructors
            // use its parameterless constructor.
            Children.Add(new LearnApp(fromHomePage) { Title = "Using This App", IconImageSource = "tab_clients.png", Padding = 10 });
            Children.Add(new CaregiversOtherTraining() { Title = "Caregiver Academy", IconImageSource = "tab_acitvity.png", Padding = 10 });
        }


        public TrainingHomeTabs()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom).SetBarItemColor(Color.WhiteSmoke).SetBarSelectedItemColor(Color.White);
            CurrentPageChanged += Tapped_CurrentPageChanged;

            try
            {
                if (ToolbarItems.Count > 0)
                {
                    // The badge index depends on platform: index 0 on Android, index 1 elsewhere.
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IToolbarItemBadgeService>(DependencyFetchTarget.GlobalInstance).SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                    else
                    {
                        DependencyService.Get<IToolbarItemBadgeService>(DependencyFetchTarget.GlobalInstance).SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
            }
            catch (Exception e1)
            {
            }
            Children.Add(new LearnApp() { Title = "Using This App", IconImageSource = "tab_clients.png", Padding = 10 });
            Children.Add(new CaregiversOtherTraining() { Title = "Caregiver Academy", IconImageSource = "tab_acitvity.png", Padding = 10 });
        }

        public TrainingHomeTabs(bool isNavigate)
        {
            InitializeComponent();
            // Hides the back arrow on Android only; other platforms keep their default back
            // button.
            if (Device.RuntimePlatform == "Android")
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom).SetBarItemColor(Color.WhiteSmoke).SetBarSelectedItemColor(Color.White);
            CurrentPageChanged += Tapped_CurrentPageChanged;
            try
            {
                ToolbarItem item1 = new ToolbarItem
                {
                    IconImageSource = "ic_notifications.png",
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary,
                };
                // The notifications item opens Notification_Form and the home item resets the root
                // page; both handlers are below.
                item1.Clicked += ClickNotifications;
                ToolbarItem item = new ToolbarItem
                {
                    IconImageSource = "ic_home.png",
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary,
                };
                item.Clicked += OnClick;

                // The order of adding sets the indexes used below: 0 is the notifications item and
                // 1 is the home item.
                ToolbarItems.Add(item1);
                ToolbarItems.Add(item);

                if (ToolbarItems.Count > 0)
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IToolbarItemBadgeService>(DependencyFetchTarget.GlobalInstance).SetBadge(this, ToolbarItems[0], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                    else
                    {
                        DependencyService.Get<IToolbarItemBadgeService>(DependencyFetchTarget.GlobalInstance).SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
            }
            catch (Exception e1)
            {
            }
            Children.Add(new LearnApp() { Title = "Using This App", IconImageSource = "tab_clients.png", Padding = 10 });
            Children.Add(new CaregiversOtherTraining() { Title = "Caregiver Academy", IconImageSource = "tab_acitvity.png", Padding = 10 });
        }

        private void Tapped_CurrentPageChanged(object sender, EventArgs e)
        {
            try
            {
                // The handler is only attached to this page, so sender is this TabbedPage; any
                // failure is swallowed and the title stays as it was.
                var check = (Xamarin.Forms.TabbedPage)sender;
                Title = check.CurrentPage.Title;
            }
            catch (Exception e1)
            {

            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replaces the app's whole navigation stack with a new root NavigationPage, so the
                // user cannot go back to this page.
                App.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                // Reports the failure to Segment analytics under the user ID Settings.MobilePhone,
                // with the stack trace, message and a fixed location label.
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                      new Properties {
                                { "Exception ",$"{ ex.StackTrace}" },
                                { "Exception Message ",$"{ ex.Message}" },
                                { "Exception Class ","LearnApp/OnClick" }
                  });
            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so this catch only sees exceptions thrown before the
                // returned task.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(Settings.MobilePhone, "Exception",
                     new Properties {
                                { "Exception ",$"{ ex.StackTrace}" },
                                { "Exception Message ",$"{ ex.Message}" },
                                { "Exception Class ","LearnApp/ClickNotifications" }
                 });
            }
        }
    }
}
