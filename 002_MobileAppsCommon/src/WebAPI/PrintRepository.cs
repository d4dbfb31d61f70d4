/*
 * Sends label print jobs to the mobile web service. Each job carries the given workplace name, the
 * logged-in operator and the branch number from the settings. Requests carry the credential header
 * stored at login and the provisioning bearer token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using MobileApps.Common.UIBase;
using PRILALIN.RSB.Mobile.Shared.Dto;
using PRILALIN.RSB.Mobile.Shared.Request;
using Xamarin.Forms;

namespace MobileApps.Common.WebAPI
{
	public class PrintRepository : RepositoryBase
	{
		private readonly string _workplaceName;

		public PrintRepository(string workplaceName) 
			: base(new Uri((Application.Current as ApplicationBase).SharedAppSettings.MobileWebserviceEndpoint), false)
		{
			_workplaceName = workplaceName;
		}


		public async Task<bool> PrintLabels(List<GtinCopy> labels)
		{
			// A null or empty list sends nothing and reports success.
			if(labels != null && labels.Count > 0)
			{
				var printRequest = new PrintRequest()
				{
					DocType = "",
					GTINs = labels.ToArray(),
					MachineName = _workplaceName,
					OperatorName = (Application.Current as ApplicationBase)?.AuthenticatedUserName,
					ShopNumber = (Application.Current as ApplicationBase)?.SharedAppSettings.BranchNumber
				};
				// Returns true on any 2xx response; any other outcome throws instead of returning
				// false.
				return await this.PostAsync("api/printing/print", printRequest);
			}

			return true;
		}

		protected override void AddAuthenticationHeader()
		{
			// Rebuilt before each request from the values stored by
			// AuthenticationRepository.Authenticate.
			var user = (Application.Current as ApplicationBase).SharedAppSettings.UserId;
			var pass = (Application.Current as ApplicationBase).AppSettings.VolatileSettings.PasswordHashed;
			_httpClient.DefaultRequestHeaders.Remove("X-App-User");
			_httpClient.DefaultRequestHeaders.Add("X-App-User", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{pass}")));
		}
	}
}
