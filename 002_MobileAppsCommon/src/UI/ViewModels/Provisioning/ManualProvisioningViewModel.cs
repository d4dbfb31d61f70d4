/*
 * Lets the user enter a device management host by address or name, checks it, and provisions this
 * device against a system offered by that host. The first Next tap connects and loads the
 * available systems. With exactly one system it selects it and provisions at once; with several,
 * the list is shown and a second tap with a selection provisions. Provisioning failures and
 * connection errors offer a Retry dialog that repeats the request on the same repository until it
 * succeeds or the user cancels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Controls;
using PRILALIN.Mobile.Platform.Extensions;

namespace MobileApps.Common.UI.ViewModels.Provisioning
{
    public class ManualProvisioningViewModel : BaseViewModel
    {
        private string _iPAddress;
        private List<KeyValuePair<string, string>> _systems;
        private KeyValuePair<string, string> _selectedSystem;

        public ManualProvisioningViewModel()
        {

        }

        public TextValidation IPAddressValidation => new TextValidation(IPAddressValidationVerify);

        private bool IPAddressValidationVerify(string text, ref string errorText)
        {
            errorText = Localize("ManualProvisioning.EnterIPorHost");
            if (string.IsNullOrWhiteSpace(text))
                return false;
            const string ipv4 = @"\b(?:\d{1,3}\.){3}\d{1,3}\b";
            if (new Regex(ipv4).Match(text).Success)
                return true;
            try
            {
                if (Dns.GetHostAddresses(text).Any())
                    return true;
            }
            catch (Exception)
            {
                errorText = Localize("ManualProvisioning.HostNoDns");
                return false;
            }

            return false;
        }

        public string IPAddress
        {
            get => _iPAddress;
            set
            {
                if (string.Equals(_iPAddress, value, StringComparison.Ordinal))
                    return;
                _iPAddress = value;
                OnPropertyChanged();
            }
        }

        public List<KeyValuePair<string, string>> Systems
        {
            get => _systems;
            set
            {
                // Raising HasSystems as well keeps anything bound to it in step with whether a
                // list is loaded.
                if (Equals(_systems, value))
                    return;
                _systems = value;
                OnPropertyChanged(nameof(HasSystems));
                OnPropertyChanged();
            }
        }
        public KeyValuePair<string, string> SelectedSystem
        {   
            get => _selectedSystem;
            set
            {
                if (EqualityComparer<KeyValuePair<string, string>>.Default.Equals(_selectedSystem, value))
                    return;
                _selectedSystem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null and empty lists both count as no systems, and that is what makes Next query the
        /// host.
        /// </summary>
        public bool HasSystems => Systems?.Any() == true;

        public ICommand NextCommand
        {
            get
            {
                return new BlockingCommand(async () =>
                {
                    if (ValidateForms("formModel"))
                    {
                        // Go on when no list is loaded yet, or when a list is loaded and a system
                        // is chosen. An unset SelectedSystem is the default pair with a null key,
                        // so with a list shown and nothing chosen the tap does nothing.
                        if (!HasSystems || !string.IsNullOrWhiteSpace(SelectedSystem.Key))
                        {
                            try
                            {
                                await BlockLongRunningProcess( async () =>
                                {
                                    // The host from the field is combined with a fixed scheme and
                                    // port to form the repository base address.
                                    var repo = new ProvisioningRepository("http://" + IPAddress + ":53150/");
                                    if (await repo.CanConnectToDeviceManagement())
                                    {
                                        if (!HasSystems)
                                        {
                                            Systems = await repo.QuerySystems();
                                            // With exactly one system it is chosen automatically
                                            // so the same tap can provision; with several the user
                                            // must choose and tap again.
                                            if (Systems.Count == 1)
                                            {
                                                SelectedSystem = Systems.FirstOrDefault();
                                            }
                                        }
                                        if (!string.IsNullOrWhiteSpace(SelectedSystem.Key))
                                        {
                                            await RunProvisioning(repo);
                                        }
                                    }
                                    else
                                    {
                                        await DisplayCustomAlert(Localize("Common.Error"),Localize("ProvisioningServiceNoConnection"), Localize("Common.OK"));
                                    }
                                }, Localize("Connecting"), 1, true);
                            }
                            catch (MobileAppsException mobileProvEx)
                            {
                                await DisplayCustomAlert(Localize("Common.Error"),Localize(mobileProvEx.TranslationKey), Localize("Common.OK"));
                            }
                        }
                    }
                });
            }
        }
        private async Task RunProvisioning(ProvisioningRepository repo)
        {
            try
            {
                ProvisioningResult result =
                    await repo.RequestDeviceProvisioning(SelectedSystem.Key, SelectedSystem.Value);
                
                if(result.Success){
                    await WorkflowNavigateNext();
                } else {
                    // The localized template receives the error code and the error message as its
                    // first two format arguments.
                    await HandleProvisioningError(repo, string.Format(Localize("ProvisioningFailed"),result.ErrorCode,result.ErrorMessage));
                }
            }
            catch (MobileAppsException mobileProvEx)
            {
                // Only these two exception types lead to the Retry dialog.
                if (mobileProvEx is NoConnectionException)
                {
                    await HandleProvisioningError(repo, Localize("ProvisioningServiceNoConnection"));
                }

                if (mobileProvEx is ServerErrorException)
                {
                    await HandleProvisioningError(repo, Localize("ProvisioningServiceInternalError"));
                }
            }
        }
        private async Task HandleProvisioningError(ProvisioningRepository repo, string message)
        {
            // A true answer re-runs RunProvisioning with the same repository, so each Retry is
            // another full request and the cycle repeats until success or cancel.
            if (await Page.DisplayCustomAlert(Localize("Common.Error"), message, Localize("Common.Retry"),Localize("Common.Cancel")))
            {
                await RunProvisioning(repo);
            }
        }
    }
}
