/*
 * Wraps a Cortex barcode decoder in a Xamarin.Forms view that starts and stops camera scanning as
 * its Scanning property changes. StartScanning checks the license, subscribes OnDecodeEvent,
 * configures the decoder and turns on video capture. StopScanning undoes those steps, and the
 * private _isActive flag turns repeated start or stop calls into no-ops. Each decode pauses
 * further decoding, reports a BarcodeScanResult through the base view and switches the light off.
 * Illumination goes through the decoder on Android and through the base view on other platforms,
 * and a static class of setting-key strings follows.
 */
using PRILALIN.Mobile.Platform.Scanner.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.CortexDecoderUnifiedXF;
using Plugin.CortexDecoderUnifiedXF.Abstractions;

namespace PRILALIN.Mobile.Platform.Scanner.CortexDecoder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CortexScannerView : BaseScannerView
    {
        /// <summary>
        /// True only from the end of a successful StartScanning until StopScanning. It turns
        /// repeated start or stop calls into no-ops, and PauseScanner waits on it.
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Holds the BindingContext seen at the previous change so the next change can compare
        /// against it.
        /// </summary>
        private object _lastBindingContext = null;

        // Cortex
        protected readonly string _licensee;
        /// <summary>
        /// Both license values are set in the constructors and read only by CheckLicense, which
        /// refuses to start scanning if either is blank.
        /// </summary>
        protected readonly string _licenseCode;

        /// <summary>
        /// Defaults to the plugin's shared CrossCortexDecoderUnifiedXF.Current instance. Every
        /// scanning, light and license call in this view goes through it.
        /// </summary>
        public Plugin.CortexDecoderUnifiedXF.Abstractions.ICortexDecoderUnifiedXF Decoder { get; set; }

        /// <summary>
        /// Ratio of the chosen camera resolution to the screen's pixel size, written by
        /// SetResolution. Both stay 1 if none of the listed resolutions is supported.
        /// </summary>
        private double _widthScale = 1;
        private double _heightScale = 1;

        /// <summary>
        /// Its Center is the reference point that GetCenteredBarCode measures barcode distances
        /// from.
        /// </summary>
        public Rectangle MaxDimension { get; set; }

        public bool LimitScanArea { get; set; }

        /// <summary>
        /// Passed to the decoder only inside StartScanning, so a change takes effect on the next
        /// start.
        /// </summary>
        public int ToleranceLevel { get; set; }

        public CortexScannerView()
        {
            InitializeComponent();

            BackgroundColor = Color.Black;

            Decoder = CrossCortexDecoderUnifiedXF.Current;

            // The two-argument constructor runs this one first and then overwrites this licensing
            // pair, which is why it chains with this().
            _licensee = "YOUR_LICENSEE";
            _licenseCode = "YOUR_LICENSE_CODE";
        }

        public CortexScannerView(string licensee, string licenseCode)
           : this() // important to ensure the constructor above is called as well
        {
            _licensee = licensee;
            _licenseCode = licenseCode;
        }

        /// <summary>
        ///  Stop scanning and release decoder.
        /// </summary>
        private void StopScanning()
        {
            // Skipping when inactive keeps the handler from being removed and the camera from
            // being closed for a session that was never opened.
            if (!_isActive) return;
            // Decoding and capture are turned off before the handler is removed and the camera
            // closed. Any exception from these calls is swallowed, so the flag below is still
            // cleared and a later StartScanning can run.
            try
            {
                // turn off scanning and preview
                Decoder.EnableDecoding(false);
                Decoder.EnableVideoCapture(false);

                // remove event handler
                Decoder.decodeEvent -= OnDecodeEvent;

                Decoder.CloseCamera();
            }
            catch (Exception)
            {
                // ignored
            }

            _isActive = false;
        }

        /// <summary>
        /// Runs for each decode the decoder reports. Because it is async void, the catch below is
        /// what keeps an exception from escaping the handler.
        /// </summary>
        private async void OnDecodeEvent(object sender, Plugin.CortexDecoderUnifiedXF.Abstractions.DecodeEventArgs e)
        {
            try
            {
                // Pausing first stops further decodes from firing while this result is handled.
                // PauseScanner returns at once and disables decoding on a background task.
                PauseScanner();

                var decodeData = e.decodeData;
                var symbologyType = e.symbologyType;
                var rectsArray = Decoder.GetScannedBarcodeRectangles().rectsArray;
                if (rectsArray != null)
                {
                    var rect = rectsArray.FirstOrDefault();
                }

                // The decoder's symbology is mapped through BarcodeConverter. When the Light
                // change below is raised, OnPropertyChanged routes it to DisableIlluminationAsync.
                OnBarcodeScanned(new BarcodeScanResult() { BarcodeData = decodeData, BarcodeType = BarcodeConverter.ToBarcodeType(symbologyType) });
                Light = false;

                Decoder.RemoveBarcodeOverlays();
            }
            catch (Exception ex)
            {
                // ignored...just know that an exception was thrown here.
            }
        }

        /// <summary>
        /// Picks the barcode whose corner average lies nearest MaxDimension.Center. Each point is
        /// built with the decoder's y as X and x as Y, and the sums are divided by 4, so four
        /// corners are expected: corners (0,0), (0,10), (10,0) and (10,10) average to (5,5). On a
        /// tie IndexOf returns the first such barcode, and an empty array makes Min throw
        /// InvalidOperationException.
        /// </summary>
        private BarcodeBounds GetCenteredBarCode(BarcodeBounds[] rectsArray)
        {
            var distances = new List<double>();
            foreach (var r in rectsArray)
            {
                var rect = r.pointsArray.Select(p => new Point((double)p.y, (double)p.x)).ToList();
                distances.Add(MaxDimension.Center.Distance(new Point(rect.Sum(p => p.X) / 4, rect.Sum(p => p.Y) / 4)));
            }

            return rectsArray[distances.IndexOf(distances.Min())];
        }

        /// <summary>
        /// Tries 1080p, then 720p, then VGA, and uses the first one that is supported. The scales
        /// compare the portrait camera size to screen pixels: 1080p on a 720 by 1280 screen gives
        /// 1080/720 = 1.5 and 1920/1280 = 1.5. If none is supported, the resolution and scales are
        /// left as they were.
        /// </summary>
        private void SetResolution()
        {
            if (Decoder.IsResolutionSupported(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Resolution.RES_1080P))
            {
                Decoder.SetResolution(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Resolution.RES_1080P);
                _widthScale = 1080 / Device.Info.PixelScreenSize.Width;
                _heightScale = 1920 / Device.Info.PixelScreenSize.Height;
            }
            else if (Decoder.IsResolutionSupported(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Resolution.RES_720P))
            {
                Decoder.SetResolution(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Resolution.RES_720P);
                _widthScale = 720 / Device.Info.PixelScreenSize.Width;
                _heightScale = 1280 / Device.Info.PixelScreenSize.Height;
            }
            else if (Decoder.IsResolutionSupported(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Resolution.RES_VGA))
            {
                Decoder.SetResolution(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Resolution.RES_VGA);
                _widthScale = 480 / Device.Info.PixelScreenSize.Width;
                _heightScale = 640 / Device.Info.PixelScreenSize.Height;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (_lastBindingContext != null)
            {
                _lastBindingContext.Equals(BindingContext); // for debug use
            }

            // Updated after the comparison so each change is checked against the context from just
            // before it.
            _lastBindingContext = BindingContext;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Only these three properties drive the decoder. The light calls are started without
            // awaiting, so this method returns before illumination has actually changed.
            switch (propertyName)
            {
                case nameof(Scanning):
                    if (!Scanning) StopScanning();
                    else StartScanning();
                    break;
                case nameof(BarcodeTypes):
                    // Changing BarcodeTypes reconfigures the decoder modes immediately, even while
                    // scanning.
                    BarcodeConverter.SetDecoderMode(BarcodeTypes, Decoder);
                    break;
                case nameof(Light):
                    if (Light) _ = EnableIlluminationAsync();
                    else _ = DisableIlluminationAsync();
                    break;
            }
        }

        /// <summary>
        /// Turns the light on only if CheckIlluminationAvailable reports one. Android uses the
        /// decoder's illumination, and other platforms defer to the base view.
        /// </summary>
        protected override async Task EnableIlluminationAsync()
        {
            if (await CheckIlluminationAvailable())
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    Decoder.SetIllumination(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Illumination.ILLUMINATION_ON);
                }
                else
                {
                    await base.EnableIlluminationAsync();
                }
            }
        }

        /// <summary>
        /// Unlike enabling, this does not check availability first.
        /// </summary>
        protected override async Task DisableIlluminationAsync()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                Decoder.SetIllumination(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Illumination.ILLUMINATION_OFF);
            }
            else
            {
                await base.DisableIlluminationAsync();
            }
        }

        /// <summary>
        /// On Android the answer comes from the decoder, elsewhere from the base view.
        /// </summary>
        protected override async Task<bool> CheckIlluminationAvailable()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                return Decoder.IsIlluminationAvailable();
            }
            else
            {
                return await base.CheckIlluminationAvailable();
            }
        }

        /// <summary>
        /// Returns immediately. A background task checks every 100 ms until _isActive is set, then
        /// disables decoding when pause is true and enables it when pause is false. Errors from the
        /// decoder are swallowed.
        /// </summary>
        public override void PauseScanner(bool pause = true)
        {
            Task.Run(async () =>
            {
                try
                {
                    while (!_isActive)
                        await Task.Delay(100);

                    Decoder.EnableDecoding(!pause);
                }
                catch (Exception)
                {
                    // ignored
                }
            });
        }

        /// <summary>
        /// Reports a scanner error and returns false when either value is blank, without calling
        /// the decoder.
        /// </summary>
        public bool CheckLicense()
        {
            if (string.IsNullOrWhiteSpace(_licensee) || string.IsNullOrWhiteSpace(_licenseCode))
            {
                ReportScannerError(new Exception("No license provided to scanner"));
                return false;
            }

            // The decoder takes the code first, then the licensee.
            var licenseCheck = Decoder.SetLicenseKey(_licenseCode, _licensee);
            // An OK status returns at once. Expired or invalid statuses report an error but then
            // fall through to IsLicenseValid, so the method can still return true if the decoder
            // considers its standard license valid. Any other status throws
            // ArgumentOutOfRangeException.
            switch (licenseCheck)
            {
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_LicenseStatusCode.LICENSE_CHECK_OK:
                    return true;
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_LicenseStatusCode.LICENSE_CHECK_ERROR_EXPIRED:
                    ReportScannerError(new Exception("Scanner license expired"));
                    break;
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_LicenseStatusCode.LICENSE_CHECK_ERROR_INVALID:
                    ReportScannerError(new Exception("Scanner license invalid"));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // check standard license
            if (Decoder.IsLicenseValid())
                return true;

            ReportScannerError(new Exception("License is not valid!"));
            return false;
        }

        /// <summary>
        /// The steps run in a fixed order: license, handler, settings, resolution, then video
        /// capture, with _isActive set last.
        /// </summary>
        public void StartScanning()
        {
            if (_isActive)
                return;

            // Checking the license before subscribing means a failed check leaves no handler
            // attached and _isActive false, so a later call tries again.
            if (!CheckLicense())
                return;

            // set event handler
            Decoder.decodeEvent += OnDecodeEvent;

            // VibrateOnScan, BeepOnScan and ToleranceLevel are read once here, and later changes
            // are not pushed to the decoder until the next start.
            Decoder.EnableVibrateOnScan(VibrateOnScan);
            Decoder.EnablePlayBeepOnScan(BeepOnScan);
            Decoder.SetDecoderToleranceLevel(ToleranceLevel);

            // default to have illumination off
            if (Decoder.IsIlluminationAvailable())
                Decoder.SetIllumination(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Illumination.ILLUMINATION_OFF);
            
            // Focus is set only when the back-facing camera reports it as available.
            if (Decoder.IsFocusAvailable(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_CameraType.BACK_FACING))
                Decoder.SetFocus(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_Focus.FOCUS_NORMAL);

            // The decode count and time limit are fixed values here, not read from the setting
            // keys below.
            Decoder.SetBarcodeDecodeCnt(4, false);

            Decoder.SetDecoderTimeLimitInMilliseconds(100);

            SetResolution();

            var visionRect = Device.Info.PixelScreenSize;

            // turn on scanning and preview
            Decoder.EnableVideoCapture(true);

            // Set only after video capture is enabled, which releases any PauseScanner task
            // waiting on the flag.
            _isActive = true;
        }
    }

    // used to store keys for accessing scanner settings data in a persistent data store
    public static class ScannerSettings
    {
        #region Barcode Symbology Settings

        /// <summary>
        /// The string values are the stored keys themselves, so editing a value would stop settings
        /// saved under the old text from being found.
        /// </summary>
        public const string AustraliaPostSymbologySetting = "AustraliaPostSymbologySetting";

        public const string AztecSymbologySetting = "AztecSymbologySetting";

        public const string CanadaPostSymbologySetting = "CanadaPostSymbologySetting";

        public const string CodabarSymbologySetting = "CodabarSymbologySetting";

        public const string CodablockfSymbologySetting = "CodablockfSymbologySetting";

        public const string Code11SymbologySetting = "Code11SymbologySetting";

        public const string Code128SymbologySetting = "Code128SymbologySetting";

        public const string Code32SymbologySetting = "Code32SymbologySetting";

        public const string Code39SymbologySetting = "Code39SymbologySetting";

        public const string Code49SymbologySetting = "Code49SymbologySetting";

        public const string Code93SymbologySetting = "Code93SymbologySetting";

        public const string DataMatrixSymbologySetting = "DataMatrixSymbologySetting";

        public const string DutchPostSymbologySetting = "DutchPostSymbologySetting";

        public const string EAN13SymbologySetting = "EAN13SymbologySetting";

        public const string EAN8SymbologySetting = "EAN8SymbologySetting";

        public const string GridMatrixSymbologySetting = "GridMatrixSymbologySetting";

        public const string GS1DatabarSymbologySetting = "GS1DatabarSymbologySetting";

        public const string HanXinSymbologySetting = "HanXinSymbologySetting";

        public const string HongKong2of5SymbologySetting = "HongKong2of5SymbologySetting";

        public const string IATA2of5SymbologySetting = "IATA2of5SymbologySetting";

        public const string Interleaved2of5SymbologySetting = "Interleaved2of5SymbologySetting";

        public const string JapanPostSymbologySetting = "JapanPostSymbologySetting";

        public const string KoreaPostSymbologySetting = "KoreaPostSymbologySetting";

        public const string Matrix2of5SymbologySetting = "Matrix2of5SymbologySetting";

        public const string MaxiCodeSymbologySetting = "MaxiCodeSymbologySetting";

        public const string MicroPDF417SymbologySetting = "MicroPDF417SymbologySetting";

        public const string MicroQRSymbologySetting = "MicroQRSymbologySetting";

        public const string MSIPlesseySymbologySetting = "MSIPlesseySymbologySetting";

        public const string NEC2of5SymbologySetting = "NEC2of5SymbologySetting";

        public const string PDF417SymbologySetting = "PDF417SymbologySetting";

        public const string PlesseySymbologySetting = "PlesseySymbologySetting";

        public const string QRSymbologySetting = "QRSymbologySetting";

        public const string RoyalMailSymbologySetting = "RoyalMailSymbologySetting";

        public const string Straight2of5SymbologySetting = "Straight2of5SymbologySetting";

        public const string TelepenSymbologySetting = "TelepenSymbologySetting";

        public const string TriopticSymbologySetting = "TriopticSymbologySetting";

        public const string UPCASymbologySetting = "UPCASymbologySetting";

        public const string UPCESymbologySetting = "UPCESymbologySetting";

        public const string UPUSymbologySetting = "UPUSymbologySetting";

        public const string USPSIntelligentMailSymbologySetting = "USPSIntelligentMailSymbologySetting";

        public const string USPSPlanetSymbologySetting = "USPSPlanetSymbologySetting";

        public const string USPSPostnetSymbologySetting = "USPSPostnetSymbologySetting";

        #endregion

        #region Device and Decoder Settings

        /// <summary>
        /// These values match their constant names except for CameraFrontFocusSetting and
        /// DecoderCaptureImagesSetting.
        /// </summary>
        public const string CameraTypeSetting = "CameraTypeSetting";

        public const string CameraBackResolutionSetting = "CameraBackResolutionSetting";

        public const string CameraFrontResolutionSetting = "CameraFrontResolutionSetting";

        public const string CameraBackFocusSetting = "CameraBackFocusSetting";

        /// <summary>
        /// The stored text here differs from the constant's name, so callers must use the constant
        /// rather than retyping the name.
        /// </summary>
        public const string CameraFrontFocusSetting = "CameraFrontFocuseSetting";

        public const string DeviceIlluminationSetting = "DeviceIlluminationSetting";

        public const string DecoderLowContrastSetting = "DecoderLowContrastSetting";

        public const string DecoderBarcodeCntSetting = "DecoderBarcodeCntSetting";

        public const string DecoderBarcodeMatchExactlySetting = "DecoderBarcodeMatchExactlySetting";

        public const string DecoderCharsetEncodingSetting = "DecoderCharsetEncodingSetting";

        /// <summary>
        /// Likewise, the stored text ends in Settings, plural, unlike the constant's name.
        /// </summary>
        public const string DecoderCaptureImagesSetting = "DecoderCaptureImagesSettings";

        public const string AppVibrateSetting = "AppVibrateSetting";

        public const string AppPlayBeepSetting = "AppPlayBeepSetting";

        public const string AppContinuousScanSetting = "AppContinuousScanSetting";

        public const string AppLargeDataDisplaySetting = "AppLargeDataDisplaySetting";

        public const string AppHighlightScannedBarcodeSetting = "AppHighlightScannedBarcodeSetting";

        public const string AppPicklistModeSetting = "AppPicklistModeSetting";

        #endregion
    }
}
