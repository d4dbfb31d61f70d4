using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Generic
{
    /// <summary>
    /// Modal page with a running spinner and a message, shown while the UI is blocked. Only code
    /// removes it: back does not close it.
    /// </summary>
    public class WaitSpinnerPage : ContentPage
    {
        public WaitSpinnerPage(string message)
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new ActivityIndicator { IsRunning = true },
                    new Label { Text = message, HorizontalTextAlignment = TextAlignment.Center }
                }
            };
        }

        protected override bool OnBackButtonPressed() => true;
    }
}
