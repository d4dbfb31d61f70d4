/*
 * Holds the decoded text of one scanned barcode together with its symbology.
 */
namespace PRILALIN.Mobile.Platform.Scanner.Common
{
    public class BarcodeScanResult
    {
        public string BarcodeData { get; set; }

        public BarcodeType BarcodeType { get; set; }
    }
}
