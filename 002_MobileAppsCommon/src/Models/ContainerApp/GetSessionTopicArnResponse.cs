/*
 * Adds the topic ARN, read from JSON key "TA", to the response base.
 */
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;

namespace MobileApps.Common.Models.ContainerApp
{
    public class GetSessionTopicArnResponse : AppResponseBase
    {
        [JsonProperty("TA")]
        public string TopicArn { get; set; }
    }
}
