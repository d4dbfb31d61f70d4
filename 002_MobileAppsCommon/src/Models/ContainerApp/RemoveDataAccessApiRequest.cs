/*
 * Request naming, through the constructor, the application key whose data access is removed, sent
 * as JSON key "AK".
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class RemoveDataAccessApiRequest
    {
        [JsonProperty(PropertyName = "AK")]
        public string ApplicationKey { get; set; }

        public RemoveDataAccessApiRequest (string applicationKey)
        {
            ApplicationKey = applicationKey;
        }
    }
}
