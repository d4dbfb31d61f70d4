/*
 * Adds an app-deleted message, serialized as JSON key "M", to the container client request.
 */
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class AppDeleteRequest : ContainerClientRequest
    {
        [JsonProperty(PropertyName = "M")]
        public string AppDeletedMessage { get; set; }
    }
}
