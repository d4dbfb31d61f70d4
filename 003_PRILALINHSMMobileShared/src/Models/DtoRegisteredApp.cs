/*
 * Records one registered app by id, with its token and three timestamps: registered, requested and
 * expiry.
 */
using System;

namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoRegisteredApp
    {
        public string AppId { get; set; }
        public DateTime Registered { get; set; }
        public string Token { get; set; }
        public DateTime Requested { get; set; }
        public DateTime Expires { get; set; }
    }
}
