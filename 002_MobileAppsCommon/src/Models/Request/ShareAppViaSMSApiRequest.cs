/*
 * Carries a contact list and one message, both sent under their property names; the constructor
 * keeps the caller's list reference.
 */
using System.Collections.Generic;

namespace MobileApps.Common.Models.Request
{
    public class ShareAppViaSMSApiRequest
    {
        public List<AppApiShareAppSMSContact> Contacts { get; set; }
        public string Message { get; set; }

        public ShareAppViaSMSApiRequest(List<AppApiShareAppSMSContact> contacts, string message)
        {
            Contacts = contacts;
            Message = message;
        }
    }
}
