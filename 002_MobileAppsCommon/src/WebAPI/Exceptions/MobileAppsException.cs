/*
 * Base of the web API errors, each carrying a numeric code.
 */
using System;

namespace MobileApps.Common.WebAPI.Exceptions
{
    public abstract class MobileAppsException : Exception
    {
        public MobileAppsException(string message, int errorCode) 
            :base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Protected setter lets subclasses refine the code after construction.
        /// </summary>
        public int ErrorCode { get; protected set; }

        /// <summary>
        /// For example, ErrorCode 10001 yields "Exception_10001".
        /// </summary>
        public virtual string TranslationKey => $"Exception_{ErrorCode}";
    }
}
