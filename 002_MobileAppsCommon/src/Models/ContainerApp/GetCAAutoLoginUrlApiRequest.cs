/*
 * Request for an auto-login URL, carrying credentials and a device identifier set by the
 * constructor; with no JsonProperty attributes, property names serialize unchanged.
 */
namespace MobileApps.Common.Models.ContainerApp
{
    public class GetCAAutoLoginUrlApiRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceIdentifier { get; set; }

        public GetCAAutoLoginUrlApiRequest (string username, string password, string deviceIdentifier)
        {
            Username = username;
            Password = password;
            DeviceIdentifier = deviceIdentifier;
        }
    }
}
