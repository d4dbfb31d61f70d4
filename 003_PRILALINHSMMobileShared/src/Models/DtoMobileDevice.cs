/*
 * Describes a mobile device by id and name, with the list of apps registered to it.
 */
using System.Collections.Generic;

namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoMobileDevice
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public List<DtoRegisteredApp> RegisteredApps { get; set; }
    }
}
