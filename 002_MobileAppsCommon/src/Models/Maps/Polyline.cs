/*
 * Holds one polyline as a points string; same shape as OverviewPolyline, separate type.
 */
namespace MobileApps.Common.Models.Maps
{
    public class Polyline
    {
        /****************************************/
        /* Location polyline	*/
        /****************************************/
        public string points { get; set; }
    }
}
