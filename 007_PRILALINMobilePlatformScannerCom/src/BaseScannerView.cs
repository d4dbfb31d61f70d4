/*
 * Abstract Xamarin.Forms view that platform scanner views derive from. It holds the shared scanner
 * settings: accepted barcode types, light, overlay colour and scanning state. It also turns
 * results into events. A subclass reports a hit through OnBarcodeScanned or a failure through
 * ReportScannerError. Both call PauseScanner first, then raise the event (and, for hits, the
 * command) on the main thread. Subclasses may override the virtual hooks for pausing, flashlight
 * control and illumination checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Scanner.Common
{
    public abstract class BaseScannerView : ContentView
    {
        public delegate void BarcodeScannedDelegate(BaseScannerView sender, BarcodeScanResult result);

        public delegate void LightSwitchDelegate(BaseScannerView sender, bool on);

        public delegate void ScannerErrorDelegate(BaseScannerView sender, Exception exception);

        /// <summary>
        /// The default accepts EAN-8 and EAN-13 together (64 | 128 = 192). The value is a flag
        /// combination, not a single type.
        /// </summary>
        public static readonly BindableProperty BarcodeTypesProperty = BindableProperty.Create("BarcodeTypes",
            typeof(BarcodeType), typeof(BaseScannerView), BarcodeType.EAN_8 | BarcodeType.EAN_13, BindingMode.OneWay);

        public static readonly BindableProperty BarcodeScannedCommandProperty =
            BindableProperty.Create("BarcodeScannedCommand", typeof(ICommand), typeof(BaseScannerView), null, BindingMode.OneWay);

        private bool _scanning;

        private bool _light;

        private Color _overlayColor = Color.FromHex("#004f9e");

        public BaseScannerView()
        {
            BackgroundColor = Color.Black;
        }

        /// <summary>
        /// The setter raises PropertyChanged named "Scanning" on every assignment, even when the
        /// value is unchanged. CallerMemberName supplies that name.
        /// </summary>
        public bool Scanning
        {
            get => _scanning;
            set
            {
                _scanning = value;
                OnPropertyChanged();
            }
        }

        public BarcodeType BarcodeTypes
        {
            get => (BarcodeType)GetValue(BarcodeTypesProperty);
            set
            {
                SetValue(BarcodeTypesProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting Light only stores the value and notifies OnLightSwitch subscribers before
        /// PropertyChanged. It does not call EnableIlluminationAsync or DisableIlluminationAsync
        /// itself.
        /// </summary>
        public bool Light
        {
            get => _light;
            set
            {
                _light = value;
                OnLightSwitch?.Invoke(this, value);
                OnPropertyChanged();
            }
        }

        public bool VibrateOnScan { get; set; }

        public bool BeepOnScan { get; set; }

        public Color OverlayColor
        {
            get => _overlayColor;
            set
            {
                _overlayColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Blocks the calling thread until CheckIlluminationAvailable completes. With the base
        /// implementation the answer is always true.
        /// </summary>
        public bool IsIlluminationAvailable => CheckIlluminationAvailable().ConfigureAwait(false).GetAwaiter().GetResult();

        /// <summary>
        /// The command is executed with the BarcodeScanResult as its parameter, after the
        /// BarcodeScanned event.
        /// </summary>
        public ICommand BarcodeScannedCommand
        {
            set
            {
                SetValue(BarcodeScannedCommandProperty, value);
                OnPropertyChanged(nameof(BarcodeScannedCommand));
            }
            get => (ICommand)GetValue(BarcodeScannedCommandProperty);
        }

        public event BarcodeScannedDelegate BarcodeScanned;

        public event ScannerErrorDelegate ScannerError;

        public event LightSwitchDelegate OnLightSwitch;

        /// <summary>
        /// Every exception from Flashlight is swallowed, so callers cannot tell whether the light
        /// actually came on. The general Exception catch already covers the two specific catches.
        /// </summary>
        protected virtual async Task EnableIlluminationAsync()
        {
            try
            {
                await Flashlight.TurnOnAsync();
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception)
            {
            }
        }

        protected virtual async Task DisableIlluminationAsync()
        {
            try
            {
                await Flashlight.TurnOffAsync();
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pauses the scanner before dispatching, so the subclass can stop producing results while
        /// handlers run. If a BarcodeScanned handler throws, the command is skipped for that
        /// result, and the exception is swallowed.
        /// </summary>
        protected void OnBarcodeScanned(BarcodeScanResult result)
        {
            try
            {
                PauseScanner();

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        BarcodeScanned?.Invoke(this, result);
                        BarcodeScannedCommand?.Execute(result);
                    }
                    catch (Exception)
                    { }

                });
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Like OnBarcodeScanned, this pauses first and then raises ScannerError on the main
        /// thread. Exceptions thrown by handlers are discarded.
        /// </summary>
        protected void ReportScannerError(Exception exception)
        {
            try
            {
                PauseScanner();

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        ScannerError?.Invoke(this, exception);
                    }
                    catch (Exception)
                    { }
                });
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Only forwards to the base class. Its CallerMemberName attribute lets the property
        /// setters above omit the name.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The base default reports that illumination is available. Subclasses override this to
        /// query the device.
        /// </summary>
        protected virtual async Task<bool> CheckIlluminationAvailable()
        {
            return true;
        }

        protected virtual bool CheckIlluminationState()
        {
            return false;
        }

        /// <summary>
        /// Does nothing in the base class. OnBarcodeScanned and ReportScannerError call it with the
        /// default true, so subclasses override it to pause the scanner.
        /// </summary>
        public virtual void PauseScanner(bool pause = true)
        {
        }
    }
}
