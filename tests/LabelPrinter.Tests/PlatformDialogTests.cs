/*
 * Checks the three kinds of result from DisplayCustomAlert by finding its PromptDialog on the
 * Rg.Plugins.Popup stack and clicking one of its buttons. The primary button gives true, the
 * secondary gives false, and an extra button gives its own text. Each dialog gets its own title so
 * the helper can tell it apart from any other popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LabelPrinter.Host;
using PRILALIN.Mobile.Platform;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace LabelPrinter.Tests
{
    public class PlatformDialogTests
    {
        static PlatformDialogTests() => HostPlatform.Init();

        [Fact]
        public void DisplayCustomAlertReturnsAccept()
        {
            Task<bool> shown = new ContentPage().DisplayCustomAlert("accept test", "message", "Yes", "No");
            Assert.True(Answer(shown, "accept test", dialog => Buttons(dialog).OfType<DialogButtonPrimary>().Single()));
        }

        [Fact]
        public void DisplayCustomAlertReturnsCancel()
        {
            Task<bool> shown = new ContentPage().DisplayCustomAlert("cancel test", "message", "Yes", "No");
            Assert.False(Answer(shown, "cancel test", dialog => Buttons(dialog).OfType<DialogButtonSecondary>().Single()));
        }

        [Fact]
        public void DisplayCustomAlertReturnsTheExtraButtonPressed()
        {
            Task<string> shown = new ContentPage().DisplayCustomAlert("extra test", "message", "Retry", "Restart", "Close", "Help");
            Assert.Equal("Help", Answer(shown, "extra test", dialog => Buttons(dialog).OfType<ButtonSecondary>().Single(b => b.Text == "Help")));
        }

        private static T Answer<T>(Task<T> shown, string title, Func<PromptDialog, Button> pick)
        {
            PromptDialog dialog = null;
            // Polls for up to 5 seconds for the popup, then requires the task to be still pending,
            // so the result can only come from the click.
            Assert.True(SpinWait.SpinUntil(() => (dialog = PopupNavigation.Instance.PopupStack.OfType<PromptDialog>().SingleOrDefault(d => d.DialogTitle == title)) != null, 5000));
            Assert.False(shown.IsCompleted);
            HostPlatform.Run(() => pick(dialog).SendClicked());
            Assert.True(shown.Wait(5000));
            Assert.DoesNotContain(dialog, PopupNavigation.Instance.PopupStack);
            return shown.Result;
        }

        /// <summary>
        /// Walks LogicalChildren depth first and collects buttons, without descending into a
        /// button's own children.
        /// </summary>
        private static IEnumerable<Button> Buttons(Element element) =>
            element.LogicalChildren.SelectMany(child => child is Button button ? new[] { button } : Buttons(child));
    }
}
