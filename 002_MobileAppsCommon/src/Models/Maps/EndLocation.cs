/*
 * Latitude and longitude of an end point as doubles; unlike EndLocation2, it does not derive from
 * Coordinates.
 */
namespace MobileApps.Common.Models.Maps
{
    public class EndLocation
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
