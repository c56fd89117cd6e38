// The label that shows a message body whose links the reader can tap (Inbox_Details).
using Xamarin.Forms;

namespace Garsania.Utils
{
    public class AwesomeHyperLinkLabel : Label
    {
    }
}
