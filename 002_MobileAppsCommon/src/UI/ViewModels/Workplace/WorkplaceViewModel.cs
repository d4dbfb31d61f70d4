/*
 * Runs a QR scanning screen that sets the device's workplace from a scanned code. The scanner
 * lifecycle matches the provisioning scanner: built and started when the page appears, paused on
 * sleep, resumed on resume, and removed and discarded when the page disappears. A scan pauses the
 * scanner and decodes the code as percent-escaped JSON with a Workplace field. It then writes that
 * value into the shared app settings. Success continues the workflow or, outside one, opens the
 * result page; failure resumes scanning.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.Mobile.Platform.Scanner.Common;
using PRILALIN.Mobile.Platform.Scanner.CortexDecoder;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.Workplace
{
    public class WorkplaceViewModel : BaseViewModel
    {
        private BaseScannerView _scannerView;
        private string _oldWorkPlace;
        
        public WorkplaceViewModel() : base()
        {
	    if( Application.Current is ApplicationBase appBase){
		// Remembers the workplace that was set before this screen made any change.
		_oldWorkPlace = appBase.SharedAppSettings.Workplace;
	    }
        }

        public override async Task OnAppearing()
        {
            IsBusy = true;
	    // Outside a workflow, a Skip toolbar item is added. It is detected by its localized text,
	    // so repeated appearances do not add duplicates. Skip clears the stored workplace and
	    // returns to the root page.
	    if ( !IsInWorkflow && ((Page) Page).ToolbarItems.FirstOrDefault(t => t.Text.Equals(Localize("Common.Skip"))) == null ) {
		await BeginInvokeOnMainThreadAsync(async  () => {
		    ((Page) Page).ToolbarItems.Add(new ToolbarItem(Localize("Common.Skip"),null,async () =>
		    {
			(Application.Current as ApplicationBase).SharedAppSettings.Workplace = null;
			await Navigation.PopToRootAsync();
		    },ToolbarItemOrder.Default));
		});

	    }
            try
            {
                if (Scanner == null)
                {
                    Scanner = InitScanner();
                }
               
		await this.BeginInvokeOnMainThreadAsync(async () =>
                {
                    // Insertion only happens when Page is a WorkplacePage; scanning starts at once
                    // and the pause is lifted one second later.
                    if (Page is Views.Workplace.WorkplacePage scannerPage) scannerPage.InsertScanner(Scanner);
                    Scanner.Scanning = true;
                    await Task.Delay(1000);
                    Scanner?.PauseScanner(false);
                    return true;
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
                        Scanner.Scanning = false;
                        Scanner?.PauseScanner(true);

                        if (Page is Views.Workplace.WorkplacePage scannerPage) scannerPage.RemoveScanner();
                    }
                    // Setting Scanner to null makes the next OnAppearing build and insert a new
                    // view.
                    Scanner = null;
                });
                IsBusy = false;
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
                // The illumination properties derive from the scanner, so they are raised whenever
                // it changes; with no scanner the light counts as available but off.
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
                // Only flips the light; IsIlluminationActive is raised by the OnLightSwitch
                // handler wired in InitScanner.
                return new BlockingCommand(async result =>
                {
                    if (Scanner != null)
                    {
                        Scanner.Light = !Scanner.Light;
                    }
                });
            }
        }

        #endregion
        
        internal class WorkplaceQrCode
        {
            /// <summary>
            /// Shape of the JSON in the workplace QR code; only a non-empty Workplace is accepted.
            /// </summary>
            public string Workplace { get; set; }
        }

        private async Task OnScan(BarcodeScanResult scanResult)
        {
            // Pausing keeps further scans out while the code is processed; on success the scanner
            // stays paused as navigation leaves the page.
            Scanner.PauseScanner();
            IsBusy = true;
            if (await RunWorkplaceSelection(scanResult.BarcodeData))
            {
		if(IsInWorkflow){
		    await WorkflowNavigateNext();
		} else {
                    await NavigateNext(new Views.Workplace.WorkplaceResultPage());
		}
            }
            else
            {
                Scanner.PauseScanner(false);
                IsBusy = false;
            }
        }

        private async Task<bool> RunWorkplaceSelection(string barcodeData)
        {
            WorkplaceQrCode wpQrCode = null;
            // Percent escapes are undone before parsing, so a code in which %7B and %22 stand for
            // the brace and quote characters parses like the plain JSON text.
            string data = Uri.UnescapeDataString(barcodeData);

            try {

                wpQrCode = Newtonsoft.Json.JsonConvert.DeserializeObject<WorkplaceQrCode>(data);

                // A missing or empty Workplace is reported as invalid data, the same as unparsable
                // JSON in the catch below.
                if (wpQrCode?.Workplace == null || wpQrCode.Workplace.Length == 0)
                {
                    await DisplayCustomAlert(Localize("Common.Error"), Localize("Common.InvalidQRData"), Localize("Common.OK"));
                    return false;
                }
		
                if( Application.Current is ApplicationBase appBase){
                    // The current value is kept in _oldWorkPlace before the scanned one replaces
                    // it.
                    _oldWorkPlace = appBase.SharedAppSettings.Workplace;
		    appBase.SharedAppSettings.Workplace = wpQrCode?.Workplace;
		    return true;
		}
		
            } catch(Exception ex) {
		await DisplayCustomAlert(Localize("Common.Error"), Localize("Common.InvalidQRData"), Localize("Common.OK"));
		return false;
	    }

		// Reached when the app object is not an ApplicationBase: nothing is stored, no alert is
		// shown, and OnScan resumes scanning.
		return false;	
        }

        private BaseScannerView InitScanner()
        {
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
            scanner.ScannerError += async (sender, exception) =>
            {
                await DisplayCustomAlert(Localize("Common.Error"), exception.Message, Localize("Common.OK"));
                // A scanner error is shown, then the app is closed through the registered close
                // service, if one exists.
                DependencyService.Get<PRILALIN.Mobile.Platform.Contracts.ICloseApplication>()?.CloseApp();
            };

            return scanner;
        }
        
    }
}
