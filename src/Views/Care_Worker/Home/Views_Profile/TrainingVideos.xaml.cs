/*
 * A Xamarin.Forms page that sets a badge on one toolbar item and, on construction, opens a
 * training-video web page in the system-preferred browser, passing the stored employee UUID and
 * mobile phone as query values. Two toolbar handlers either make the home page the app's new root
 * or push the notification form. Exceptions in the constructor and handlers are sent to Segment as
 * an "Exception" event keyed by the stored mobile phone, while browser failures are dropped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garsania.CustomViews;

using Segment;
using Segment.Model;
using System.Threading.Tasks;
using Garsania.Interfaces;
using Xamarin.Essentials;

namespace Garsania.Views.Care_Worker.Home.Views_Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainingVideos : ContentPage
    {
       

        ActivityIndicator indicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        HtmlWebViewSource htmlSource = new HtmlWebViewSource();

        Image img = new Image();

        string idSelected = "";
        string topicName = "";

        HybridWebView browser;
        
        public TrainingVideos()
        {
            try
            {
                InitializeComponent();


                try
                {
                    if (ToolbarItems.Count > 0)
                    {
                        // Badges the second toolbar item with the stored count in white on red;
                        // any failure here is discarded so the browser still opens.
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], LocalDB.Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                    }
                }
                catch (Exception ex) { }

                // The returned task is not awaited, so the constructor finishes before the browser
                // appears and browser errors are handled inside OpenWebBrower, not by the catch
                // below.
                this.OpenWebBrower("https://web.careapp.example/apps/view/appvideo_segment.php?uuid=" + LocalDB.Settings.EmployeUUID + "&mobilePhone=" + LocalDB.Settings.MobilePhone);

            }
            catch (Exception exx)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties {
                    { "Exception ", exx.StackTrace },
                    { "Exception Message ",  exx.Message},
                    { "Exception Class ", "TrainingVideos" }
                });
            }


        }

        public async Task OpenWebBrower(string uri)
        {
            try
            {

                // SystemPreferred uses an in-app browser where the platform offers one; the
                // toolbar colour matches the navigation bar set in OnClick.
                await Browser.OpenAsync(uri, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredToolbarColor = Color.FromHex("#393f4d"),
                    PreferredControlColor = Color.White
                });
            }
            catch (Exception)
            {
                // Swallows the failure, so callers see a completed task and nothing is reported.
                return;
            }
        }







        private void OnClick(object sender, EventArgs e)
        {
            try
            {
                // Replacing MainPage discards the current navigation stack, so back navigation
                // cannot return to this page.
                Application.Current.MainPage = new NavigationPage(new Home_Page())
                {
                    BarBackgroundColor = Color.FromHex("#393f4d"),
                    BarTextColor = Color.White,
                };
            }
            catch (Exception exx)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties {
                    { "Exception ", exx.StackTrace },
                    { "Exception Message ",  exx.Message},
                    { "Exception Class ", "TrainingVideos" }
                });
            }
        }

        void ClickNotifications(object sender, EventArgs e)
        {
            try
            {
                // The push is not awaited, so this catch only sees exceptions thrown before
                // PushAsync returns.
                Navigation.PushAsync(new Garsania.Notification_Form());
            }
            catch (Exception exx)
            {
                Analytics.Client.Track(LocalDB.Settings.MobilePhone, "Exception", new Properties {
                    { "Exception ", exx.StackTrace },
                    { "Exception Message ",  exx.Message},
                    { "Exception Class ", "TrainingVideos" }
                });
            }
        }






    }
}
