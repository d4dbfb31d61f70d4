/*
 * Logs a user in against the mobile web service by sending the user ID and the SHA-256 hash of the
 * password in the X-App-User header. When the server answers with a non-blank name, the user ID,
 * the hash and that name go into the application settings. The other repositories later rebuild
 * the same header from those stored values.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI.Exceptions;
using Xamarin.Forms;

namespace MobileApps.Common.WebAPI
{
    public class AuthenticationRepository : RepositoryBase
    {
        public AuthenticationRepository()
            :base(new Uri((Application.Current as ApplicationBase).SharedAppSettings.MobileWebserviceEndpoint), false)
        {
        }

        public async Task<bool> Authenticate(string user, string pass)
        {
            // Headers.Add appends rather than replaces, so the old value is removed first to keep
            // exactly one X-App-User value on this client.
            _httpClient.DefaultRequestHeaders.Remove("X-App-User");
            string hashPass = GetPasswordHashed(pass);
            _httpClient.DefaultRequestHeaders.Add("X-App-User", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{hashPass}")));
            // If the current application is not an ApplicationBase, no request is sent and the
            // result is false.
            if(Application.Current is ApplicationBase app)
            {
                // Server, connection and decoding errors from GetAsync propagate to the caller;
                // only a blank or null name yields false.
                string name = await this.GetAsync<string>($"api/auth/login");
                if (!string.IsNullOrWhiteSpace(name))
                {
                    app.SharedAppSettings.UserId = user;
                    app.AppSettings.VolatileSettings.PasswordHashed = hashPass;
                    app.AuthenticatedUserName = name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Left empty because Authenticate sets the header itself, and GetAsync calls this before
        /// sending.
        /// </summary>
        protected override void AddAuthenticationHeader()
        {
        }

        private string GetPasswordHashed(string password)
        {
            using(HashAlgorithm algo = SHA256.Create())
            {
                // A null password is hashed as an empty string.
                var hash = algo.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                return GetStringFromHash(hash);
            }
        }

        private string GetStringFromHash(byte[] hash)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in hash)
            {
                // Each byte becomes two uppercase hex digits, so the 32-byte SHA-256 hash gives a
                // 64-character string.
                result.Append(b.ToString("X2"));
            }
            return result.ToString();
        }
    }
}
