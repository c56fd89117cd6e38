// Device service that draws a count badge on a page's toolbar item (the notification bell).
using Xamarin.Forms;

namespace Garsania.Interfaces
{
    public interface IToolbarItemBadgeService
    {
        void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor);
    }
}
