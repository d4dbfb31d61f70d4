namespace MobileApps.Common.Models.Maps
{
    /// <summary>
    /// Bounding box of a route. Either corner may be null if the JSON omits it.
    /// </summary>
    public class Bounds
    {
        /****************************************/
        /* Northeast corner of the bounds	*/
        /****************************************/
        public Northeast northeast { get; set; }
        /****************************************/
        /* Southwest corner of the bounds */
        /****************************************/
        public Southwest southwest { get; set; }
    }
}
