/*
 * Empty page code-behind whose only step is loading its XAML layout; the imported namespaces are
 * not used here.
 */
using Garsania.LocalDB;
using Garsania.Resources;
using Garsania.Views.Care_Worker.Home;
using Garsania.Views.Login;
using Garsania.Views.OnBoarding;
using Segment;
using Segment.Model;
using Xamarin.Forms;

namespace Garsania.Views.Login
{
    public partial class Confirm_OTP : ContentPage
    {
        public Confirm_OTP()
        {
            InitializeComponent();
        }
    }
}
