/*
 * Builds a tabbed page whose three tabs show connections, sent invites and received invites, with
 * the tab bar at the bottom on Android. On iOS it first puts a badge with the stored count on the
 * second toolbar item present at that point, and any error from the badge service is only written
 * to the console. A Home toolbar item is added last and replaces the whole app page when tapped.
 */
using System;
using Garsania.Interfaces;
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Views.Care_Cruiser.Home.MenuItems.CareCircle;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Cruiser.Home.MenuItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Care_Circle : Xamarin.Forms.TabbedPage
    {
        public Care_Circle()
        {
            InitializeComponent();
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            if (Device.RuntimePlatform == "iOS")
            {
                try
                {
                    if (ToolbarItems.Count > 0)
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], Settings.badgeCount.ToString() ?? "", Color.Red, Color.White);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            Utils.Segment_Analytics.Segment_Screen("Care Circle");


            // Add order sets the tab order from left to right: connections, sent, received.
            this.Children.Add(new Connections() { IconImageSource = "ic_connections.png", Padding = 10, Title = AppResources.tabConnections });
            this.Children.Add(new Pending_Invites() { IconImageSource = "ic_sent_requests.png", Padding = 10, Title = AppResources.tab_sent });
            this.Children.Add(new Recieved_Invites() { IconImageSource = "ic_received_requests.png", Padding = 10, Title = AppResources.tab_received });

            ToolbarItem tm = new ToolbarItem
            {
                IconImageSource = "ic_home.png",
                Priority = 1,
                Order = ToolbarItemOrder.Primary,
                Text = "Home",
            };
            // The Home item is added after the badge step, so it never counts toward the badge's
            // toolbar index.
            tm.Clicked += Tm_Clicked;

            this.ToolbarItems.Add(tm);
        }

        private void Tm_Clicked(object sender, EventArgs e)
        {
            // Assigning MainPage drops the current navigation stack, so Back cannot return to this
            // page.
            Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new Cruiser_Home()){BarBackgroundColor = Color.FromHex("#393f4d"), BarTextColor = Color.White};
        }
    }
}
