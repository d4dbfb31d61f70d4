/*
 * Static logging front end. Debug, Info, Warn, Error and PushNotification each build a LogRequest
 * stamped with the application key and pass it through a level threshold to a ThreadedLogger. The
 * static constructor wires the logger's AsyncLogMessage event to AppApiService.Log, so logged
 * requests go to the API service. FlushQueueToDisk asks the logger to write its queue to disk.
 * Error with offline set skips the logger and hands the request to LoggingErrorAction instead.
 */
using System;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Services;

namespace MobileApps.Common
{
    public static class Log
    {
        private static AppApiService appApiService;
        static Log()
        {
            appApiService = new AppApiService();
            logger = new ThreadedLogger();
            logger.AsyncLogMessage += AsyncLogMessage;
        }

        private static ThreadedLogger logger;

				public static void FlushQueueToDisk()
				{
					logger.FlushToDisk();
				}

        public static void Debug(string msg, string details = null)
        {
            log(msg,SharedMobileHelper.AppLoggingLevel.Debug, SharedMobileHelper.AppLogType.General, details);
        }
        public static void Info(string msg, string details = null)
        {
            log(msg,SharedMobileHelper.AppLoggingLevel.Info, SharedMobileHelper.AppLogType.General, details);
        }

				public static void PushNotification(string msg, string details = null, SharedMobileHelper.AppLoggingLevel loggingLevel = SharedMobileHelper.AppLoggingLevel.Info)
				{
					log(msg, loggingLevel, SharedMobileHelper.AppLogType.PushNotification, details);
				}

        public static void Warn(string msg, string details = null)
        {
            log(msg, SharedMobileHelper.AppLoggingLevel.Warn, SharedMobileHelper.AppLogType.General, details);
        }

        /// <summary>
        /// Receives offline error requests, with a null exception. While it is unset, those
        /// requests are dropped.
        /// </summary>
        public static Action<LogRequest, Exception> LoggingErrorAction;
        public static void Error(string msg, string details = null, bool offline = false)
        {
            log(msg, SharedMobileHelper.AppLoggingLevel.Error, SharedMobileHelper.AppLogType.General, details, offline);
        }

        public static void log(LogRequest logRequest)
        {
            if (logRequest == null) return;
            // Levels compare by enum order. A request passes when its level is at or above
            // APP_LOGGING_LEVEL, and nothing is queued unless that setting is above Off.
            bool bThresholdPassed = SharedMobileHelper.APP_LOGGING_LEVEL <= logRequest.Level;

            if (bThresholdPassed)
            {
                if (SharedMobileHelper.APP_LOGGING_LEVEL > SharedMobileHelper.AppLoggingLevel.Off)
                {
                    // Overwrites any key set on the request; a key not set yet gives Guid.Empty, as in
                    // the private overload, and new Guid throws if it is malformed.
                    logRequest.AuthenticationKey = SharedMobileHelper.APPLICATION_KEY == null ? Guid.Empty : new Guid(SharedMobileHelper.APPLICATION_KEY);
                    logger.LogMessage(logRequest);
                }
            }
        }

        private static void log(string msg, SharedMobileHelper.AppLoggingLevel appLoggingLevel,
            SharedMobileHelper.AppLogType logType = SharedMobileHelper.AppLogType.General,
            string details = null, bool offline = false)
        {
            // Null or empty messages are dropped before any request or key is built.
            if (string.IsNullOrEmpty(msg)) return;

            // A null key becomes Guid.Empty here, as in the public overload.
            Guid authKey = SharedMobileHelper.APPLICATION_KEY == null ? Guid.Empty : new Guid(SharedMobileHelper.APPLICATION_KEY);
            LogRequest logRequest = new LogRequest(
                authKey,
                appLoggingLevel,
                logType,
                msg, details
            );
            if (offline)
                LoggingErrorAction?.Invoke(logRequest, null);
            else
                log(logRequest);
        }


        /// <summary>
        /// Handler for the logger's AsyncLogMessage event, which forwards each request to the API
        /// service.
        /// </summary>
        static async void AsyncLogMessage(LogRequest request)
        {
            appApiService.Log(request);
        }
    }
}
