/*
 * Holds what successful provisioning returns: a token, a signing key, an HSM Guid, an environment
 * name, and a string-to-string configuration map.
 */
using System;
using System.Collections.Generic;

namespace PRILALIN.HSM.Mobile.Shared.Response
{
    public class ProvisioningSuccessData
    {
        public string Token { get; set; }
        public string SigningKey { get; set; }
        public Guid HsmGuid { get; set; }
        public string HsmEnvironment { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
    }
}
