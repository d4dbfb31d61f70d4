using System;

using Newtonsoft.Json;


namespace MobileApps.Common.Models.Request
{
    /// <summary>
    /// Registers or unregisters a device for push messages. The server matches only the short keys.
    /// </summary>
    public class RegisterDeviceEndpointRequest
    {
        // Seriously, not defining these with Json attributes only causes the server side
        // to not recognise them... no idea how default called this method
        // Presumably because the request is being built in an anonymous object
        [JsonProperty(PropertyName = "AK")]
        public Guid AuthenticationKey { get; set; }

        [JsonProperty(PropertyName = "TARN")]
        public string TopicArn { get; set; }

        [JsonProperty(PropertyName = "E")]
        public string Endpoint { get; set; }

        [JsonProperty(PropertyName = "P")]
        public string Platform { get; set; }

        [JsonProperty(PropertyName = "D")]
        public string Device { get; set; }

        [JsonProperty(PropertyName = "CA")]
        public bool IsContainerApp { get; set; }

        [JsonProperty(PropertyName = "IWCA")]
        public bool IsWithinContainerApp { get; set; }

        /// <summary>
        /// Defaults to false so an ordinary call registers. Key "U" must match the server.
        /// </summary>
        [JsonProperty(PropertyName = "U")]
        public bool Deregister { get; set; } = false;

        /// <summary>
        /// The same request with deregister set removes the endpoint. The constructor assigns every
        /// field, so the property default above only applies to objects built without this
        /// constructor.
        /// </summary>
        public RegisterDeviceEndpointRequest(Guid authenticationKey, string topicArn, string endpoint, string platform, string device, bool isContainerApp, bool isWithinContainerApp, bool deregister = false)
        {
            AuthenticationKey = authenticationKey;
            TopicArn = topicArn;
            Endpoint = endpoint;
            Platform = platform;
            Device = device;
            IsContainerApp = isContainerApp;
            Deregister = deregister;
            IsWithinContainerApp = isWithinContainerApp;
        }
    }
}
