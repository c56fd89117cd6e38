/*
 * Builds a bottom-tabbed page with three tabs (connections, sent invites and received invites) and
 * a Home toolbar button. On iOS it also tries to show a badge from the stored badge count on a
 * toolbar item. Pressing Home replaces the whole application root with a fresh navigation page
 * around the home page.
 */
namespace Garsania.Views.Care_Worker.Home.Views_Home
{
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
    using Xamarin.Forms.Xaml;
    using Garsania.Interfaces;
    using Xamarin.Forms.PlatformConfiguration;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Care_Circle : Xamarin.Forms.TabbedPage
    {

        public Care_Circle()
        {
            InitializeComponent();

            // These settings only apply on Android; other platforms ignore them.
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom).SetBarItemColor(Color.WhiteSmoke).SetBarSelectedItemColor(Color.White);

            if (Device.RuntimePlatform == Device.iOS)
	    {
		try
		{
		    // This runs before the Home item is added below, so it only sees toolbar items
		    // declared in XAML.
		    if(this.ToolbarItems.Count > 0)
		    {
			DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this,
			this.ToolbarItems[1],
			LocalDB.Settings.badgeCount.ToString() ?? "",
			Color.Red, Color.White);
		    }
		}
		catch (System.Exception ex)
		{
		    // Any failure here is only logged, so the page still builds.
		    System.Console.WriteLine(ex);

		}
	    }

            Utils.Segment_Analytics.Segment_Screen("Care Circle");

            // Tabs appear in the order they are added.
            this.Children.Add(new CareCircle.Connections()
            {
                IconImageSource = "ic_connections.png",
                Padding = 10,
                Title = "Connections"
            });
            this.Children.Add(new CareCircle.Pending_Invites()
            {
                IconImageSource = "ic_sent_requests.png",
                Padding = 10,
                Title = "Sent"
            });
            this.Children.Add(new CareCircle.Recieved_Invites()
            {
                IconImageSource = "ic_received_requests.png",
                Padding = 10,
                Title = "Received"
            });

            ToolbarItem tm = new ToolbarItem
            {
                IconImageSource = "ic_home.png",
                Priority = 1,
                Order = ToolbarItemOrder.Primary,
                Text = "Home"
            };

            tm.Clicked += Tm_Clicked;

            this.ToolbarItems.Add(tm);
        }

        private void Tm_Clicked(object sender, System.EventArgs e)
        {
            // Setting MainPage discards the current navigation stack rather than pushing onto it.
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Home_Page())
            {
                BarBackgroundColor = Color.FromHex("#393f4d"),
                BarTextColor = Color.White
            };
        }
    }
}
