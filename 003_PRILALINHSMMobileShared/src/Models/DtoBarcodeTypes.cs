using PRILALIN.Mobile.Platform.Scanner.Common;

namespace PRILALIN.HSM.Mobile.Shared.Models
{
    /// <summary>
    /// Binds a target domain to the set of barcode kinds allowed for it.
    /// </summary>
    public class DtoBarcodeTypes
    {
        public string TargetDomain { get; set; }
        public BarcodeTypes BarcodeTypes { get; set; }
    }
}
