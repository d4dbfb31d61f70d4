/*
 * Holds a duration as display text and an integer value, with the same shape as Duration but as a
 * separate type.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Duration2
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
