// Stand-in for the Cortex decoder plugin's event and value types (Plugin.CortexDecoderUnifiedXF,
// vendor package not available here): only the members and enum values the app uses.
using System;

namespace Plugin.CortexDecoderUnifiedXF.Abstractions
{
    public enum CDUnified_SymbologyType
    {
        CD_EAN13,
        CD_Interleaved2of5,
        CD_EAN8,
        CD_Code128,
        CD_Code39,
        CD_QR,
        CD_UPCA,
        CD_UPCE,
        CD_DataMatrix
    }

    public enum CDUnified_Resolution
    {
        RES_1080P,
        RES_720P,
        RES_VGA
    }

    public enum CDUnified_Illumination
    {
        ILLUMINATION_ON,
        ILLUMINATION_OFF
    }

    public enum CDUnified_LicenseStatusCode
    {
        LICENSE_CHECK_OK,
        LICENSE_CHECK_ERROR_EXPIRED,
        LICENSE_CHECK_ERROR_INVALID
    }

    public enum CDUnified_CameraType
    {
        BACK_FACING
    }

    public enum CDUnified_Focus
    {
        FOCUS_NORMAL
    }

    /// <summary>One decoded barcode: its text and its symbology.</summary>
    public class DecodeEventArgs : EventArgs
    {
        public string decodeData;

        public CDUnified_SymbologyType symbologyType;
    }

    /// <summary>The barcodes found in the last decoded frame.</summary>
    public class BarcodeRectangles
    {
        public BarcodeBounds[] rectsArray;
    }

    /// <summary>The corners of one barcode in camera pixels.</summary>
    public class BarcodeBounds
    {
        public BarcodePoint[] pointsArray;
    }

    public class BarcodePoint
    {
        public int x;

        public int y;
    }
}
