/*
 * Holds the app's key, title and authorisation, the login state and the member's profile details,
 * stored through Json.NET under short keys. A property can be renamed without losing stored data,
 * but changing a key makes existing data unreadable.
 */
using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models
{
    public class AppSetting
    {
        // App type
        [JsonProperty("AK")]
        public string ApplicationKey { get; set; }

        [JsonProperty("IA")]
        public bool IsAuthorised { get; set; }

        [JsonProperty("AT")]
        public string AppTitle { get; set; }

        [JsonProperty("IL")]
        public bool IsLoggedIn { get; set; }

        [JsonProperty("LT")]
        public string LoginType { get; set; }

        // These exist only if login type is OAuth
        [JsonProperty("OP")]
        public string OAuthProvider { get; set; }

        [JsonProperty("OEAT")]
        public string OAuthExternalAccessToken { get; set; }

        [JsonProperty("U")]
        public string Username { get; set; }

        [JsonProperty("CP")]
        public string CryptedPassword { get; set; }

        // Profile Details
        [JsonProperty("MS")]
        public Salutation MemberSalutation { get; set; }

        [JsonProperty("MFN")]
        public string MemberFirstName { get; set; }

        [JsonProperty("MLN")]
        public string MemberLastName { get; set; }

        [JsonProperty("MPN")]
        public string MemberPhoneNumber { get; set; }

        [JsonProperty("MP")]
        public string MemberPostcode { get; set; }


        public AppSetting(string applicationKey, bool isAuthorised, string appTitle)
        {
            ApplicationKey = applicationKey;
            IsAuthorised = isAuthorised;
            AppTitle = appTitle;
        }

        /// <summary>
        /// Json.NET can create the object with this constructor before filling properties from the
        /// keys; the other constructor sets only the first three.
        /// </summary>
        public AppSetting()
        {}

        /// <summary>
        /// Leaves out the password and profile fields; after only the three-argument constructor it
        /// gives e.g. "Title, IsLoggedIn: False, LoginType: , Username: ".
        /// </summary>
        public override string ToString()
        {
            return $"{AppTitle}, {nameof(IsLoggedIn)}: {IsLoggedIn}, {nameof(LoginType)}: {LoginType}, {nameof(Username)}: {Username}";
        }

    }
}
