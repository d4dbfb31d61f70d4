namespace PRILALIN.RSB.Mobile.Shared.Dto
{
    /// <summary>
    /// One label to print: the article's GTIN and how many copies.
    /// </summary>
    public class GtinCopy
    {
        public string Gtin { get; set; }
        public int Copies { get; set; }
    }
}
