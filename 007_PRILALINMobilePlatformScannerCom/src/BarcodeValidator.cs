/*
 * Checks whether a string can be represented in a given barcode symbology by asking ZXing to
 * encode it. Validate first converts the BarcodeType to ZXing's BarcodeFormat with
 * MapToZXingBarCodeFormat, then hands it to MultiFormatWriter. It reports success only when
 * neither step throws.
 */
using System;
using ZXing;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace PRILALIN.Mobile.Platform.Scanner.Common
{
    public class BarcodeValidator
    {
        /// <summary>
        /// Returns true only when mapping and encoding both finish without an exception. Any
        /// exception is caught and turned into false, for example from an unmapped type or from
        /// content the writer rejects. So a combined flag value such as 192 (EAN_8 | EAN_13), or
        /// NONE, always yields false.
        /// </summary>
        public bool Validate(BarcodeType barcodeType, string value)
        {
            try
            {
                BarcodeFormat barcodeFormat = MapToZXingBarCodeFormat(barcodeType);

                // The encoded matrix is thrown away. Only whether encode throws matters here.
                new MultiFormatWriter().encode(value, barcodeFormat, 10, 10);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Matches exactly one flag value per case. NONE and any combination of flags fall to the
        /// default branch and throw.
        /// </summary>
        public BarcodeFormat MapToZXingBarCodeFormat(BarcodeType barcodeType)
        {
            switch (barcodeType)
            {
                case BarcodeType.AZTEC:
                    return BarcodeFormat.AZTEC;
                case BarcodeType.CODABAR:
                    return BarcodeFormat.CODABAR;
                case BarcodeType.CODE_39:
                    return BarcodeFormat.CODE_39;
                case BarcodeType.CODE_93:
                    return BarcodeFormat.CODE_93;
                case BarcodeType.CODE_128:
                    return BarcodeFormat.CODE_128;
                case BarcodeType.DATA_MATRIX:
                    return BarcodeFormat.DATA_MATRIX;
                case BarcodeType.EAN_8:
                    return BarcodeFormat.EAN_8;
                case BarcodeType.EAN_13:
                    return BarcodeFormat.EAN_13;
                case BarcodeType.MAXICODE:
                    return BarcodeFormat.MAXICODE;
                case BarcodeType.PDF_417:
                    return BarcodeFormat.PDF_417;
                case BarcodeType.QR_CODE:
                    return BarcodeFormat.QR_CODE;
                case BarcodeType.RSS_14:
                    return BarcodeFormat.RSS_14;
                case BarcodeType.RSS_EXPANDED:
                    return BarcodeFormat.RSS_EXPANDED;
                case BarcodeType.UPC_A:
                    return BarcodeFormat.UPC_A;
                case BarcodeType.UPC_E:
                    return BarcodeFormat.UPC_E;
                case BarcodeType.All_1D:
                    return BarcodeFormat.All_1D;
                case BarcodeType.UPC_EAN_EXTENSION:
                    return BarcodeFormat.UPC_EAN_EXTENSION;
                case BarcodeType.MSI:
                    return BarcodeFormat.MSI;
                case BarcodeType.PLESSEY:
                    return BarcodeFormat.PLESSEY;
                case BarcodeType.IMB:
                    return BarcodeFormat.IMB;
                // INTERLEAVED_2_OF_5 is the one member whose ZXing name differs: it maps to ITF.
                case BarcodeType.INTERLEAVED_2_OF_5:
                    return BarcodeFormat.ITF;
                // Validate depends on this throw to return false for types it cannot map.
                default:
                    throw new Exception("Validator: BarcodeType not unkwnown");
            }
        }
    }
}
