using System;

namespace PRILALIN.Mobile.Platform.Scanner.Common
{
    /// <summary>
    /// Set of barcode kinds the settings allow for a target domain. The bits are those of
    /// BarcodeType in PRILALIN.Mobile.Platform.Scanner.Common; the server sends the int.
    /// </summary>
    [Flags]
    public enum BarcodeTypes
    {
        NONE = 0,
        AZTEC = 1,
        CODABAR = 2,
        CODE_39 = 4,
        CODE_93 = 8,
        CODE_128 = 16,
        DATA_MATRIX = 32,
        EAN_8 = 64,
        EAN_13 = 128,
        INTERLEAVED_2_OF_5 = 256,
        MAXICODE = 512,
        PDF_417 = 1024,
        QR_CODE = 2048,
        RSS_14 = 4096,
        RSS_EXPANDED = 8192,
        UPC_A = 16384,
        UPC_E = 32768,
        All_1D = 65536,
        UPC_EAN_EXTENSION = 131072,
        MSI = 262144,
        PLESSEY = 524288,
        IMB = 1048576,
        /// <summary>
        /// The kind used when no domain sets any: Code 128.
        /// </summary>
        Code = CODE_128,
    }
}
