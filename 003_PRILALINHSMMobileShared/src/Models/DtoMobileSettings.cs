/*
 * Bundles mobile settings: a list of code patterns, a list of per-domain barcode type bindings,
 * and one label printer settings object.
 */
using System.Collections.Generic;

namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoMobileSettings
    {
        public List<DtoCodePattern> CodePattern { get; set; }
        public List<DtoBarcodeTypes> BarcodeTypes { get; set; }
        public DtoLabelPrinterSettings LabelPrinterSettings { get; set; }
    }
}
