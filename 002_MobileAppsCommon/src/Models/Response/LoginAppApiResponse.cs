/*
 * Holds the reply to a login. Token fields come under lower-case keys such as access_token,
 * token_type and expires_in, followed by app settings for title, colours, fonts, images and
 * startup login prompts, then the member's contact details, sharing texts and book-now links.
 * Error and ErrorDescription are strings kept apart from the inherited Errors list, and Success
 * reads only that list, so a reply that fills in only error still leaves Success true.
 * CryptedPassword uses its own name as its key, and MemberLoggedIn is left out of the JSON.
 */
using Newtonsoft.Json;

using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.Response
{
    public class LoginAppApiResponse : AppResponseBase
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// A whole number read as given; it is zero when the key is absent.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("userName")]
        public string Username { get; set; }

        /// <summary>
        /// The .issued and .expires keys begin with a dot and are kept as raw strings, not parsed
        /// into dates.
        /// </summary>
        [JsonProperty(".issued")]
        public string IssuedAt { get; set; }

        [JsonProperty(".expires")]
        public string ExpiresAt { get; set; }

        [JsonProperty("appKey")]
        public string ApplicationKey { get; set; }

        [JsonProperty("appLoggingLevel")]
        public AppLoggingLevel AppLoggingLevel { get; set; }

        [JsonProperty("appTitle")]
        public string AppTitle { get; set; }

        [JsonProperty("vendorName")]
        public string VendorName { get; set; }

        [JsonProperty("backgroundColour")]
        public string BackgroundColour { get; set; }

        [JsonProperty("backgroundColourDark")]
        public string BackgroundColourDark { get; set; }

        [JsonProperty("tileFontColour")]
        public string TileFontColour { get; set; }

        [JsonProperty("tileFontFace")]
        public string TileFontFace { get; set; }

        [JsonProperty("reservationsPhone")]
        public string ReservationsPhone { get; set; }

        [JsonProperty("promptLoginOnStartup")]
        public bool PromptLoginOnStartup { get; set; }

        [JsonProperty("promptLoginOnStartupAllowSkip")]
        public bool PromptLoginOnStartupAllowSkip { get; set; }

        [JsonProperty("vendorLogoImageUrl")]
        public string VendorLogoImageUrl { get; set; }

        [JsonProperty("loginBackdropImageUrl")]
        public string LoginBackdropImageUrl { get; set; }

        [JsonProperty("memberNotFound")]
        public bool MemberNotFound { get; set; }

        [JsonProperty("memberCryptedPassword")]
        public string MemberCryptedPassword  { get; set; }

        [JsonProperty("contactSalutation")]
        public Salutation ContactSalutation { get; set; }

        [JsonProperty("contactFirstName")]
        public string ContactFirstName { get; set; }

        [JsonProperty("contactLastName")]
        public string ContactLastName { get; set; }

        [JsonProperty("contactPhoneNumber")]
        public string ContactPhoneNumber { get; set; }

        [JsonProperty("contactPostcode")]
        public string ContactPostcode { get; set; }

        [JsonProperty("snsTopicArn")]
        public string AmazonSnsTopicArn { get; set; }

        [JsonProperty("appShareUrl")]
        public string AppShareUrl { get; set; }

        [JsonProperty("shareAppFromVendorText")]
        public string ShareAppFromVendorText { get; set; }

        [JsonProperty("shareAppFromCustomerText")]
        public string ShareAppFromCustomerText { get; set; }

        [JsonProperty("booknowUrl")]
        public string BookNowUrl { get; set; }

        /// <summary>
        /// The method and referer for the book-now link are plain strings passed on unchanged.
        /// </summary>
        [JsonProperty("booknowUrlMethod")]
        public string BookNowUrlMethod { get; set; }

        [JsonProperty("booknowUrlReferer")]
        public string BookNowUrlReferer { get; set; }

        /// <summary>
        /// With no JsonProperty, Json.NET uses the name CryptedPassword as its key; it starts null
        /// and stays null unless that key is present or code sets it.
        /// </summary>
        public string CryptedPassword { get; set; } = null;

        [JsonProperty("isFirstLogin")]
        public bool IsFirstLogin { get; set; }

        [JsonProperty("leftMenuItemVisible")]
        public bool LeftMenuItemVisible { get; set; }

        [JsonProperty("leftMenuItemTitle")]
        public string LeftMenuItemTitle { get; set; }

        [JsonProperty("leftMenuItemImageUrl")]
        public string LeftMenuItemImageUrl { get; set; }

        [JsonProperty("leftMenuItemLinkUrl")]
        public string LeftMenuItemLinkUrl { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of JSON in both directions, so it is false after reading and
        /// only code can set it.
        /// </summary>
        [JsonIgnore]
        public bool MemberLoggedIn { get; set; }

    }
}
