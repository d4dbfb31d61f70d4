namespace PRILALIN.RSB.Mobile.Shared.Dto
{
    /// <summary>
    /// A branch (shop) as the RSB service lists it.
    /// </summary>
    public class DtoBranch
    {
        public int Number { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// The picker shows this text.
        /// </summary>
        public override string ToString() => $"{Text} ({Number})";
    }
}
