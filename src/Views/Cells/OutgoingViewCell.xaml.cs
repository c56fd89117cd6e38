// The row of a message the user sent.
using Xamarin.Forms;

namespace Garsania.Views.Cells
{
    public partial class OutgoingViewCell : ViewCell
    {
        public OutgoingViewCell()
        {
            InitializeComponent();
        }
    }
}
