/*
 * Request for a session topic ARN, filled by the constructor and serialized under short JSON keys.
 */
using System;

using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.ContainerApp
{
	public class GetSessionTopicArnRequest
    {
		public GetSessionTopicArnRequest (string accessToken, Guid appUniqueID, SessionTopicType type)
        {
			AccessToken = accessToken;
			AppUniqueID = appUniqueID;
			Type = type;
        }

		[JsonProperty("AT")]
		public string AccessToken { get; set; }

		[JsonProperty("AUID")]
		public Guid AppUniqueID { get; set; }

		/// <summary>
		/// Get-only, so only the constructor sets it.
		/// </summary>
		[JsonProperty("T")]
		public SessionTopicType Type { get; }
	}
}
