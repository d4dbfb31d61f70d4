// Stand-in for the Cortex decoder plugin's interface (Plugin.CortexDecoderUnifiedXF, vendor package
// not available here): only the members the app's CortexScannerView and BarcodeConverter call.
using System;

namespace Plugin.CortexDecoderUnifiedXF.Abstractions
{
    public interface ICortexDecoderUnifiedXF
    {
        event EventHandler<DecodeEventArgs> decodeEvent;

        CDUnified_LicenseStatusCode SetLicenseKey(string licenseKey, string licensee);

        bool IsLicenseValid();

        void EnableDecoding(bool enable);

        void EnableVideoCapture(bool enable);

        void CloseCamera();

        BarcodeRectangles GetScannedBarcodeRectangles();

        void RemoveBarcodeOverlays();

        bool IsResolutionSupported(CDUnified_Resolution resolution);

        void SetResolution(CDUnified_Resolution resolution);

        bool IsIlluminationAvailable();

        void SetIllumination(CDUnified_Illumination illumination);

        bool IsFocusAvailable(CDUnified_CameraType camera);

        void SetFocus(CDUnified_Focus focus);

        void EnableVibrateOnScan(bool enable);

        void EnablePlayBeepOnScan(bool enable);

        void SetDecoderToleranceLevel(int level);

        void SetBarcodeDecodeCnt(int count, bool exactly);

        void SetDecoderTimeLimitInMilliseconds(int milliseconds);

        void SetAustraliaPostProperties(AustraliaPostProperties properties);

        void SetAztecProperties(AztecProperties properties);

        void SetCanadaPostProperties(CanadaPostProperties properties);

        void SetCodabarProperties(CodabarProperties properties);

        void SetCodablockFProperties(CodablockFProperties properties);

        void SetCode11Properties(Code11Properties properties);

        void SetCode128Properties(Code128Properties properties);

        void SetCode32Properties(Code32Properties properties);

        void SetCode39Properties(Code39Properties properties);

        void SetCode49Properties(Code49Properties properties);

        void SetCode93Properties(Code93Properties properties);

        void SetDataMatrixProperties(DataMatrixProperties properties);

        void SetDutchPostProperties(DutchPostProperties properties);

        void SetEAN13Properties(EAN13Properties properties);

        void SetEAN8Properties(EAN8Properties properties);

        void SetGS1DatabarProperties(GS1DatabarProperties properties);

        void SetGridMatrixProperties(GridMatrixProperties properties);

        void SetHanXinProperties(HanXinProperties properties);

        void SetHongKong2of5Properties(HongKong2of5Properties properties);

        void SetIATA2of5Properties(IATA2of5Properties properties);

        void SetInterleaved2of5Properties(Interleaved2of5Properties properties);

        void SetJapanPostProperties(JapanPostProperties properties);

        void SetKoreaPostProperties(KoreaPostProperties properties);

        void SetMSIPlesseyProperties(MSIPlesseyProperties properties);

        void SetMatrix2of5Properties(Matrix2of5Properties properties);

        void SetMaxiCodeProperties(MaxiCodeProperties properties);

        void SetMicroPDF417Properties(MicroPDF417Properties properties);

        void SetMicroQRProperties(MicroQRProperties properties);

        void SetNEC2of5Properties(NEC2of5Properties properties);

        void SetPDF417Properties(PDF417Properties properties);

        void SetPlesseyProperties(PlesseyProperties properties);

        void SetQRProperties(QRProperties properties);

        void SetRoyalMailProperties(RoyalMailProperties properties);

        void SetStraight2of5Properties(Straight2of5Properties properties);

        void SetTelepenProperties(TelepenProperties properties);

        void SetTriopticProperties(TriopticProperties properties);

        void SetUPCAProperties(UPCAProperties properties);

        void SetUPCEProperties(UPCEProperties properties);

        void SetUPUProperties(UPUProperties properties);

        void SetUSPSIntelligentMailProperties(USPSIntelligentMailProperties properties);

        void SetUSPSPlanetProperties(USPSPlanetProperties properties);

        void SetUSPSPostnetProperties(USPSPostnetProperties properties);
    }
}
