/*
 * Drives a QR scanning screen that provisions this device from a scanned code. The scanner view is
 * created and inserted into the page when it appears, then started after a short delay. It is
 * paused on sleep, resumed on resume, and torn down and discarded when the page disappears, so the
 * next appearance builds a new one. A scan pauses the scanner, parses the code as JSON listing
 * candidate addresses and a system key, and tries each address in order until a request succeeds.
 * On success the workflow moves on; otherwise scanning resumes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.Mobile.Platform.Scanner.Common;
using PRILALIN.Mobile.Platform.Scanner.CortexDecoder;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.Provisioning
{
    public class QRProvisioningViewModel : BaseViewModel
    {
        private BaseScannerView _scannerView;

        public override async Task OnAppearing()
        {
            // IsBusy stays true until the scanner is in place and running; both the normal path
            // and the catch below reset it.
            IsBusy = true;
            try
            {
                if (Scanner == null)
                {
                    Scanner = InitScanner();
                }

                await this.BeginInvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        if (Page is Views.Provisioning.QRProvisioningPage scannerPage) scannerPage.InsertScanner(Scanner);
                        Scanner.Scanning = true;
                        // Scanning is switched on first and the scanner is unpaused one second
                        // later; exceptions inside this block are swallowed and only make the
                        // result false.
                        await Task.Delay(1000);
                        Scanner?.PauseScanner(false);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                });

                IsBusy = false;
            }
            catch (Exception ex)
            {
                await BeginInvokeOnMainThreadAsync(async () => { await DisplayCustomAlert(Localize("Common.Error"), ex.ToString(), Localize("Common.OK")); });
                IsBusy = false;
            }
        }

        public override async Task OnDisappearing()
        {
            try
            {
                await BeginInvokeOnMainThreadAsync(() =>
                {
                    if (Scanner != null)
                    {
                        try
                        {
                            Scanner.Scanning = false;
                            Scanner?.PauseScanner(true);

                            if (Page is Views.Provisioning.QRProvisioningPage scannerPage)
                                scannerPage.RemoveScanner();
                        }
                        catch
                        {
                            //ignored
                        }
                    }

                    // Dropping the reference makes the next OnAppearing create and insert a fresh
                    // scanner view.
                    Scanner = null;
                    IsBusy = false;
                });
                await Task.Delay(10); //Workaround: fix freezing issue -> give time to clean up before doing something new
            }
            catch (Exception ex)
            {
                await BeginInvokeOnMainThreadAsync(async () => { await DisplayCustomAlert(Localize("Common.Error"), ex.ToString(), Localize("Common.OK")); });
                IsBusy = false;
            }
        }

        public override async Task OnSleep()
        {
            await BeginInvokeOnMainThreadAsync(() =>
            {
                // Sleep and resume only pause and restart an existing scanner; they neither create
                // nor remove it.
                if (Scanner != null)
                {
                    Scanner.PauseScanner();
                    Scanner.Scanning = false;
                }
            });
        }

        public override async Task OnResume()
        {
            await BeginInvokeOnMainThreadAsync(() =>
            {
                if (Scanner != null)
                {
                    Scanner.Scanning = true;
                    Scanner.PauseScanner(false);
                }
            });
        }

        #region Properties

        public BaseScannerView Scanner
        {
            get => _scannerView;
            set
            {
                if (Equals(_scannerView, value))
                    return;
                _scannerView = value;
                // Both illumination properties derive from the scanner, so they are raised
                // whenever it is replaced; with no scanner the light counts as available but off.
                OnPropertyChanged(nameof(IsIlluminationAvailable));
                OnPropertyChanged(nameof(IsIlluminationActive));
                OnPropertyChanged();
            }
        }

        public bool IsIlluminationAvailable => Scanner?.IsIlluminationAvailable ?? true;
        public bool IsIlluminationActive => Scanner?.Light ?? false;

        #endregion

        #region Commands

        public Command<BarcodeScanResult> ScannedCommand
        {
            get
            {
                return new Command<BarcodeScanResult>(async r =>
                {
                    await OnScan(r);
                });
            }
        }

        public ICommand ToggleIlluminationCommand
        {
            get
            {
                return new BlockingCommand(async result =>
                {
                    if (Scanner != null)
                    {
                        Scanner.Light = !Scanner.Light;
                    }

                    // Raised here as well as from the OnLightSwitch handler, so the toggle state
                    // updates right after the flip.
                    OnPropertyChanged(nameof(IsIlluminationActive));
                });
            }
        }

        public ICommand EnterManualCommand
        {
            get
            {
                return new BlockingCommand(async result =>
                {
                    await NavigateNext(new Views.Provisioning.ManualProvisioningPage());
                });
            }
        }

        #endregion
        
        internal class ProvisioningQrCode
        {
            /// <summary>
            /// Shape of the JSON carried in the provisioning QR code. HsmIp holds candidate hosts,
            /// tried in array order, and System is the key of the system to provision against.
            /// </summary>
            public Guid HsmId { get; set; }
            public string[] HsmIp { get; set; }
            public string System { get; set; }
        }
        
        private async Task OnScan(BarcodeScanResult scanResult)
        {
            // Pausing stops further scans from re-entering while provisioning runs; on success the
            // scanner stays paused and busy while the workflow navigates on.
            Scanner.PauseScanner();
            OnPropertyChanged(nameof(IsIlluminationActive));
            IsBusy = true;
            if (await RunProvisioning(scanResult.BarcodeData))
            {
                await WorkflowNavigateNext();
            }
            else
            {
                Scanner.PauseScanner(false);
                IsBusy = false;
            }
        }
        

        private async Task<bool> RunProvisioning(string barcodeData)
        {
            ProvisioningQrCode provQrCode = null;

            try {
                provQrCode = Newtonsoft.Json.JsonConvert.DeserializeObject<ProvisioningQrCode>(barcodeData);
                // Valid JSON without any address ends the attempt silently, whereas unparsable
                // data shows an alert; either way OnScan resumes the scanner.
                if (provQrCode?.HsmIp == null || provQrCode.HsmIp.Length == 0)
                {
                    return false;
                }
            } catch(Exception ex) {
                await DisplayCustomAlert(Localize("Common.Error"), Localize("Common.InvalidQRData"), Localize("Common.OK"));
                return false;
            }

            ProvisioningResult result = null;
            foreach (var ip in provQrCode.HsmIp)
            {
                var repo = new ProvisioningRepository("http://" + ip + ":53150/");
                if (await repo.CanConnectToDeviceManagement())
                {
                    try
                    {
                        // When no system matches the key, FirstOrDefault yields a default pair
                        // whose Value is null, so the key from the code is sent as the name
                        // instead.
                        var system = (await repo.QuerySystems()).FirstOrDefault(s => s.Key.Equals(provQrCode.System));
                        if(Application.Current is ApplicationBase appBase){
                            // The stored hashed password is cleared before each provisioning
                            // request.
                            appBase.AppSettings.VolatileSettings.PasswordHashed = null;
                        }
                        
                        result =
                            await repo.RequestDeviceProvisioning(provQrCode.System, system.Value ?? provQrCode.System);
                        // A failed result does not return; the loop moves on to the next address
                        // and keeps this result for the message after the loop.
                        if(result.Success){
                            return true;
                        }
                    }
                    catch (MobileAppsException mobileProvEx)
                    {
                        // Errors on earlier addresses fall through to the next one; only on the
                        // last address do connection and server errors open the Retry dialog. The
                        // check compares by value, so an address that also appears last in the
                        // array counts as last wherever it occurs.
                        if (provQrCode.HsmIp.Last().Equals(ip))
                        {
                            if (mobileProvEx is NoConnectionException)
                            {
                                return await HandleProvisioningError(barcodeData, Localize("ProvisioningServiceNoConnection"));
                            }

                            if (mobileProvEx is ServerErrorException)
                            {
                                return await HandleProvisioningError(barcodeData,
                                    Localize("ProvisioningServiceInternalError"));
                            }
                        }
                    }
                }

                else
                {
                    // An unreachable address is skipped unless it is the last one, which opens the
                    // Retry dialog.
                    if (provQrCode.HsmIp.Last().Equals(ip))
                    {
                        return await HandleProvisioningError(barcodeData, Localize("ProvisioningServiceNoConnection"));
                    }
                }
            }

            // A null result means no address produced a provisioning result. For example, the last
            // address threw a MobileAppsException of another type and no earlier address returned
            // a result. This case is reported as invalid QR data.
            if (result == null)
            {
                await DisplayCustomAlert(Localize("Common.Error"), Localize("Common.InvalidQRData"), Localize("Common.OK"));
                return false;
            }
            // Reached only when at least one request returned an unsuccessful result and the loop
            // ended without returning; the last such result's code and message fill the template.
            return await HandleProvisioningError(barcodeData, string.Format(Localize("ProvisioningFailed"),result?.ErrorCode,result?.ErrorMessage));
        }

        private async Task<bool> HandleProvisioningError(string data, string message)
        {
            // Retry re-parses the barcode and tries every address again, returning that outcome;
            // Cancel returns false, so OnScan resumes scanning.
            if (await Page.DisplayCustomAlert(Localize("Common.Error"), message, Localize("Common.Retry"),Localize("Common.Cancel")))
            {
                return await RunProvisioning(data);
            }
            return false;
        }

        private BaseScannerView InitScanner()
        {
            // Configured for QR codes only and bound to ScannedCommand; scanning starts off until
            // OnAppearing turns it on.
            var scanner = new CortexScannerView
            {
                BarcodeTypes = BarcodeType.QR_CODE,
                BackgroundColor = Color.Black,
                BarcodeScannedCommand = ScannedCommand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VibrateOnScan = true,
                BeepOnScan = true,
                Scanning = false,
                OverlayColor = (Color)Application.Current.Resources["Accent"]
            };

            scanner.OnLightSwitch += (sender, on) =>
            {
                OnPropertyChanged(nameof(IsIlluminationActive));
            };
            OnPropertyChanged(nameof(IsIlluminationAvailable));
            // A scanner error is shown, and then the app is closed through the registered close
            // service, if there is one.
            scanner.ScannerError += async (sender, exception) =>
            {
                await DisplayCustomAlert(Localize("Common.Error"), exception.Message, Localize("Common.OK"));
                DependencyService.Get<PRILALIN.Mobile.Platform.Contracts.ICloseApplication>()?.CloseApp();
            };

            return scanner;
        }
    }
}
