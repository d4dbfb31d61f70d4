// Stand-in for the Cortex decoder plugin's device decoder (Plugin.CortexDecoderUnifiedXF, vendor
// package not available here). There is no camera: no frame is captured and so nothing is ever
// decoded (decodeEvent is never raised). The calls only keep the settings they are given
// (symbologies, illumination, focus, resolution, capture and decoding switches and so on), as on
// a handheld with a rear camera, torch and autofocus.
//
// LICENCE: this stand-in has no licence. SetLicenseKey ALWAYS answers LICENSE_CHECK_ERROR_INVALID
// and IsLicenseValid() ALWAYS answers false, whatever key, licensee, setting or environment is
// given. There is no key, option, environment variable or other way to pass the check.
using System;
using System.Collections.Generic;
using Plugin.CortexDecoderUnifiedXF.Abstractions;

namespace Plugin.CortexDecoderUnifiedXF
{
    public static class CrossCortexDecoderUnifiedXF
    {
        public static ICortexDecoderUnifiedXF Current { get; } = new CortexDecoderUnifiedXFStandIn();
    }

    public sealed class CortexDecoderUnifiedXFStandIn : ICortexDecoderUnifiedXF
    {
        private readonly object _sync = new object();
        private readonly Dictionary<Type, SymbologyProperties> _symbologies = new Dictionary<Type, SymbologyProperties>();

        public event EventHandler<DecodeEventArgs> decodeEvent;

        public bool DecodingEnabled { get; private set; }

        public bool VideoCaptureEnabled { get; private set; }

        public CDUnified_Illumination Illumination { get; private set; } = CDUnified_Illumination.ILLUMINATION_OFF;

        public CDUnified_Resolution Resolution { get; private set; } = CDUnified_Resolution.RES_1080P;

        public CDUnified_Focus Focus { get; private set; } = CDUnified_Focus.FOCUS_NORMAL;

        public bool VibrateOnScan { get; private set; }

        public bool PlayBeepOnScan { get; private set; }

        public int ToleranceLevel { get; private set; }

        public int BarcodeDecodeCount { get; private set; } = 1;

        public bool BarcodeDecodeCountExactly { get; private set; }

        public int DecoderTimeLimitInMilliseconds { get; private set; }

        /// <summary>The settings last given for a symbology, or null.</summary>
        public T GetProperties<T>() where T : SymbologyProperties
        {
            lock (_sync)
                return _symbologies.TryGetValue(typeof(T), out var properties) ? (T)properties : null;
        }

        public CDUnified_LicenseStatusCode SetLicenseKey(string licenseKey, string licensee) => CDUnified_LicenseStatusCode.LICENSE_CHECK_ERROR_INVALID;

        public bool IsLicenseValid() => false;

        public void EnableDecoding(bool enable) => DecodingEnabled = enable;

        public void EnableVideoCapture(bool enable) => VideoCaptureEnabled = enable;

        public void CloseCamera()
        {
            DecodingEnabled = false;
            VideoCaptureEnabled = false;
            Illumination = CDUnified_Illumination.ILLUMINATION_OFF;
        }

        // No frame, so no barcode was found.
        public BarcodeRectangles GetScannedBarcodeRectangles() => new BarcodeRectangles { rectsArray = new BarcodeBounds[0] };

        // No overlays are drawn here.
        public void RemoveBarcodeOverlays()
        {
        }

        public bool IsResolutionSupported(CDUnified_Resolution resolution) => true;

        public void SetResolution(CDUnified_Resolution resolution) => Resolution = resolution;

        public bool IsIlluminationAvailable() => true;

        public void SetIllumination(CDUnified_Illumination illumination) => Illumination = illumination;

        public bool IsFocusAvailable(CDUnified_CameraType camera) => true;

        public void SetFocus(CDUnified_Focus focus) => Focus = focus;

        public void EnableVibrateOnScan(bool enable) => VibrateOnScan = enable;

        public void EnablePlayBeepOnScan(bool enable) => PlayBeepOnScan = enable;

        public void SetDecoderToleranceLevel(int level) => ToleranceLevel = level;

        public void SetBarcodeDecodeCnt(int count, bool exactly)
        {
            BarcodeDecodeCount = count;
            BarcodeDecodeCountExactly = exactly;
        }

        public void SetDecoderTimeLimitInMilliseconds(int milliseconds) => DecoderTimeLimitInMilliseconds = milliseconds;

        private void Keep(SymbologyProperties properties)
        {
            lock (_sync)
                _symbologies[properties.GetType()] = properties;
        }

        public void SetAustraliaPostProperties(AustraliaPostProperties properties) => Keep(properties);

        public void SetAztecProperties(AztecProperties properties) => Keep(properties);

        public void SetCanadaPostProperties(CanadaPostProperties properties) => Keep(properties);

        public void SetCodabarProperties(CodabarProperties properties) => Keep(properties);

        public void SetCodablockFProperties(CodablockFProperties properties) => Keep(properties);

        public void SetCode11Properties(Code11Properties properties) => Keep(properties);

        public void SetCode128Properties(Code128Properties properties) => Keep(properties);

        public void SetCode32Properties(Code32Properties properties) => Keep(properties);

        public void SetCode39Properties(Code39Properties properties) => Keep(properties);

        public void SetCode49Properties(Code49Properties properties) => Keep(properties);

        public void SetCode93Properties(Code93Properties properties) => Keep(properties);

        public void SetDataMatrixProperties(DataMatrixProperties properties) => Keep(properties);

        public void SetDutchPostProperties(DutchPostProperties properties) => Keep(properties);

        public void SetEAN13Properties(EAN13Properties properties) => Keep(properties);

        public void SetEAN8Properties(EAN8Properties properties) => Keep(properties);

        public void SetGS1DatabarProperties(GS1DatabarProperties properties) => Keep(properties);

        public void SetGridMatrixProperties(GridMatrixProperties properties) => Keep(properties);

        public void SetHanXinProperties(HanXinProperties properties) => Keep(properties);

        public void SetHongKong2of5Properties(HongKong2of5Properties properties) => Keep(properties);

        public void SetIATA2of5Properties(IATA2of5Properties properties) => Keep(properties);

        public void SetInterleaved2of5Properties(Interleaved2of5Properties properties) => Keep(properties);

        public void SetJapanPostProperties(JapanPostProperties properties) => Keep(properties);

        public void SetKoreaPostProperties(KoreaPostProperties properties) => Keep(properties);

        public void SetMSIPlesseyProperties(MSIPlesseyProperties properties) => Keep(properties);

        public void SetMatrix2of5Properties(Matrix2of5Properties properties) => Keep(properties);

        public void SetMaxiCodeProperties(MaxiCodeProperties properties) => Keep(properties);

        public void SetMicroPDF417Properties(MicroPDF417Properties properties) => Keep(properties);

        public void SetMicroQRProperties(MicroQRProperties properties) => Keep(properties);

        public void SetNEC2of5Properties(NEC2of5Properties properties) => Keep(properties);

        public void SetPDF417Properties(PDF417Properties properties) => Keep(properties);

        public void SetPlesseyProperties(PlesseyProperties properties) => Keep(properties);

        public void SetQRProperties(QRProperties properties) => Keep(properties);

        public void SetRoyalMailProperties(RoyalMailProperties properties) => Keep(properties);

        public void SetStraight2of5Properties(Straight2of5Properties properties) => Keep(properties);

        public void SetTelepenProperties(TelepenProperties properties) => Keep(properties);

        public void SetTriopticProperties(TriopticProperties properties) => Keep(properties);

        public void SetUPCAProperties(UPCAProperties properties) => Keep(properties);

        public void SetUPCEProperties(UPCEProperties properties) => Keep(properties);

        public void SetUPUProperties(UPUProperties properties) => Keep(properties);

        public void SetUSPSIntelligentMailProperties(USPSIntelligentMailProperties properties) => Keep(properties);

        public void SetUSPSPlanetProperties(USPSPlanetProperties properties) => Keep(properties);

        public void SetUSPSPostnetProperties(USPSPostnetProperties properties) => Keep(properties);
    }
}
