/*
 * Pairs a Guid named HsmId with an array of address strings.
 */
using System;

namespace PRILALIN.HSM.Mobile.Shared.Models
{
    public class DtoHsmPublicIdentification
    {
        public string[] Addresses { get; set; }
        public Guid HsmId { get; set; }
    }
}
