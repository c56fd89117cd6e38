/*
 * Builds a bottom-tabbed page for one client, with a Scheduling tab and a Tasks tab that each get
 * the same connection id, and a page title taken from the client name.
 */
using Garsania.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;


namespace Garsania.Views.Care_Worker.Home.Views_Home.CareCircle.Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Connection_Home : Xamarin.Forms.TabbedPage
    {
        string strCOnnectionId = "";
        public Connection_Home(string strCOnnectionId,string clientName)
        {
            this.strCOnnectionId = strCOnnectionId;
            InitializeComponent();

            // These Android-specific settings move the tab bar to the bottom and set its colours;
            // other platforms ignore them.
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetBarItemColor(Color.WhiteSmoke);
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetBarSelectedItemColor(Color.White);

            Segment_Analytics.Segment_Screen("Individual Client Screen"); 
            // Tabs appear in the order they are added, so Scheduling is first and shown initially.
            Children.Add(new Client_Scheduling( strCOnnectionId) { Title = "Scheduling", IconImageSource = "ic_schedule.png" });
            Children.Add(new View_Tasks( strCOnnectionId) { Title = "Tasks", IconImageSource = "ic_tasks.png" });
            // A whitespace-only name such as "  " also falls back to "Details".
            if (!string.IsNullOrWhiteSpace(clientName))
            {
                this.Title = clientName;
            }
            else
            {
                this.Title = "Details";
            }
        }
    }
}
