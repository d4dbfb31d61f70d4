/*
 * Holds a distance as display text and an integer value, with the same shape as Distance but as a
 * separate type.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Distance2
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
