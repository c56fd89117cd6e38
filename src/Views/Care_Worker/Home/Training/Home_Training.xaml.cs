/*
 * Builds a two-tab training screen, a COVID-19 tab and a training tab, with the tab bar placed at
 * the bottom on Android. Two event handlers leave the screen: one swaps the app's root page for a
 * fresh navigation stack rooted at the home page, the other pushes the notification form onto the
 * current stack. Both report any thrown exception to Segment analytics under the user's stored
 * phone number.
 */
using System;
using Garsania.Views.OnBoarding;
using Segment;
using Segment.Model;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Garsania.Views.Care_Worker.Home.Training
{
    public partial class Home_Training : Xamarin.Forms.TabbedPage
    {
        public Home_Training()
        {
            InitializeComponent();
            Title = Garsania.Resources.AppResources.home_titleTraining;
            // This platform-specific configuration applies only on Android; tab placement and
            // colours elsewhere stay at their defaults.
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom).SetBarItemColor(Color.WhiteSmoke).SetBarSelectedItemColor(Color.White);

            Children.Add(new Covid19 { Title = Garsania.Resources.AppResources.lblCovid19, IconImageSource = "icon_covid.png" });
            Children.Add(new TrainingHomeTabs("fromHomePage") { Title = Garsania.Resources.AppResources.cgprofile_appTraining, IconImageSource = "tab_training.png" });
        }

        void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replacing MainPage discards the whole current navigation stack, so Back cannot
                // return to this page.
                Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White
                };
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties
                {
                {"Exception ", ex.StackTrace},
                {"Exception Message ", ex.Message},
                {"Exception Class ", "Agency_Docs/OnClick"},
                });

            }
        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // PushAsync is not awaited, so only exceptions thrown before its first await reach
                // this catch.
                Navigation.PushAsync(new Notification_Form());
            }
            catch (Exception ex)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties
                {
                {"Exception ", ex.StackTrace},
                {"Exception Message ", ex.Message},
                {"Exception Class ", "Agency_Docs/ClickNotifications"},
                });

            }
        }
    }
}
