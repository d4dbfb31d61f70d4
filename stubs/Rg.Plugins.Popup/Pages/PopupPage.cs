// Stand-in for Rg.Plugins.Popup's PopupPage (the package is not served here): a ContentPage shown
// on the popup stack of PopupNavigation, above the modal and navigation stacks.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>
        /// Whether a tap outside the popup's content closes it.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>
        /// A popup leaves back to the platform, which then closes it.
        /// </summary>
        protected override bool OnBackButtonPressed() => false;
    }
}
