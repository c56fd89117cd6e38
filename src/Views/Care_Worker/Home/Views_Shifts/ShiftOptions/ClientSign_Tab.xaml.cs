/*
 * Builds a two-tab page where a client signs off either by drawing a signature or by recording
 * their voice; both tabs receive the same shift index, and the second constructor also passes them
 * a shift id.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientSign_Tab : TabbedPage
    {
        int indexValue;
        /// <summary>
        /// Stays an empty string when the index-only constructor is used.
        /// </summary>
        string facShiftId="";
        public ClientSign_Tab(int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
           
            // Tabs are added after InitializeComponent, so they come after any children the XAML
            // declares.
            Children.Add(new Client_Signature(indexValue) { Title = Garsania.Resources.AppResources.title_Signature, IconImageSource = "client_sign.png" });
            Children.Add(new Client_VoiceRecord(indexValue) { Title = Garsania.Resources.AppResources.tab_voicesign, IconImageSource = "voice_mic.png" });
        }
        /// <summary>
        /// Builds the same two tabs but calls their constructors that also take the shift id.
        /// </summary>
        public ClientSign_Tab(string facShiftId,int indexValue)
        {
            InitializeComponent();
            this.indexValue = indexValue;
            this.facShiftId = facShiftId;
            Children.Add(new Client_Signature(facShiftId, indexValue) { Title = Garsania.Resources.AppResources.title_Signature, IconImageSource = "client_sign.png" });
            Children.Add(new Client_VoiceRecord(facShiftId, indexValue) { Title = Garsania.Resources.AppResources.tab_voicesign, IconImageSource = "voice_mic.png" });
        }
    }
}
