/*
 * Base class for the app's Xamarin.Forms application. It shows a loading page until a subclass
 * sets its own. It passes each start, sleep and resume both to the view model of the current page
 * and to abstract async hooks that subclasses implement. At start it asks for camera and storage
 * permissions before running OnStartAsync. It also checks device provisioning through a
 * repository, with a retry dialog when that fails, and offers a wait spinner (popup or modal page)
 * that BlockLongRunningProcess shows only when an action outlasts a delay. Error dialogs for
 * MobileAppsException and a reset of both settings objects complete it.
 */
using System;
using System.Threading.Tasks;
using MobileApps.Common.Settings;
using MobileApps.Common.UI.Views.Generic;
using MobileApps.Localization;
using PRILALIN.Mobile.Platform;
using PRILALIN.Mobile.Platform.Contracts;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.Mobile.Platform.Generic;
using Xamarin.Forms;
using System.Linq;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace MobileApps.Common.UIBase
{
    /// <summary>
    /// Subclasses supply OnStartAsync, OnSleepAsync and OnResumeAsync, and each is invoked on the
    /// main thread by the matching life cycle override below.
    /// </summary>
    public abstract class ApplicationBase : LocalizedApplication
    {
        /// <summary>
        /// The authenticated user name to be shared throughout the lifetime of the app after login
        /// </summary>
        private string authenticatedUserName;

        public string AuthenticatedUserName
        {
            get
            {
                return this.authenticatedUserName;
            }
            internal set
            {
                // Ordinal comparison means setting the same value again, including null over null,
                // raises no PropertyChanged event.
                if (string.Equals(this.authenticatedUserName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.authenticatedUserName = value;
                this.OnPropertyChanged(nameof(this.AuthenticatedUserName));
            }
        }

        /// <summary>
        /// Virtual, so a subclass can return a derived settings object; by default each instance
        /// gets a fresh ApplicationSettings.
        /// </summary>
        public virtual ApplicationSettings AppSettings { get; } = new ApplicationSettings();

        public SharedApplicationSettings SharedAppSettings { get; } = new SharedApplicationSettings();
        


        protected ApplicationBase()
        {
            // Placeholder page shown until the subclass replaces MainPage, typically from
            // OnStartAsync.
            MainPage = new LoadingPage();
        }

        protected abstract Task OnStartAsync();

        protected abstract Task OnSleepAsync();

        protected abstract Task OnResumeAsync();


        #region Base Life Cycle Methods

        protected override void OnStart()
        {
            base.OnStart();

            // The current page is found in three shapes: MainPage itself, the top page of a
            // NavigationPage, or the Detail of a MasterDetailPage; any other layout yields null
            // and the view model is skipped.
            BaseContentPage page = (Application.Current.MainPage as BaseContentPage) ?? ((Application.Current.MainPage as NavigationPage)?.CurrentPage as BaseContentPage) ?? ((Application.Current.MainPage as MasterDetailPage)?.Detail as BaseContentPage);
            if(page != null)
            {
                BaseViewModel vm = page.BindingContext as BaseViewModel;
                if(vm != null)
                {
                    // Started on the thread pool and not awaited, so the view model's OnStart runs
                    // alongside the permission flow below.
                    Task.Run(async () => await vm.OnStart().ConfigureAwait(false));
                }
            }

            Task.Run(async () => {
                // Arguments 3 and false mean the wait spinner appears only if the permission
                // dialogs take longer than 3 seconds, and then as a modal page rather than a
                // popup.
                await BlockLongRunningProcess(async () 
                    =>
                {
                    // Camera is requested only when the check fails, while storage is requested on
                    // every start without a prior check.
                    if (!await CheckCameraPermissionAsync())
                    {
                        await RequestCameraPermissionAsync();
                    }
                      
                    await RequestStoragePermissionAsync();
                }, Localize("WaitForPermissions"), 3, false);
                
                // Runs only after the whole permission flow has finished, so subclass start logic
                // sees the permission state the user chose.
                await this.BeginInvokeOnMainThreadAsync(async () => await OnStartAsync());


            });
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            BaseContentPage page = (Application.Current.MainPage as BaseContentPage) ?? ((Application.Current.MainPage as NavigationPage)?.CurrentPage as BaseContentPage) ?? ((Application.Current.MainPage as MasterDetailPage)?.Detail as BaseContentPage);
            if (page != null)
            {
                BaseViewModel vm = page.BindingContext as BaseViewModel;
                if (vm != null)
                {
                    // Fired on the thread pool and not awaited; OnSleep returns before the view
                    // model finishes.
                    Task.Run(async () => await vm.OnSleep().ConfigureAwait(false));
                }
            }
            // The returned task is not awaited, so the subclass hook may still be running after
            // OnSleep returns.
            this.BeginInvokeOnMainThreadAsync(async () => await OnSleepAsync());
        }

        protected override void OnResume()
        {
            base.OnResume();

            BaseContentPage page = (Application.Current.MainPage as BaseContentPage) ?? ((Application.Current.MainPage as NavigationPage)?.CurrentPage as BaseContentPage) ?? ((Application.Current.MainPage as MasterDetailPage)?.Detail as BaseContentPage);
            if (page != null)
            {
                BaseViewModel vm = page.BindingContext as BaseViewModel;
                if (vm != null)
                {
                    // Same pattern as OnStart and OnSleep: the view model's OnResume is started
                    // without waiting.
                    Task.Run(async () => await vm.OnResume().ConfigureAwait(false));
                }
            }
            this.BeginInvokeOnMainThreadAsync(async () => await OnResumeAsync());
        }
        #endregion



        /// <summary>
        /// Handles the logic behind provisioning the device
        /// </summary>
        /// <returns>True if device is provisioned otherwise false</returns>
        protected async Task<bool> CheckDeviceProvisioning()
        {
            //Check if any provisioning data is set 
            if (!ConnectivitySettings.IsProvisioned())
            {
                return false;
            }

            try
            {
                // Provisioning is requested with the SystemTID and SystemName stored in
                // ConnectivitySettings.
                ProvisioningResult result = await new ProvisioningRepository().RequestDeviceProvisioning(ConnectivitySettings.SystemTID, ConnectivitySettings.SystemName);

                if (result.Success)
                {
                    //Device successfully provisioned
                    return true;
                }

                // The localized text gets ErrorCode and ErrorMessage as format arguments 0 and 1.
                string resultString = Localize("ProvisioningFailed");

                return await HandleProvisioningError(string.Format(resultString, result.ErrorCode, result.ErrorMessage));
            }
            catch (MobileAppsException ex)
            {
                // Other MobileAppsException subtypes fall through to return false without a
                // dialog; exceptions of other types propagate to the caller.
                if (ex is NoConnectionException)
                {
                    return await HandleProvisioningError(Localize("ProvisioningServiceNoConnection"));
                }
                else if (ex is ServerErrorException)
                {
                    return await HandleProvisioningError(Localize("ProvisioningServiceInternalError"));
                }
            }

            return false;
        }

       

        /// <summary>
        /// Show UI-Messagebox with options to retry, restart provisioning or close the application.
        /// </summary>
        /// <returns>Task with result</returns> 
        private async Task<bool> HandleProvisioningError(string message)
        {
            // Three-button dialog; the returned string is compared below against the PromptDialog
            // result constants.
            string result = await Application.Current.MainPage.DisplayCustomAlert(Localize("Common.Error"), message, Localize("Common.Retry"), Localize("RestartProvisioning"), Localize("Common.CloseApplication"));
            if (PromptDialog.AcceptResult.Equals(result))
            {
                // Retry calls back into CheckDeviceProvisioning, so a failing device can loop
                // through this dialog until provisioning succeeds or another option is chosen.
                return await CheckDeviceProvisioning();
            }

            if (PromptDialog.CancelResult.Equals(result))
            {
                return false;
            }
            else
            {
                // If no ICloseApplication is registered, nothing closes and the method still
                // returns false.
                DependencyService.Get<ICloseApplication>()?.CloseApp();
                return false;
            }
        }

      


        private static async Task<bool> CheckCameraPermissionAsync()
        {
            // A status other than Granted returns false at once, without the Android test.
            bool hasPermission = (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera).ConfigureAwait(false)) == PermissionStatus.Granted;
            if (!hasPermission)
            {
                return hasPermission;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the reported Granted status is confirmed with a real camera test; a
                // failed test returns false, so OnStart will request the permission.
                var cameraPermissionsTester = DependencyService.Get<ICameraPermissionsTester>();
                if (!await cameraPermissionsTester.TestCameraPermissionsAsync().ConfigureAwait(false))
                {
                    return false;
                }
                //Give the OS time to update the permission status
                await Task.Delay(1000);
            }
            return true;
        }

        private async Task RequestCameraPermissionAsync()
        {
            var status = PermissionStatus.Unknown;
            // The rationale alert is awaited on the main thread before the system request, so the
            // two dialogs do not overlap.
            if(await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera).ConfigureAwait(false))
            {
              await this.BeginInvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Localize("GrantPermissions"), Localize("AppNeedsCameraPermission"), Localize("Common.OK")));
            }

            var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera }).ConfigureAwait(false);

            // If the result lacks a Camera entry, status stays Unknown and is handled like a
            // denial.
            if (results.ContainsKey(Permission.Camera))
            {
                status = results[Permission.Camera];
            }

            if (status != PermissionStatus.Granted)
            {
                await this.BeginInvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(Localize("GrantPermissions"),Localize("AppNeedsCameraPermission") + " \n\n" + string.Format( Localize("AndroidManuallyGrantPermission"), Localize("Permission.Droid.Camera")), Localize("Common.OK"));
                    // Opens the app's system settings after the user dismisses the alert, so the
                    // permission can be granted by hand.
                    CrossPermissions.Current.OpenAppSettings();
                    return true;
                });
            }
        }
        /// <summary>
        /// Same flow as RequestCameraPermissionAsync, applied to Permission.Storage.
        /// </summary>
        public async Task RequestStoragePermissionAsync()
        {
            var status = PermissionStatus.Unknown;
            if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage).ConfigureAwait(false))
            {
                await this.BeginInvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(Localize("GrantPermissions"), Localize("AppNeedsStoragePermission"), Localize("Common.OK")));
            }

            var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage }).ConfigureAwait(false);

            if (results.ContainsKey(Permission.Storage))
            {
                status = results[Permission.Storage];
            }

            if (status != PermissionStatus.Granted)
            {
                await this.BeginInvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert(Localize("GrantPermissions"), Localize("AppNeedsStoragePermission") + " \n\n" + string.Format(Localize("AndroidManuallyGrantPermission"), Localize("Permission.Droid.Storage")), Localize("Common.OK"));
                    CrossPermissions.Current.OpenAppSettings();
                    return true;
                });
            }
        }

        public async Task BlockLongRunningProcess(Func<Task> action, string blockMessage = null, int blockAfterSeconds = 1, bool asPopup = true)
        {
            Task process = action.Invoke();
            // WaitAny blocks the calling thread until the action ends or the delay expires; with
            // blockAfterSeconds 3 that is at most 3000 ms. An action that finishes in time shows
            // no spinner and is not awaited.
            Task.WaitAny(process, Task.Delay(1000 * blockAfterSeconds));
            if (!process.IsCompleted)
            {
                // Unblock posts its work to the main thread. It runs in the
                // finally block, so the overlay is removed even when the action throws. After that
                // the exception is passed on to the caller.
                BlockUI(blockMessage, asPopup);
                try
                {
                    await process;
                }
                finally
                {
                    UnBlockUI();
                }
            }
        }

        public void BlockUI(string message = null, bool asPopup = true)
        {
            // An empty or whitespace message is replaced by the localized default text.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = Localize("DefaultBlockerMessage");
            }
            // asPopup chooses between a WaitSpinnerPopup on the Rg popup stack and a
            // WaitSpinnerPage pushed modally on MainPage.
            Func<Task> block = async () =>
            {
                if (asPopup)
                {

                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new WaitSpinnerPopup(message));
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PushModalAsync(new WaitSpinnerPage(message));
                }
            };
            // On the main thread the spinner is shown at once, ahead of the blocked action's continuations that are
            // already queued there, so that a popup the action opens lies above it.
            if (Device.IsInvokeRequired) { this.BeginInvokeOnMainThreadAsync(block); } else { block(); }
        }

        public  void UnBlockUI()
        {
            this.BeginInvokeOnMainThreadAsync(async () =>
            {
                // Both the popup stack and the modal stack are checked, so UnBlockUI removes a
                // spinner shown in either mode.
                if(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack?.LastOrDefault()?.GetType() == typeof(WaitSpinnerPopup))
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                }
                else
                {
                    // When another popup lies above the spinner, the topmost spinner is removed
                    // from inside the stack without animation, leaving the upper popup in place.
                    var page = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack?.LastOrDefault(x => x.GetType() == typeof(WaitSpinnerPopup));
                    if(page != null)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(page, false);
                    }
                }

                // The same rule applies to modal pages: pop when the spinner is on top, otherwise
                // remove it from below the other pages.
                if (Application.Current.MainPage.Navigation.ModalStack?.LastOrDefault()?.GetType() == typeof(WaitSpinnerPage))
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }
                else
                {
                    var page = Application.Current.MainPage.Navigation.ModalStack?.LastOrDefault(x => x.GetType() == typeof(WaitSpinnerPage));
                    if(page != null)
                    {
                        Application.Current.MainPage.Navigation.RemovePage(page);
                    }
                }
            });
        }

        public async Task HandleException(MobileAppsException ex, Func<Task> retryCallback = null)
        {
            // The dialog text comes from the exception's TranslationKey, looked up in the
            // localization resources.
            string message = Localize(ex.TranslationKey);

            if (retryCallback != null)
            {
                // The alert runs on the main thread and its bool result is passed back; true
                // triggers the retry callback once the dialog has closed.
                if(await this.BeginInvokeOnMainThreadAsync<bool>(async () => 
                {
                    return await Application.Current.MainPage.DisplayCustomAlert(Localize("Common.Error"), message, Localize("Common.Retry"), Localize("Common.OK"));
                }))
                {
                    await retryCallback.Invoke();
                }
            }
            else
            {
                await this.BeginInvokeOnMainThreadAsync(async () =>
                {
                    // Without a retry callback, only an OK button is offered.
                    await Application.Current.MainPage.DisplayCustomAlert(Localize("Common.Error"), message, Localize("Common.OK"));
                });
            }
        }

        public void ResetSettings()
        {
            // Only the shared settings and the volatile part of AppSettings are cleared; the rest
            // of AppSettings is kept.
            this.SharedAppSettings.Reset();
            this.AppSettings.VolatileSettings.ForgetSettings();
        }
    }
}
