/*
 * Holds a duration both as display text and as an integer value, with the same shape as Duration2.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Duration
    {
        /****************************************/
        /* Duration short description	*/
        /****************************************/
        public string text { get; set; }
        /****************************************/
        /* Duration short value */
        /****************************************/
        public int value { get; set; }
    }
}
