using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Generic
{
    /// <summary>
    /// Popup with a running spinner and a message, shown while the UI is blocked. Only code
    /// removes it: neither back nor a tap outside closes it.
    /// </summary>
    public class WaitSpinnerPopup : PopupPage
    {
        public WaitSpinnerPopup(string message)
        {
            CloseWhenBackgroundIsClicked = false;
            Content = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Content = new StackLayout
                {
                    Children =
                    {
                        new ActivityIndicator { IsRunning = true },
                        new Label { Text = message, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center }
                    }
                }
            };
        }

        protected override bool OnBackButtonPressed() => true;
    }
}
