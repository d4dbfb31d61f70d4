/*
 * Groups label printer options under an integer Id, each option typed by one of the enums below.
 * Every enum numbers its named choices from zero and sets Unknown to 99, so an integer form of any
 * value depends on these exact numbers.
 */
namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoLabelPrinterSettings
    {
        public int Id { get; set; }
        public DtoLabelStackBehavior LabelStackBehavior { get; set; }
        public DtoViewAfterPrinting ViewAfterPrinting { get; set; }
        public DtoViewBarcodeCapture ViewBarcodeCapture { get; set; }
        public DtoPrimaryButtonBarcodeCapture PrimaryButtonBarcodeCapture { get; set; }
        public DtoLabelScanMode LabelScanMode { get; set; }
    }

    public enum DtoLabelStackBehavior
    {
        /// <summary>
        /// Zero is an enum's default, so a settings object that never sets LabelStackBehavior reads
        /// as SplitSameBarcode, not Unknown.
        /// </summary>
        SplitSameBarcode = 0,
        GroupSameBarcodes = 1,
        Unknown = 99
    }
    public enum DtoViewAfterPrinting
    {
        BarcodeCapture = 0,
        StartPage = 1,
        Unknown = 99
    }
    
    public enum DtoViewBarcodeCapture
    {
        ScanLabelAndConfirm = 0,
        ScanLabelAndPrint = 1,
        EnterLabelAndPrint = 2,
        Unknown = 99
    }

    public enum DtoPrimaryButtonBarcodeCapture
    {
        PrintLabel = 0,
        AddLabelToLabelStack = 1,
        Unknown = 99
    }

    public enum DtoLabelScanMode
    {
        Auto = 0,
        Manual = 1,
        Unknown = 99
    }
}
