/*
 * Shows a loading screen whose label steps through up to four localized messages, ten seconds
 * apart, on a background task. Each label change is sent back to the main thread. If the app does
 * not derive from ApplicationBase, a fixed error text is shown instead.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApps.Common.UIBase;

namespace MobileApps.Common.UI.Views.Generic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs without awaiting, so OnAppearing returns at once, and each appearance starts a
            // new message sequence.
            Task.Run(UpdateLoadingTextAsync);
        }

        private async Task UpdateLoadingTextAsync()
        {
            if (!(Application.Current is ApplicationBase application))
            {
                Device.BeginInvokeOnMainThread(() =>
                    LoadingInfo.Text = "FEHLER: Die Anwendung erbt nicht von ApplicationBase und wird nicht laden!!");
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
                LoadingInfo.Text = application.Localize("LoadingMessage1"));

            await Task.Delay(10000);
            // Once the page has no parent, later updates are skipped, but the remaining delays
            // still elapse.
            if (Parent != null)
                Device.BeginInvokeOnMainThread(() =>
                    LoadingInfo.Text = application.Localize("LoadingMessage2"));

            await Task.Delay(10000);
            if (Parent != null)
                Device.BeginInvokeOnMainThread(() =>
                    LoadingInfo.Text = application.Localize("LoadingMessage3"));

            await Task.Delay(10000);
            if (Parent != null)
                Device.BeginInvokeOnMainThread(() =>
                    LoadingInfo.Text = application.Localize("LoadingMessage4"));
        }
    }
}
