/*
 * Carries an offer purchase: the offer id, quantity, the buyer's salutation and contact details,
 * email and password, each under a short JSON key.
 */
using Newtonsoft.Json;
using System;

using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models.Request
{
    public class PurchaseOfferApiRequest
    {
        [JsonProperty("OUID")]
        public Guid OfferUniqueID { get; set; }

        /// <summary>
        /// Passed through as given; nothing here enforces a range, so zero or negative values go
        /// out unchanged.
        /// </summary>
        [JsonProperty("Q")]
        public int Quantity { get; set; }

        [JsonProperty("S")]
        public Salutation Salutation { get; set; }

        [JsonProperty("CFN")]
        public string ContactFirstName { get; set; }

        [JsonProperty("CLN")]
        public string ContactLastName { get; set; }

        [JsonProperty("CPN")]
        public string ContactPhoneNumber { get; set; }

        /// <summary>
        /// Here CP holds the postcode, while the same key means other things in other types, so
        /// keys are unique only within one class.
        /// </summary>
        [JsonProperty("CP")]
        public string ContactPostcode { get; set; }

        [JsonProperty("EA")]
        public string EmailAddress { get; set; }

        [JsonProperty("P")]
        public string Password { get; set; }

        /// <summary>
        /// Takes all nine values in order; swapping two string arguments still compiles but sends
        /// the data under the wrong keys.
        /// </summary>
        public PurchaseOfferApiRequest(Guid offerUniqueId, int quantity, Salutation salutation, string contactFirstName, string contactLastName, string contactPhoneNumber, string contactPostcode, string emailAddress, string password)
        {
            OfferUniqueID = offerUniqueId;
            Quantity = quantity;
            Salutation = salutation;
            ContactFirstName = contactFirstName;
            ContactLastName = contactLastName;
            ContactPhoneNumber = contactPhoneNumber;
            ContactPostcode = contactPostcode;
            EmailAddress = emailAddress;
            Password = password;
        }
    }
}
