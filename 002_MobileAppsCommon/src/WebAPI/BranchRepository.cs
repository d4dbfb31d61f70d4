/*
 * Fetches the branch list from the mobile web service. It authenticates each request with the
 * credentials stored by a successful login and with the provisioning bearer token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using MobileApps.Common.UIBase;
using PRILALIN.RSB.Mobile.Shared.Dto;
using Xamarin.Forms;

namespace MobileApps.Common.WebAPI
{
	public class BranchRepository : RepositoryBase
	{
		public BranchRepository() 
			: base(new Uri((Application.Current as ApplicationBase).SharedAppSettings.MobileWebserviceEndpoint), false)
        {
        }

		public async Task<List<DtoBranch>> ListBranches()
		{
			return await this.GetAsync<List<DtoBranch>>("api/branch/list");
		}

        protected override void AddAuthenticationHeader()
        {
			// Read on every request, so it reflects the latest login; a null value is interpolated
			// as an empty string.
			var user = (Application.Current as ApplicationBase).SharedAppSettings.UserId;
			var pass = (Application.Current as ApplicationBase).AppSettings.VolatileSettings.PasswordHashed;
			_httpClient.DefaultRequestHeaders.Remove("X-App-User");
			_httpClient.DefaultRequestHeaders.Add("X-App-User", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{pass}")));
		}
    }
}
