/*
 * Builds a two-tab care plan page, with tabs at the bottom on Android, whose Tasks and Details
 * tabs both receive the same type string. A red toolbar badge showing Settings.badgeCount is set
 * once at construction on iOS and on every appearance on Android, and any error while setting it
 * is ignored. The toolbar handlers either reset the app to a fresh home page or push notifications
 * onto the current stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Garsania.Utils;
using Garsania.Interfaces;
using Newtonsoft.Json;
using Garsania.LocalDB;

namespace Garsania.Views.Care_Cruiser.Home.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanOfCare : Xamarin.Forms.TabbedPage
    {
        public PlanOfCare(string type)
        {
            Segment_Analytics.Segment_Screen("Plan of Care");
            InitializeComponent();
            this.On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            // The first action of Device.OnPlatform runs only on iOS, so this sets the badge on
            // the second toolbar item.
            Device.OnPlatform(() =>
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

                }

            });
            // Add order sets tab order, so Tasks comes first.
            Children.Add(new CareTasks(type) { IconImageSource = "ic_caretasks.png", Padding = 0, Title = "Tasks" });
            Children.Add(new CareDetails(type) { IconImageSource = "ic_caredetails.png", Padding = 0, Title = "Details" });
        }
        void OnClick(object sender, EventArgs e)
        {
            var app = Xamarin.Forms.Application.Current;
            // Replacing MainPage rather than pushing drops the whole navigation stack, so back
            // cannot return here.
            app.MainPage = new NavigationPage(new Cruiser_Home()) { BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White };
        }

        protected override void OnAppearing()
        {
            // The null first argument skips iOS, and the second action runs on Android each time
            // the page appears, putting the current count on the first toolbar item.
            Device.OnPlatform(null, () =>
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
                }
            }
            );

        }

        private void ClickNotifications(object sender, EventArgs e)
        {
            // Pushing onto this page's stack lets back return here.
            Navigation.PushAsync(new Notification_Form());
        }
    }
}
