/*
 * Holds a distance both as display text and as an integer value, with the same shape as Distance2.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Distance
    {
        /****************************************/
        /* Distance short description	*/
        /****************************************/
        public string text { get; set; }
        /****************************************/
        /* Distance short value */
        /****************************************/
        public int value { get; set; }
    }
}
