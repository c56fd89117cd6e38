/*
 * Code-behind for a XAML-defined frame, compiled at build time; the constructor only loads its
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppBackgroundView : CustomFrame
    {
        public AppBackgroundView()
        {
            InitializeComponent();
        }
    }
}
