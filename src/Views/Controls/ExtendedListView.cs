// The chat list of the job messages page: a ListView the XAML names as its own control.
using Xamarin.Forms;

namespace Garsania.Views.Controls
{
    public class ExtendedListView : ListView
    {
    }
}
