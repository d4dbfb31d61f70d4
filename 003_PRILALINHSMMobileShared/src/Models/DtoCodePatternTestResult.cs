/*
 * Holds the outcome of testing one pattern: its priority, a match flag, and result and status
 * text.
 */
namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoCodePatternTestResult
    {
        public int Prio { get; set; }
        public bool IsMatch { get; set; }
        public string Result { get; set; }
        public string Status { get; set; }
    }
}
