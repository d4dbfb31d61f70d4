using PRILALIN.RSB.Mobile.Shared.Dto;

namespace PRILALIN.RSB.Mobile.Shared.Request
{
    /// <summary>
    /// Print job for the RSB print service; MachineName names the printer's workplace.
    /// </summary>
    public class PrintRequest
    {
        public string DocType { get; set; }
        public GtinCopy[] GTINs { get; set; }
        public string MachineName { get; set; }
        public string OperatorName { get; set; }
        public int? ShopNumber { get; set; }
    }
}
