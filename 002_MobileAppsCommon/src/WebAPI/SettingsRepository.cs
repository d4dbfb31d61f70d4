/*
 * Fetches the mobile settings from a server whose address the caller supplies. It sends the stored
 * login credentials and the provisioning bearer token with the request.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using MobileApps.Common.UIBase;
using PRILALIN.HSM.Mobile.Shared.Models;
using Xamarin.Forms;

namespace MobileApps.Common.WebAPI
{
	public class SettingsRepository : RepositoryBase
	{
		public SettingsRepository(string hsmIp)
			: base(new Uri(hsmIp), false)
		{
		}

		public async Task<DtoMobileSettings> GetMobileSettings()
		{
			return await GetAsync<DtoMobileSettings>("api/mobile/getsettings");
		}

		protected override void AddAuthenticationHeader()
		{
			var user = (Application.Current as ApplicationBase).SharedAppSettings.UserId;
			var pass = (Application.Current as ApplicationBase).AppSettings.VolatileSettings.PasswordHashed;
			// Removal first keeps a single header value when this instance is used more than once.
			_httpClient.DefaultRequestHeaders.Remove("X-App-User");
			_httpClient.DefaultRequestHeaders.Add("X-App-User", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{pass}")));
		}
	}
}
