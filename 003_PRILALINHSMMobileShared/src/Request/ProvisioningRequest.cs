/*
 * Holds the fields of a provisioning request: the app id, a Guid device id, SystemTID, and device
 * name, model, kind, manufacturer, OS version and platform strings.
 */
using System;

namespace PRILALIN.HSM.Mobile.Shared.Request
{
    public class ProvisioningRequest
    {
        public string AppID { get; set; }
        public Guid DeviceID { get; set; }
        public string SystemTID { get; set; }
        public string DeviceName { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceKind { get; set; }
        public string DeviceManufacturer { get; set; }
        public string OSVersion { get; set; }
        public string Platform { get; set; }
    }
}
