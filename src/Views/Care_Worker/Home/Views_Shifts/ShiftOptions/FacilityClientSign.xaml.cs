/*
 * Code-behind for a page whose constructor only loads its XAML layout, with no other logic.
 */
using Garsania.Data;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home.Views_Shifts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Garsania.Views.Care_Worker.Home.Views_Shifts.ShiftOptions
{
    public partial class FacilityClientSign : ContentPage
    {
        public FacilityClientSign()
        {
            InitializeComponent();
        }
    }
}
