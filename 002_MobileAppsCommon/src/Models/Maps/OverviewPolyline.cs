/*
 * Holds a route polyline as one points string, same shape as Polyline.
 */
namespace MobileApps.Common.Models.Maps
{
    public class OverviewPolyline
    {
        /****************************************/
        /* Location polyline	*/
        /****************************************/
        public string points { get; set; }
    }
}
