/*
 * Talks to the device management server without a bearer token: it checks reachability, lists
 * systems and provisions this device. A successful provisioning validates the returned JWT against
 * a signing certificate and keeps the token and its configuration in static fields shared by all
 * instances. It also stores the system, the endpoint and the key in ConnectivitySettings and sets
 * the web service endpoint from the configuration. The token handler in RepositoryBase reads
 * ValidToken before each request and calls RequestDeviceProvisioning again once the token has
 * expired.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using MobileApps.Common.Settings;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI.Exceptions;
using PRILALIN.HSM.Mobile.Shared.Request;
using PRILALIN.HSM.Mobile.Shared.Response;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApps.Common.WebAPI
{
	public class ProvisioningRepository : RepositoryBase
	{
		#region Token-Repo-Implementation
		/// <summary>
		/// Static, so a token obtained by any instance serves every token-using client until it
		/// expires.
		/// </summary>
		private static string _tokenString = null;
		private static SecurityToken _token = null;
		private static Dictionary<string, string> _configuration = null;
		/// <summary>
		/// Stays null for the address-taking constructor, so that path accepts the key sent by the
		/// server.
		/// </summary>
		private readonly string _trustedSigningKey;

		public ProvisioningRepository() : base(new Uri(ConnectivitySettings.MobileDeviceManagementEndpoint), true)
		{
			if (string.IsNullOrWhiteSpace(ConnectivitySettings.MobileDeviceManagementEndpoint))
				throw new ArgumentException("ProvisioningRepository muss mit Server-IP gerufen werden, wenn diese noch nicht bekannt ist!");
			// Renewing the stored provisioning accepts only the signing key pinned when it was made.
			_trustedSigningKey = ConnectivitySettings.SigningKey;
		}

		public ProvisioningRepository(string hsmIp) : base(new Uri(hsmIp), true)
		{
		}

		/// <summary>
		/// Returns the provisioning token, if it is available and valid.
		/// Returns NULL otherwise.
		/// </summary>
		public static string ValidToken => _token == null || _token.ValidTo.CompareTo(DateTime.UtcNow) < 0 ? null : _tokenString;

		/// <summary>
		/// Returns the data of a field in the configuration token, if present.
		/// Return NULL otherwise
		/// </summary>
		/// <param name="key">Field to return</param>
		/// <returns>Value of field key or NULL</returns>
		public static string GetConfiguration(string key)
		{
			// Null before any successful provisioning and while a provisioning request is under
			// way.
			if (_configuration == null)
				return null;

			// Tries the exact key, then its lowercase form, then its uppercase form, so a key
			// stored in any other mixed case is not found.
			if (_configuration.ContainsKey(key))
				return _configuration[key];

			if (_configuration.ContainsKey(key.ToLower()))
				return _configuration[key.ToLower()];

			if (_configuration.ContainsKey(key.ToUpper()))
				return _configuration[key.ToUpper()];

			return null;
		}

		public async Task<bool> CanConnectToDeviceManagement()
		{
			try
			{
				// Thirty seconds, the same limit the base constructor already sets.
				_httpClient.Timeout = TimeSpan.FromSeconds(30);
				// The random path segment makes each ping URL different.
				var result = await this.GetAsync($"api/mobile/ping/{new Random().Next()}");
				// Success stores the base address as the known endpoint for the parameterless
				// constructor.
				if(result)
				{
					ConnectivitySettings.MobileDeviceManagementEndpoint = _httpClient.BaseAddress.ToString();
					return true;
				}
			}
			catch (ServerErrorException e)
			{
				// 10404 means the server answered with 404, which still shows it is reachable.
				if (e.ErrorCode == 10404)
				{
					ConnectivitySettings.MobileDeviceManagementEndpoint = _httpClient.BaseAddress.ToString();
					return true;
				}
				throw;
			}
			catch(Exception)
			{}

			// Reached when the ping failed in any other way, including NoConnectionException,
			// which is swallowed here.
			return false;
		}

		public async Task<List<KeyValuePair<string, string>>> QuerySystems()
		{
			return await this.GetAsync<List<KeyValuePair<string, string>>>("api/mobile/systems");
		}

		public async Task<ProvisioningResult> RequestDeviceProvisioning(string systemTID, string systemName)
		{
			var provRequest = new ProvisioningRequest()
			{
				AppID = AppInfo.PackageName,
				DeviceID = ConnectivitySettings.DeviceIdentifier,
				SystemTID = systemTID,
				DeviceName = DeviceInfo.Name,
				DeviceModel = DeviceInfo.Model,
				DeviceKind = DeviceInfo.Idiom.ToString(),
				DeviceManufacturer = DeviceInfo.Manufacturer,
				OSVersion = DeviceInfo.VersionString,
				Platform = DeviceInfo.Platform.ToString()
			};

			// Cleared first, so a failed or rejected provisioning leaves no configuration from an
			// earlier run.
			_configuration = null;
			var result = await this.PostAsync<ProvisioningResponse>("api/mobile/provisioning", provRequest);
			if (result.Success)
			{
				var data = result.SuccessData;
				var providedToken = data.Token;
				// A provisioning started at an address pins the key its server sends.
				var signingKey = _trustedSigningKey ?? data.SigningKey;
				// The key is a base64-encoded X.509 certificate whose public key checks the token
				// signature.
				var providedSigningKey = new X509SecurityKey(new X509Certificate2(Convert.FromBase64String(signingKey)));
				var handler = new JwtSecurityTokenHandler();
				if (handler.CanValidateToken)
				{
					SecurityToken validatedToken;
					try
					{
						// Issuer and audience must both be "HSM", the lifetime must be current and
						// the signature must match the chosen key.
						handler.ValidateToken(providedToken, new TokenValidationParameters()
						{
							ValidateIssuer = true,
							ValidateAudience = true,
							ValidateLifetime = true,
							ValidateIssuerSigningKey = true,
							ValidIssuer = "HSM",
							ValidAudience = "HSM",
							IssuerSigningKey = providedSigningKey
						}, out validatedToken);
					}
					catch (SecurityTokenException e)
					{
						// A rejected token returns its message and keeps the previous token and
						// settings unchanged.
						return new ProvisioningResult() {Success = false, ErrorMessage = e.Message};
					}

					// From here ValidToken returns this token until its ValidTo time passes.
					_tokenString = providedToken;
					_token = validatedToken;

					ConnectivitySettings.SystemTID = systemTID;
					ConnectivitySettings.SystemName = systemName;
					ConnectivitySettings.MobileDeviceManagementEndpoint = _httpClient.BaseAddress.ToString();
					// Pins the key used, so later renewals through the parameterless constructor
					// accept only this key.
					ConnectivitySettings.SigningKey = signingKey;

					string hsmGuid = data.HsmGuid.ToString(); //zzgl. bis jetzt ungenutzt!
					string env = data.HsmEnvironment; //zzgl. bis jetzt ungenutzt!
					// The configuration is set before the lookup on the next line, which reads it.
					_configuration = data.Configuration;

					(Xamarin.Forms.Application.Current as ApplicationBase).SharedAppSettings.MobileWebserviceEndpoint = GetConfiguration("RSB.MobileAddin.MobileAppServicesEndpoint");

					return new ProvisioningResult() {Success = true};
				}
			}
			else
			{
				// A missing error body yields error code 0 and a null message.
				var error = result.ErrorData;
				return new ProvisioningResult()
				{
					Success = false,
					ErrorCode = error?.ErrorCode ?? 0,
					ErrorMessage = error?.Message
				};
			}

			// Reached when the handler cannot validate tokens.
			return new ProvisioningResult() {Success = false};
		}

		/// <summary>
		/// Empty because these endpoints are called without credentials.
		/// </summary>
		protected override void AddAuthenticationHeader()
		{
		}
		#endregion
	}
}
