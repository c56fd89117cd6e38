/*
 * Holds a leaderboard reply shape and a tabbed page that shows agency information. The constructor
 * loads the XAML layout, puts the tab bar at the bottom on Android with white-toned item colours,
 * then adds a documents tab and a call-agency tab.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home
{
    /// <summary>
    /// Reply shape for leaderboard data, with a code, a message and a list of entries.
    /// </summary>
    public class JsonResponse_LeaderBoard
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public LeaderBoard[] dataList { get; set; }
    }

    public class LeaderBoard
    {
        /// <summary>
        /// Ranks and totals are held as strings, not numbers.
        /// </summary>
        public string lastMonthRank { get; set; }
        public string currentYearRank { get; set; }
        public string total { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home_AgencyDocs : Xamarin.Forms.TabbedPage
    {
        public Home_AgencyDocs()
        {
            InitializeComponent();

            // These settings apply only on Android, where tabs default to the top.
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetBarItemColor(Color.WhiteSmoke);
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetBarSelectedItemColor(Color.White);

            this.Title = Garsania.Resources.AppResources.title_agencyInfo;

            // Tabs appear in the order they are added, so documents come first.
            Children.Add(new Care_Worker.Home.Views_Home.Agency_Docs() { IconImageSource = "tab_doc.png", Title = Garsania.Resources.AppResources.title_agencydocs });
            Children.Add(new Care_Worker.Home.Views_Home.CallAgency() { IconImageSource = "tab_call.png", Title = Garsania.Resources.AppResources.home_tab_callagency });

        }

    }
}
