/*
 * Exposes the app API endpoints for home data, logging, statistics, messages, app sharing, offers
 * and the loyalty program as async methods. Each posting method serializes its request to JSON and
 * sends it through the inherited PostData, with the shared SharedMobileHelper.ACCESS_TOKEN, to a
 * path under currentRootUri; the home screen uses GetData instead. The typed response is returned
 * as it comes back. An exception from the network call is caught, reported and replaced by a new
 * response whose Errors list holds INTERNAL_SERVER_ERROR, so callers inspect Errors rather than
 * catching exceptions.
 */
using MobileApps.Common.Models;
using MobileApps.Common.Models.Loyalty;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileApps.Common.Services
{
    public class AppApiService : ApiServiceBase
    {
        /// <summary>
        /// Current base URL being used.
        /// </summary>
        string currentRootUri = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppApiService"/> class.
        /// </summary>
        public AppApiService() : base(SharedMobileHelper.BASE_API_URL)
        {
            // Every endpoint path is this root plus a suffix, so "app" and "/home" give app/home.
            // Changing this value moves all eleven calls at once.
            currentRootUri = "app";
        }

        /// <summary>
        /// Returns all data that is to be displayed on the home screen main part.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<GetHomeAppApiResponse> GetHome(GetDashboardAppApiRequest request)
        {
            // The try covers the whole fetch, so a failing request returns an error response to
            // the caller rather than an exception.
            try
            {
                // Fetches app/home through GetData with the shared token and a null final
                // argument. The other calls instead post a JSON body through PostData.
                GetHomeAppApiResponse postResponse = await GetData<GetHomeAppApiResponse>($"{currentRootUri}/home", SharedMobileHelper.ACCESS_TOKEN, null);

                return postResponse;
            }
            catch (Exception ex)
            {
                // The message names the method so the log entry can be traced to this call;
                // ex.ToString() passes the full exception text, stack trace included.
                MobileApps.Common.Log.Error("GetHome error in AppApiService.", ex.ToString(), false);

                // The caller receives a new response whose Errors list holds only
                // INTERNAL_SERVER_ERROR; this code sets no other property.
                return new GetHomeAppApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Used to log an issue with the application.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<AppResponseBase> Log(LogRequest request)
        {
            // Serialization runs before the try, so an exception thrown while converting the
            // request reaches the caller instead of becoming an error response. Every posting
            // method below places it the same way.
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // PostData receives the path app/log, the shared token, the JSON body, a null
                // argument and false, the same argument pattern used by the other posting calls.
                AppResponseBase postResponse = await PostData<AppResponseBase>($"{currentRootUri}/log", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                // Inside this class the bare name Log binds to this method, which is why the
                // static Log class is written with its full namespace. The failure goes to the
                // optional LoggingErrorAction callback, with the original request and exception,
                // instead of to Log.Error. When no callback is set, the null-conditional call does
                // nothing and only the returned error shows the failure.
                MobileApps.Common.Log.LoggingErrorAction?.Invoke(request, ex);

                return new AppResponseBase()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Registers a statistic action (mostly clicks) that has taken place.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<RegisterPageClickApiResponse> RegisterStatisticAction(RegisterStatisticActionApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // The endpoint is app/register-statistic-action, while the result is typed as
                // RegisterPageClickApiResponse. Because the names differ, trace this call by its
                // path as well as its type.
                RegisterPageClickApiResponse postResponse = await PostData<RegisterPageClickApiResponse>($"{currentRootUri}/register-statistic-action", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("RegisterStatisticAction error in AppApiService.", ex.ToString(), false);

                return new RegisterPageClickApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Marks a message as read.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<MarkMessageAsReadApiResponse> MarkMessageAsRead(MarkMessageAsReadApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // The suffix has two segments, giving app/message/mark-as-read under the current
                // root.
                MarkMessageAsReadApiResponse postResponse = await PostData<MarkMessageAsReadApiResponse>($"{currentRootUri}/message/mark-as-read", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("MarkMessgeAsRead error in AppApiService.", ex.ToString(), false);

                return new MarkMessageAsReadApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Share the app via SMS
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<ShareAppViaSMSApiResponse> ShareAppViaSMS(ShareAppViaSMSApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // The whole request object goes to app/share-app/sms in one post; this method
                // makes no per-recipient calls.
                ShareAppViaSMSApiResponse postResponse = await PostData<ShareAppViaSMSApiResponse>($"{currentRootUri}/share-app/sms", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("ShareAppViaSMS error in AppApiService.", ex.ToString(), false);

                return new ShareAppViaSMSApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Requests that an offer is purchased.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<PurchaseOfferApiResponse> PurchaseOffer(PurchaseOfferApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Posts to app/purchase-offer once, with no retry. A failed purchase returns the
                // error response, and the caller decides whether to call again.
                PurchaseOfferApiResponse postResponse = await PostData<PurchaseOfferApiResponse>($"{currentRootUri}/purchase-offer", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("PurchaseOffer error in AppApiService.", ex.ToString(), false);

                return new PurchaseOfferApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Requests that an offer is redeemed.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<RedeemOfferApiResponse> RedeemOffer(RedeemOfferApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Posts to app/redeem-offer. Every exception maps to the same
                // INTERNAL_SERVER_ERROR code, whether it was thrown before or after the request
                // reached the server.
                RedeemOfferApiResponse postResponse = await PostData<RedeemOfferApiResponse>($"{currentRootUri}/redeem-offer", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("RedeemOffer error in AppApiService.", ex.ToString(), false);

                return new RedeemOfferApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Returns the information for a specified offer.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<GetOfferApiResponse> GetOffer(GetOfferApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Reading an offer still uses PostData, with the request in the body, rather than
                // the GetData call used for the home screen.
                GetOfferApiResponse postResponse = await PostData<GetOfferApiResponse>($"{currentRootUri}/offer", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("GetOffer error in AppApiService.", ex.ToString(), false);

                return new GetOfferApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Returns the information for a loyalty program.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<GetLoyaltyProgramApiResponse> GetLoyaltyProgram(GetLoyaltyProgramApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Posts to app/loyalty-program, the prefix that the reward redemption path below
                // extends.
                GetLoyaltyProgramApiResponse postResponse = await PostData<GetLoyaltyProgramApiResponse>($"{currentRootUri}/loyalty-program", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("GetLoyaltyProgram error in AppApiService.", ex.ToString(), false);

                return new GetLoyaltyProgramApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Redeeming a loyalty reward.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<RedeemLoyaltyRewardApiResponse> RedeemLoyaltyReward(RedeemLoyaltyRewardApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Extends the loyalty-program path: "app" plus "/loyalty-program/redeem-reward"
                // gives app/loyalty-program/redeem-reward.
                RedeemLoyaltyRewardApiResponse postResponse = await PostData<RedeemLoyaltyRewardApiResponse>($"{currentRootUri}/loyalty-program/redeem-reward", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("RedeemLoyaltyReward error in AppApiService.", ex.ToString(), false);

                return new RedeemLoyaltyRewardApiResponse()
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>()
                    {
                        SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR
                    }
                };
            }
        }

        /// <summary>
        /// Adds product(s) to the loyalty program based on the user scanning a code.
        /// </summary>
        /// <param name="request">The request for the call.</param>
        public async Task<ScanLoyaltyCodeApiResponse> LoyaltyScan(ScanLoyaltyCodeApiRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Posts to app/s/l under the current root; the suffix must match the server route
                // exactly.
                ScanLoyaltyCodeApiResponse postResponse = await PostData<ScanLoyaltyCodeApiResponse>($"{currentRootUri}/s/l", SharedMobileHelper.ACCESS_TOKEN, jsonData, null, false);

                return postResponse;
            }
            catch (Exception ex)
            {
                MobileApps.Common.Log.Error("LoyaltyScan error in AppApiService.", ex.ToString(), false);

                return new ScanLoyaltyCodeApiResponse()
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
