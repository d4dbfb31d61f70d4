/*
 * Wraps four container app endpoints: validating a login, getting a login URL, getting the
 * notification topic ARN for a session, and removing data access. Each method serializes its
 * request to JSON, posts it through the inherited PostData to a path under app/container and
 * returns the typed response. An exception from the post is logged through Log.Error and replaced
 * by a response whose Errors list holds INTERNAL_SERVER_ERROR. Three calls send the shared
 * SharedMobileHelper.ACCESS_TOKEN, while the topic ARN call sends the token carried in its own
 * request.
 */
using MobileApps.Common;
using System;
using System.Threading.Tasks;
using MobileApps.Common.Models;
using MobileApps.Common.Models.ContainerApp;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApps.Common.Services
{
    public class ContainerAppApiService : ApiServiceBase
    {
        /// <summary>
        /// Current base URL being used.
        /// </summary>
        string currentRootUri = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerAppApiService"/> class.
        /// </summary>
        public ContainerAppApiService() : base(SharedMobileHelper.BASE_API_URL)
        {
            // Paths here sit one level deeper than in AppApiService: "app/container" plus
            // "/validate-login" gives app/container/validate-login.
            currentRootUri = "app/container";
        }

        /// <summary>
        /// Validates a uername/password and returns a list of accounts.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<ValidateLoginApiResponse> ValidateLogin(ValidateLoginApiRequest request)
        {
            // Serialization sits outside the try, so a failure converting the request reaches the
            // caller; the other three methods place it the same way.
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Login validation sends the shared static token together with the serialized
                // request.
                ValidateLoginApiResponse postResponse = await PostData<ValidateLoginApiResponse>($"{currentRootUri}/validate-login", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                // No method in this class is named Log, so the static Log class is reachable here
                // by its short name.
                Log.Error("ValidateLogin error in ContainerAppApiService.", ex.ToString(), false);

                return new ValidateLoginApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Get the url to login via link.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<GetCAAutoLoginUrlApiResponse> GetLoginUrl(GetCAAutoLoginUrlApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Posts to app/container/ca-login-url and returns whatever URL the response
                // carries; this method neither builds nor checks it.
                GetCAAutoLoginUrlApiResponse postResponse = await PostData<GetCAAutoLoginUrlApiResponse>($"{currentRootUri}/ca-login-url", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                Log.Error("GetLoginUrl error in ContainerAppApiService.", ex.ToString(), false);

                return new GetCAAutoLoginUrlApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Returns the topic ARN used for the session's notifications.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<GetSessionTopicArnResponse> GetTopicArnForNotifications(GetSessionTopicArnRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Authenticates with request.AccessToken instead of the shared token, so the
                // caller supplies the session's token. Because the property is read inside the
                // try, a null reference raised here is caught and returned as the
                // INTERNAL_SERVER_ERROR response.
                GetSessionTopicArnResponse postResponse = await PostData<GetSessionTopicArnResponse>($"{currentRootUri}/session-topicarn", request.AccessToken, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                Log.Error("GetTopicArnForNotifications error in ContainerAppApiService.", ex.ToString(), false);

                return new GetSessionTopicArnResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Removes data access.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<RemoveDataAccessApiResponse> RemoveDataAccess(RemoveDataAccessApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Posts to app/container/remove-data-access with the shared token. Callers must
                // check Errors before treating access as removed, because a failed post still
                // returns a response.
                RemoveDataAccessApiResponse postResponse = await PostData<RemoveDataAccessApiResponse>($"{currentRootUri}/remove-data-access", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                Log.Error("RemoveDataAccess error in ContainerAppApiService.", ex.ToString(), false);

                return new RemoveDataAccessApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }
    }
}
