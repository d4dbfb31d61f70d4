/*
 * Lists the barcode symbologies as bit flags, so one value can name several types at once. Each
 * Description attribute gives a display name for its type.
 */
using System;
using System.ComponentModel;

namespace PRILALIN.Mobile.Platform.Scanner.Common
{
    /// <summary>
    /// Every member except NONE has its own power-of-two bit, so values can be combined with |. For
    /// example, EAN_8 | EAN_13 is 64 | 128 = 192.
    /// </summary>
    [Flags]
    public enum BarcodeType
    {
        [Description("None")] NONE = 0,
        [Description("Aztec")] AZTEC = 1,
        [Description("Codabar")] CODABAR = 2,
        [Description("Code 39")] CODE_39 = 4,
        [Description("Code 93")] CODE_93 = 8,
        [Description("Code 128")] CODE_128 = 16,
        [Description("Datamatrix")] DATA_MATRIX = 32,
        [Description("EAN 8")] EAN_8 = 64,
        [Description("EAN 13")] EAN_13 = 128,
        [Description("Interleaved 2 of 5")] INTERLEAVED_2_OF_5 = 256,
        [Description("Maxicode")] MAXICODE = 512,
        [Description("PDF 417")] PDF_417 = 1024,
        [Description("QR Code")] QR_CODE = 2048,
        [Description("RSS 14")] RSS_14 = 4096,
        [Description("RSS Expand")] RSS_EXPANDED = 8192,
        [Description("UPC A")] UPC_A = 16384,
        [Description("UPC E")] UPC_E = 32768,
        /// <summary>
        /// All_1D is a separate bit of its own. It is not the union of the one-dimensional members
        /// above.
        /// </summary>
        [Description("All 1D")] All_1D = 65536,
        [Description("UPC EAN Extension")] UPC_EAN_EXTENSION = 131072,
        [Description("MSI")] MSI = 262144,
        [Description("Plessey")] PLESSEY = 524288,
        [Description("IMB")] IMB = 1048576,
    }
}
