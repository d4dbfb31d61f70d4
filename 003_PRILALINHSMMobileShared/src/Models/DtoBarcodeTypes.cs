using PRILALIN.Mobile.Platform.Scanner.Common;

namespace PRILALIN.HSM.Mobile.Shared.Models
{
    /// <summary>
    /// Binds a target domain to one barcode kind.
    /// </summary>
    public class DtoBarcodeTypes
    {
        public string TargetDomain { get; set; }
        public BarcodeTypeId BarcodeTypes { get; set; }
    }
}
