/*
 * Latitude and longitude of a bounds corner as doubles; same shape as Southwest, but a distinct
 * type.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Northeast
    {
        /****************************************/
        /* Location latitude*/
        /****************************************/
        public double lat { get; set; }
        /****************************************/
        /* Location longitude */
        /****************************************/
        public double lng { get; set; }
    }
}
