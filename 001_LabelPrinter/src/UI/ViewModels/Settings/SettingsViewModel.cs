/*
 * Settings screen actions: opening sub-pages by type name, resetting the app after confirmation,
 * and switching to operator sign-in.
 */
using System;
using System.Windows.Input;
using MobileApps.Common.UI.Views.Authentication;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Command;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.Settings
{
    public class SettingsViewModel : BaseViewModel
    {
        public Command<string> ButtonTappedCommand => new Command<string>(OnButtonTapped);

        private async void OnButtonTapped(string viewPage)
        {
            // Buttons without a page type name do nothing.
            if (string.IsNullOrEmpty(viewPage)) return;

            // The parameter is a type name resolved by Type.GetType; a name that does not resolve
            // gives null and CreateInstance then throws. The type needs a parameterless
            // constructor and must derive from BaseContentPage.
            var viewPageType = Type.GetType(viewPage);
            var page = (BaseContentPage)Activator.CreateInstance(viewPageType);

            await NavigateNext(page);
        }

        public ICommand ResetCommand => new BlockingCommand(async () =>
        {
            if (!await DisplayCustomAlert(Localize("Settings.Confirmation.Title"), Localize("Settings.Confirmation.ResetApp.Message"), Localize("Common.Yes"), Localize("Common.Cancel")))
                return;

            // Reset order: provisioning first, then shared and app settings, then the in-memory
            // label stack.
            MobileApps.Common.Settings.ConnectivitySettings.ResetProvisioning();

            if (Application.Current is ApplicationBase app)
            {
                app.ResetSettings();
                ((App)app).Reset();
            }

            App.LabelPrintingModel.Clear();
        });

        /// <summary>
        /// Pushes the operator authentication page onto the current navigation stack.
        /// </summary>
        public ICommand Logout => new BlockingCommand(async () =>
         {
             await Navigation.PushAsync(new OperatorAuthenticationPage());
         });
    }
}
