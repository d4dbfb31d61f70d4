/*
 * Wraps a failure to deserialize a successful server response under error code 10002.
 */
using System;

namespace MobileApps.Common.WebAPI.Exceptions
{
    public class DecodeServerResponseException : MobileAppsException
    {
        public DecodeServerResponseException(Exception e) : base("Die vom Server gelieferten Daten konnten nicht verarbeitet werden!", 10002)
        {
            InnerException = e;
        }

        /// <summary>
        /// Hides Exception.InnerException, which stays null when read through an Exception
        /// reference.
        /// </summary>
        public new Exception InnerException { get; private set; }
    }
}
