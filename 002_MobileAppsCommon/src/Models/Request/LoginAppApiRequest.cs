/*
 * Login request body whose properties serialize under short JSON keys. Two constructors cover two
 * paths: one for key, preview or username and password logins, where member login is optional, and
 * one for OAuth sign-in. Fields that the chosen constructor does not set keep their defaults, null
 * or false.
 */
using Newtonsoft.Json;
namespace MobileApps.Common.Models.Request
{
	public class LoginAppApiRequest
	{
		[JsonProperty(PropertyName = "AK")]
		public string AuthenticationKey {
			get;
			set;
		}

		[JsonProperty(PropertyName = "ALWC")]
		public bool AppLoadedWithinContainer {
			get;
			set;
		}

		[JsonProperty(PropertyName = "PP")]
		public string PreviewPassword {
			get;
			set;
		}

		[JsonProperty(PropertyName = "U")]
		public string Username {
			get;
			set;
		}

		[JsonProperty(PropertyName = "P")]
		public string Password {
			get;
			set;
		}

		[JsonProperty(PropertyName = "IML")]
		public bool IsMemberLogin {
			get;
			set;
		}

		[JsonProperty(PropertyName = "MPC")]
		public bool MemberPasswordCrypted {
			get;
			set;
		}

		[JsonProperty(PropertyName = "OP")]
		public string OAuthProvider {
			get;
			set;
		}

		[JsonProperty(PropertyName = "OEAT")]
		public string OAuthExternalAccessToken {
			get;
			set;
		}
		[JsonProperty(PropertyName = "AV")]
		public string AppVersion {
			get;
			set;
		}
		[JsonProperty(PropertyName = "DI")]
		public string DeviceIdentifier {
			get;
			set;
		}
		[JsonProperty(PropertyName = "PL")]
		public string Platform {
			get;
			set;
		}
		[JsonProperty(PropertyName = "D")]
		public string Device {
			get;
			set;
		}

		/// <summary>
		/// Credential path: username and password default to null, both flags default to false, and
		/// the OAuth fields stay null. The third string argument is the preview password here but
		/// the app version in the other constructor, so argument order differs between the two
		/// paths.
		/// </summary>
		public LoginAppApiRequest (string authenticationKey, bool appLoadedWithinContainer, string previewPassword,
			string appVersion, string deviceIdentifier, string platform, string device,
			string username = null, string password = null, bool isMemberLogin = false, bool memberPasswordCrypted = false)
		{
			this.AuthenticationKey = authenticationKey;
			this.AppLoadedWithinContainer = appLoadedWithinContainer;
			this.PreviewPassword = previewPassword;
			this.AppVersion = appVersion;
			this.Username = username;
			this.Password = password;
			this.IsMemberLogin = isMemberLogin;
			this.MemberPasswordCrypted = memberPasswordCrypted;
			this.DeviceIdentifier = deviceIdentifier;
			this.Platform = platform;
			this.Device = device;
		}

		/// <summary>
		/// OAuth path: takes the provider and external token, plus an optional password;
		/// PreviewPassword and Username stay null, and MemberPasswordCrypted stays false.
		/// </summary>
		public LoginAppApiRequest (string authenticationKey, bool appLoadedWithinContainer, string appVersion,
			string deviceIdentifier, string platform, string device,
			string oAuthProvider = null, string oAuthExternalAccessToken = null, string password = null)
		{
			this.AuthenticationKey = authenticationKey;
			this.AppLoadedWithinContainer = appLoadedWithinContainer;
			this.AppVersion = appVersion;
			this.OAuthProvider = oAuthProvider;
			this.OAuthExternalAccessToken = oAuthExternalAccessToken;
			this.Password = password;
			// Set unconditionally, so every request built by this constructor is a member login,
			// even when all OAuth arguments are null.
			this.IsMemberLogin = true;
			this.DeviceIdentifier = deviceIdentifier;
			this.Platform = platform;
			this.Device = device;
		}
	}
}
