using System.Threading.Tasks;
using PRILALIN.Mobile.Platform.Controls;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Extensions
{
    /// <summary>
    /// Alerts shown as a PromptDialog popup on the main thread; each returns when a button is
    /// pressed.
    /// </summary>
    public static class PageExtensions
    {
        /// <summary>
        /// Gives PromptDialog.AcceptResult, PromptDialog.CancelResult or the text of the extra
        /// button pressed.
        /// </summary>
        public static Task<string> DisplayCustomAlert(this Page page, string title, string message, string accept, string cancel, params string[] additionalButtons)
        {
            return Device.InvokeOnMainThreadAsync(() => new PromptDialog(title, message, accept, cancel, additionalButtons).ShowDialog());
        }

        /// <summary>
        /// True when accept is pressed.
        /// </summary>
        public static async Task<bool> DisplayCustomAlert(this Page page, string title, string message, string accept, string cancel)
        {
            return PromptDialog.AcceptResult.Equals(await page.DisplayCustomAlert(title, message, accept, cancel, null));
        }

        /// <summary>
        /// One button, labelled cancel.
        /// </summary>
        public static Task DisplayCustomAlert(this Page page, string title, string message, string cancel)
        {
            return page.DisplayCustomAlert(title, message, cancel, null);
        }
    }
}
