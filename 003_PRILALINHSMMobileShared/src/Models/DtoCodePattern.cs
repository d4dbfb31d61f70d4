/*
 * Holds one code pattern as data: a priority, regex text, and prefix and suffix strings.
 */
namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoCodePattern
    {
        public int Prio { get; set; }
        public string Regex { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
    }
}
