/*
 * Latitude and longitude of a bounds corner as doubles; same shape as Northeast, but a distinct
 * type.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Southwest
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
