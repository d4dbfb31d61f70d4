/*
 * Drives a camera barcode scan screen for label reprinting: it builds a Cortex scanner view once,
 * pauses and resumes it across the page lifecycle, and routes each decoded barcode through a
 * code-table filter before acting on it. A scan goes from ScannedCommand to OnScan, which pauses
 * the scanner and sets IsBusy, then to RunBarcodeSaving, where FilterBarcode reduces non-Aztec
 * codes to a PLU that is written into the shared App.ScannedArticleModel. The ViewBarcodeCapture
 * setting then chooses between opening the entry page and printing one copy at once. Manual mode
 * keeps the scanner paused until CmdScan releases it, and it reshapes the two grid rows.
 */
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using MobileApps.Localization;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.FontAwesome;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Contracts;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.Mobile.Platform.Scanner.Common;
using PRILALIN.Mobile.Platform.Scanner.CortexDecoder;
using PRILALIN.Mobile.Scan2Go.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.LabelReprinting

{
    public class BarcodeScanViewModel : BaseScannerViewModel
    {
        #region private member
        /// <summary>
        /// Supplies the scan mode, capture mode, barcode types and code patterns read throughout,
        /// and is passed unchanged to every page this view model opens.
        /// </summary>
        private readonly DtoMobileSettings _mobileSettings;
        private string _branch;
        private string _workplace;
        private bool _hasStack;
        private FontAwesomeToolbarIcon _stackIcon;
        private bool _manualScan;
        #endregion

        public BarcodeScanViewModel(DtoMobileSettings mobileSettings)
        {
            _mobileSettings = mobileSettings;
            // Manual mode is fixed here from the settings; going through the property also raises
            // change notices for both row heights.
            ManualScan = _mobileSettings.LabelPrinterSettings.LabelScanMode == DtoLabelScanMode.Manual;
        }

        /// <summary>
        /// Temporary holder for a filtered PLU and its count of 1 inside RunBarcodeSaving, before
        /// both are copied onto App.ScannedArticleModel.
        /// </summary>
        internal class LabelStackItem

        {
            public string Barcode { get; set; }
            public int Amount { get; set; }
        }

        /// <summary>
        /// On Android only, swaps the stack toolbar icon on the main thread if one is bound, then
        /// waits 500 ms before initialization completes.
        /// </summary>
        protected override async Task OnInitialize()
        {
            await BeginInvokeOnMainThreadAsync(() =>
            {
                if (Device.RuntimePlatform.Equals(Device.Android))
                {
                    if (StackIcon != null)
                    {
                        StackIcon.Icon = "Vector_stack";
                    }
                }
            });
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                await Task.Delay(500);
            }
        }

        public override async Task OnAppearing()
        {
            await base.OnAppearing();

            //Only supported in the 'new' application base
            if (!(Application.Current is ApplicationBase application)) return;
            
            // Example: branch name Central with number 12 gives "Central (12)".
            Branch = $"{application.SharedAppSettings.BranchName} ({(application.SharedAppSettings.BranchNumber)})";
            Workplace = application.SharedAppSettings.Workplace ?? "";
            
            //Workaround, Scan-to-go plugin needs ScannedArticleModel App Item set otherwise crashes
            App.ScannedArticleModel.Barcode = null;
            // With Barcode null, a later Aztec scan prints its raw data in OnScan, because
            // RunBarcodeSaving leaves Aztec codes out of the model; a non-Aztec scan in between
            // would have set it first.
            App.ScannedArticleModel.Amount = 1;            

            try
            {
                // InitScanner returns early once Scanner exists, so repeated appearances reuse the
                // same view, and the InsertScanner argument is true only in automatic mode. Any
                // failure is shown as an alert with the full exception text, and the badge update
                // below still runs.
                InitScanner();                
                await InsertScanner(!_manualScan);
            }
            catch (Exception e)
            {
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await DisplayCustomAlert("Oh nein...", e.ToString(), "OK");
                }); 
            }

            //Sets Label Enterprise toolbar stack item badge number amount of articles in the stack.

            var stackItems = App.LabelPrintingModel.LabelStackItems.Sum(l => l.Amount);
            // The badge counts copies, not entries: stack items with amounts 2 and 3 give "5" and
            // HasStack true, while an empty stack gives "0" and HasStack false.
            HasStack = stackItems > 0;
            DependencyService.Get<IToolbarItemBadgeService>().SetBadge(Page, StackIcon, $"{stackItems}", Color.Red, Color.White);
        }

        public override async Task OnDisappearing()
        {
        }

        public override async Task OnSleep()
        {            
            // Stops and pauses the scanner on the main thread; a null Scanner, as before
            // InitScanner has run, is skipped.
            await BeginInvokeOnMainThreadAsync(() =>
            {
                if (Scanner != null)
                {
                    Scanner.PauseScanner(true);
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
                    // As on appearing: in manual mode, and while a scan is processed, it stays paused.
                    Scanner.PauseScanner(_manualScan || IsBusy);
                }
            });
        }

        #region properties
        public string Branch
        {
            get => _branch;
            set
            {
                if (string.Equals(_branch, value, StringComparison.Ordinal))
                    return;

                _branch = value;
                OnPropertyChanged();
            }
        }

        public string Workplace
        {
            get => _workplace;
            set
            {
                if (string.Equals(_workplace, value, StringComparison.Ordinal))
                    return;

                _workplace = !string.IsNullOrEmpty(value) ? value : Localize("Default.EmptyWorkplace");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Before InitScanner sets Scanner, illumination reads as available (true) but inactive
        /// (false).
        /// </summary>
        public bool IsIlluminationAvailable => Scanner?.IsIlluminationAvailable ?? true;

        public bool IsIlluminationActive => Scanner?.Light ?? false;

        //Flag, that denotes if items are in the stack. In case items are present in the stack, the enterprise toolbar item is enlarged.
        public bool HasStack
        {
            get => _hasStack;
            set
            {
                if (_hasStack == value) return;
                _hasStack = value;
                OnPropertyChanged();
            }
        }

        public FontAwesomeToolbarIcon StackIcon
        {
            get => _stackIcon;
            set
            {
                if (Equals(_stackIcon, value)) return;
                _stackIcon = value;
                OnPropertyChanged();
            }
        }

        public bool ManualScan
        {
            get => _manualScan;
            set
            {
                if (_manualScan == value) return;
                _manualScan = value;
                // FirstRowHeight and SecondRowHeight are derived from this flag, so their bindings
                // need their own notices.
                OnPropertyChanged(nameof(FirstRowHeight));
                OnPropertyChanged(nameof(SecondRowHeight));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// In automatic mode the first row is sized to its content and the second collapses to 0.
        /// In manual mode the rows split the height 70 to 30 in star units.
        /// </summary>
        public GridLength FirstRowHeight => !ManualScan ? GridLength.Auto : new GridLength(70, GridUnitType.Star);
        public GridLength SecondRowHeight => !ManualScan ? new GridLength(0, GridUnitType.Absolute) : new GridLength(30, GridUnitType.Star);
        #endregion

        #region commands
        /// <summary>
        /// Each read builds a new command; InitScanner reads it once and hands that instance to the
        /// scanner view as its scan callback.
        /// </summary>
        public Command<BarcodeScanResult> ScannedCommand => new Command<BarcodeScanResult>(async r => await OnScan(r));

        /// <summary>
        /// Flips the light and refreshes IsIlluminationActive even when Scanner is null, in which
        /// case the value stays false.
        /// </summary>
        public ICommand ToggleIlluminationCommand => new BlockingCommand(async (result) =>
        {
            if (Scanner != null)
            {
                Scanner.Light = !Scanner.Light;
            }
            OnPropertyChanged(nameof(IsIlluminationActive));
        });

        public ICommand CmdEnterManual => new BlockingCommand(async (result) =>
        {
            await NavigateNext(new Views.LabelReprinting.BarcodeEnterPage(_mobileSettings));
        });

        public ICommand CmdOpenLabelStack => new BlockingCommand(async () =>
        {
             await Navigation.PushAsync(new Views.LabelReprinting.LabelStackPage(_mobileSettings));
        });

        /// <summary>
        /// In manual mode the scanner stays paused after appearing and after a rejected scan; this
        /// unpauses it for the next capture.
        /// </summary>
        public ICommand CmdScan => new BlockingCommand(async () =>
        {
            Scanner?.PauseScanner(false);
        });

        /// <summary>
        /// EnterLabelAndPrint leads to the manual entry page; every other capture mode, Unknown
        /// included, opens a fresh scan page.
        /// </summary>
        public ICommand BarcodeCaptureCommand => new BlockingCommand(async () =>
        {
            try
            {
                if (_mobileSettings.LabelPrinterSettings.ViewBarcodeCapture == DtoViewBarcodeCapture.EnterLabelAndPrint)
                {
                    await Navigation.PushAsync(new Views.LabelReprinting.BarcodeEnterPage(_mobileSettings));
                    return;
                }

                await Navigation.PushAsync(new Views.LabelReprinting.BarcodeScanPage(_mobileSettings));
            }
            catch (Exception)
            {
            }
        });
        #endregion

        #region private methods
        /// <summary>
        /// Pausing first and setting IsBusy stops further decodes while this scan is handled;
        /// OnResume also keeps the scanner paused while IsBusy is set.
        /// </summary>
        private async Task OnScan(BarcodeScanResult scanResult)
        {
            Scanner.PauseScanner(true);
            OnPropertyChanged(nameof(IsIlluminationActive));
            IsBusy = true;

            var barcodeSucceeded = await RunBarcodeSaving(scanResult);

            // The error alert for a rejected barcode has already been shown. Automatic mode
            // resumes scanning at once, while manual mode waits for CmdScan.
            if (!barcodeSucceeded)
            {
                if (!ManualScan) Scanner.PauseScanner(false);
                IsBusy = false;
                return;
            }

            // On success the scanner stays paused in this method. Each branch clears IsBusy only
            // after its navigation, print or alert has been awaited.
            await BeginInvokeOnMainThreadAsync(async () =>
                {                    
                    switch (_mobileSettings.LabelPrinterSettings.ViewBarcodeCapture)
                    {
                        case DtoViewBarcodeCapture.ScanLabelAndConfirm:
                            await Navigation.PushAsync(new Views.LabelReprinting.BarcodeEnterPage(_mobileSettings));
                            IsBusy = false;
                            break;
                        case DtoViewBarcodeCapture.ScanLabelAndPrint:
                            // The filtered PLU stored by RunBarcodeSaving takes priority; the raw
                            // scan data is used only when the model's Barcode is null.
                            await PrintCurrentLabel(App.ScannedArticleModel.Barcode ?? scanResult.BarcodeData);
                            IsBusy = false;
                            break;
                        // These modes have no scan action, so the scan ends in an error alert that
                        // names the configured value.
                        case DtoViewBarcodeCapture.EnterLabelAndPrint:
                        case DtoViewBarcodeCapture.Unknown:
                            await DisplayCustomAlert(Localize("Common.Error"), Localize("Exception_Unspecified") + " " + $"value '{_mobileSettings.LabelPrinterSettings.ViewBarcodeCapture} is not allowed in this view'", Localize("Common.OK"));
                            IsBusy = false;
                            break;
                    }
                }
            );
        }

        /// <summary>
        /// Returns true for Aztec codes without filtering or storing anything. For other types it
        /// shows an alert and returns false when FilterBarcode throws because no code pattern
        /// matched, or when it yields null or empty for blank scan data. It also returns false when
        /// the application is not an ApplicationBase. Otherwise it copies the PLU with amount 1
        /// onto App.ScannedArticleModel.
        /// </summary>
        private async Task<bool> RunBarcodeSaving(BarcodeScanResult scanResult)
        {            
            if (scanResult.BarcodeType != BarcodeType.AZTEC)
            {
                string plu;
                try
                {
                    plu = FilterBarcode(scanResult.BarcodeData);
                }
                catch (Exception e)
                {
                    _ = e;
                    await DisplayCustomAlert(Localize("Common.Error"), Localize("BarcodeScan.BarcodeStructureNotInCodetable"), Localize("Common.OK"));
                    return false;
                }

                var barcode =
                    new LabelStackItem()
                    {
                        Barcode = plu,
                        Amount = 1
                    };
                
                if (string.IsNullOrEmpty(barcode.Barcode))
                {
                    await DisplayCustomAlert(Localize("Common.Error"),
                        $"{Localize("BarcodeScan.InvalidBarCode")}",
                        Localize("Common.OK"));
                    return false;
                }
                
                //Only supported in the 'new' application base
                if (!(Application.Current is ApplicationBase application)) return false;

                //Workaround, Scan-to-go plugin needs ScannedArticleModel App Item set
                App.ScannedArticleModel.Barcode = barcode.Barcode;
                App.ScannedArticleModel.Amount = barcode.Amount;
            }

            return true;
        }

        /// <summary>
        /// Builds the scanner only once; later calls return at once while Scanner is set.
        /// </summary>
        private void InitScanner()
        {
            if (Scanner != null) return;

            //Search for the barcode type for the article domain, if not found, use code type
            const string domain = "article";
            // Takes the first barcode-type entry whose TargetDomain is "article", else
            // BarcodeTypes.Code; a value of 0 or below is replaced by CODE_128 when the view is
            // built.
            var btype = _mobileSettings.BarcodeTypes.FirstOrDefault(b => b.TargetDomain == domain)?.BarcodeTypes ?? BarcodeTypes.Code;
                        
            // The view is created with Scanning off; OnResume turns it on.
            var svc = new CortexScannerView
            {
                //Initialize the scanner with barcode types of the selected domain
                BarcodeTypes = btype > 0 ? (BarcodeType)btype : BarcodeType.CODE_128,
                BackgroundColor = Color.Black,
                BarcodeScannedCommand = ScannedCommand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VibrateOnScan = true,
                BeepOnScan = true,
                Scanning = false,
                OverlayColor = (Color)Application.Current.Resources["Accent"],
                ToleranceLevel = 1
            };


            svc.OnLightSwitch += (BaseScannerView sender, bool on) =>
            {
                OnPropertyChanged(nameof(IsIlluminationActive));
            };

            OnPropertyChanged(nameof(IsIlluminationAvailable));
            
            // A scanner error is final: its message is shown, then the application is closed
            // through the platform service if one is registered.
            svc.ScannerError += async (sender, exception) =>
            {
                await DisplayCustomAlert("Scanner-Fehler", exception.Message, "OK");
                DependencyService.Get<ICloseApplication>()?.CloseApp();
            };
            
            // Assigned last, so the early return above only applies to a view whose handlers are
            // already attached.
            Scanner = svc;
        }

        /// <summary>
        /// Reduces raw scan data to a PLU through the configured code patterns, tried in ascending
        /// Prio order. Blank input, and any input when no patterns exist, comes back unchanged. A
        /// pattern counts only when its regex compiles, matches within timeoutMsec and has at least
        /// one capture group; a pattern failing any of these is skipped. If none qualifies, an
        /// ArgumentException is thrown, which the caller turns into an alert.
        /// </summary>
        private string FilterBarcode(string barcode, int timeoutMsec = 500)
        {
            if (string.IsNullOrWhiteSpace(barcode))
                return barcode;

            if (_mobileSettings.CodePattern == null || !_mobileSettings.CodePattern.Any())
                return barcode;

            foreach (var codePattern in _mobileSettings.CodePattern
                .OrderBy(p => p.Prio))
            {
                var regexText = codePattern.Regex?.Trim();
                if (string.IsNullOrWhiteSpace(regexText))
                    continue;

                System.Text.RegularExpressions.Regex regex;
                try
                {
                    regex = new Regex(regexText, RegexOptions.None, TimeSpan.FromMilliseconds(timeoutMsec));
                }
                catch (ArgumentException)
                {
                    continue;
                }

                Match match = null;
                try
                {
                    match = regex.Match(barcode);
                }
                catch (RegexMatchTimeoutException)
                {
                    continue;
                }
                
                // Groups.Count includes group 0, the whole match, so a count of 2 or more means at
                // least one capture group exists.
                if (match.Success && match.Groups.Count >= 2)
                {
                    var groupPlu = match.Groups["plu"]; //Group name 'plu' does not exist in regular expressions, therefor fallback to the first group, that will then be the plu
                    if (!groupPlu.Success) groupPlu = match.Groups[1];
                    // Example: pattern ^02(\d{5}) with prefix "P" and an empty suffix turns
                    // "021234599" into "P12345".
                    return codePattern.Prefix + groupPlu.Value + codePattern.Suffix;
                }
            }

            throw new ArgumentException("No match in code table for barcode '" + barcode + "'");
        }

        /// <summary>
        /// Wraps the barcode in a one-item list with amount 1 and opens the printing page. A
        /// MobileAppsException goes to HandleException, and other exceptions reach the caller.
        /// </summary>
        private async Task PrintCurrentLabel(string barcode)
        {
            try
            {
                // Prints the given barcode (the filtered PLU; Aztec codes as scanned) as a single copy.
                await NavigateNext(new Views.LabelReprinting.PrintingPage(
                    new List<LabelPrinter.Models.ScannedArticleModel>{ new LabelPrinter.Models.ScannedArticleModel { Amount = 1, Barcode = barcode } }, 
                    false, _mobileSettings));
            }
            catch (MobileAppsException ex)
            {
                await HandleException(ex);
            }
        }
        #endregion
    }
}
