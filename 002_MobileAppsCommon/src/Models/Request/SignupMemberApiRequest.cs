/*
 * Carries a new member's salutation, names, email, password and birthday under short keys.
 * Birthday is a plain string, so its format is whatever the caller passes. Salutation goes under T
 * here but under S in the purchase request, so keys cannot be copied between types.
 */
using Newtonsoft.Json;

using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.Request
{
    public class SignupMemberApiRequest
    {
        [JsonProperty("T")]
        public Salutation Salutation { get; set; }

        [JsonProperty("FN")]
        public string FirstName { get; set; }

        [JsonProperty("LN")]
        public string LastName { get; set; }

        [JsonProperty("EA")]
        public string EmailAddress { get; set; }

        [JsonProperty("P")]
        public string Password { get; set; }

        [JsonProperty("B")]
        public string Birthday { get; set; }

        public SignupMemberApiRequest(Salutation salutation, string firstName, string lastName, string emailAddress, string password, string birthday)
        {
            Salutation = salutation;
            FirstName = firstName;
            LastName = lastName;
            EmailAddress = emailAddress;
            Password = password;
            Birthday = birthday;
        }
    }
}
