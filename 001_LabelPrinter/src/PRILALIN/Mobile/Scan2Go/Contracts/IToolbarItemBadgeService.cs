/*
 * Declares a service that shows a badge, with given text and colors, on a page's toolbar item.
 */
using Xamarin.Forms;

namespace PRILALIN.Mobile.Scan2Go.Contracts
{
    public interface IToolbarItemBadgeService
    {
        void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor);
    }
}
