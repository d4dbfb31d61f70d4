/*
 * Wraps the app's account HTTP endpoints. Three methods POST a JSON body under the "app" path of
 * the base API URL, with SharedMobileHelper.ACCESS_TOKEN as a bearer token, and turn any failure
 * into a response whose Errors list holds INTERNAL_SERVER_ERROR. Login is a separate path:
 * PerformLogin calls RequestLoginToken, which posts form fields to the domain's token endpoint
 * with no token. On success PerformLogin copies the access token and many branding and
 * configuration values into SharedMobileHelper static fields. The other calls read ACCESS_TOKEN
 * from there, so until a login has set it they send no Authorization header.
 */
using MobileApps.Common.Models;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileApps.Common.Services
{
    public class AccountApiService : ApiServiceBase
    {
        /// <summary>
        /// Path prefix for every account endpoint; PostData joins it to the base URI as
        /// "{base}/app/{endpoint}".
        /// </summary>
        private string currentRootUri = null;

        /// <summary>
        /// Relative endpoint paths are appended to BASE_API_URL by PostData with a "/" between
        /// them.
        /// </summary>
        public AccountApiService() : base(SharedMobileHelper.BASE_API_URL)
        {
            currentRootUri = "app";
        }

        public async Task<SignupMemberApiResponse> SignupMember(SignupMemberApiRequest request)
        {
            // Serialization runs outside the try, so an exception here reaches the caller instead
            // of becoming an INTERNAL_SERVER_ERROR response.
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // PostData returns null when a success status arrives with an empty body, so this
                // method can return null as well as a populated response.
                SignupMemberApiResponse postResponse = await PostData<SignupMemberApiResponse>($"{currentRootUri}/signup-member", accessToken: SharedMobileHelper.ACCESS_TOKEN, jsonData: jsonData);

                return postResponse;
            }
            catch (Exception ex)
            {
                // PostData logs and rethrows timeouts, non-success statuses and JSON errors; here
                // they become a response object, so callers check Errors rather than catching.
                Log.Error("SignupMember error in AccountApiService.", ex.ToString(), false);
                return new SignupMemberApiResponse
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>() { SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR }
                };
            }
        }

        public async Task<AppResponseBase> RegisterDeviceEndpoint(RegisterDeviceEndpointRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Same pattern as SignupMember: null on an empty success body,
                // INTERNAL_SERVER_ERROR in Errors on any exception.
                AppResponseBase postResponse = await PostData<AppResponseBase>($"{currentRootUri}/register-device-endpoint", accessToken: SharedMobileHelper.ACCESS_TOKEN, jsonData: jsonData);

                return postResponse;
            }
            catch (Exception ex)
            {
                Log.Error("RegisterDeviceEndpoint error in AccountApiService.", ex.ToString(), false);
                return new AppResponseBase
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>() { SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR }
                };
            }
        }

        public async Task<UpdateNotificationCountResponse> UpdateNotificationCount(UpdateNotificationCountRequest request)
        {
            string jsonData = JsonConvert.SerializeObject(request);

            try
            {
                // Same pattern as SignupMember, only with a different endpoint and response type.
                UpdateNotificationCountResponse postResponse = await PostData<UpdateNotificationCountResponse>($"{currentRootUri}/update-notification-count", accessToken: SharedMobileHelper.ACCESS_TOKEN, jsonData: jsonData);

                return postResponse;
            }
            catch (Exception ex)
            {
                Log.Error("UpdateNotificationCount error in AccountApiService.", ex.ToString(), false);
                return new UpdateNotificationCountResponse
                {
                    Errors = new List<SharedMobileHelper.ErrorCode>() { SharedMobileHelper.ErrorCode.INTERNAL_SERVER_ERROR }
                };
            }
        }

        /// <summary>
        /// The result is both passed to responseCallback and returned. If the token request throws,
        /// RequestLoginToken has already called errorCallback and returned null; this method then
        /// still calls responseCallback with null and returns null. So both callbacks can fire for
        /// one call.
        /// </summary>
        public async Task<LoginAppApiResponse> PerformLogin(LoginAppApiRequest request, Action<LoginAppApiResponse> responseCallback, Action<Exception, SharedMobileHelper.AlertMessage> errorCallback)
        {
            LoginAppApiResponse loginResponse = null;

            try
            {
                loginResponse = await RequestLoginToken(request, errorCallback);

                // A login counts as successful only when the response exists, Success is true and
                // Error is empty; every other case goes to the error branch below.
                if (loginResponse != null && loginResponse.Success && string.IsNullOrEmpty(loginResponse.Error))
                {
                    // These static fields are app-wide state. Each successful login overwrites
                    // them, whether the login is an app login or a member login.
                    SharedMobileHelper.ACCESS_TOKEN = loginResponse.AccessToken;
                    SharedMobileHelper.APP_LOGGING_LEVEL = loginResponse.AppLoggingLevel;
                    SharedMobileHelper.APPLICATION_TITLE = loginResponse.AppTitle;
                    SharedMobileHelper.VENDOR_NAME = loginResponse.VendorName;
                    // The same topic value goes into one of two fields, chosen by whether the app
                    // runs inside the container app.
                    if (SharedMobileHelper.IsContainerApp)
                        SharedMobileHelper.AMAZON_SNS_TOPIC_ARN_CONTAINER = loginResponse.AmazonSnsTopicArn;
                    else
                        SharedMobileHelper.AMAZON_SNS_TOPIC_ARN_STANDALONE_APP = loginResponse.AmazonSnsTopicArn;
                    SharedMobileHelper.VENDOR_RESERVATIONS_PHONE = loginResponse.ReservationsPhone;
                    // The fixed hex defaults apply only when the server sends null for a colour.
                    // An empty string is stored as it is.
                    SharedMobileHelper.CUSTOM_BACKGROUND_COLOR = loginResponse.BackgroundColour ?? "#2876cf";
                    SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY = loginResponse.BackgroundColourDark ?? "#1e589c";
                    SharedMobileHelper.CUSTOM_TILE_FONT_COLOR = loginResponse.TileFontColour ?? "#000000";                    
                    // Has to follow the line that sets CUSTOM_BACKGROUND_COLOR_SECONDARY, because
                    // the button colour copies that field's new value, including its default.
                    SharedMobileHelper.BUTTON_BG_COLOR = SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY;
                    SharedMobileHelper.PROMPT_LOGIN_ON_STARTUP = loginResponse.PromptLoginOnStartup;
                    SharedMobileHelper.PROMPT_LOGIN_ON_STARTUP_ALLOW_SKIP = loginResponse.PromptLoginOnStartupAllowSkip;
                    SharedMobileHelper.VENDOR_LOGO_IMAGE_URL = loginResponse.VendorLogoImageUrl;
                    SharedMobileHelper.LOGIN_BACKDROP_IMAGE_URL = loginResponse.LoginBackdropImageUrl;
                    SharedMobileHelper.APP_SHARE_URL = loginResponse.AppShareUrl;
                    SharedMobileHelper.SHARE_APP_FROM_VENDOR_TEXT = loginResponse.ShareAppFromVendorText;
                    SharedMobileHelper.SHARE_APP_FROM_CUSTOMER_TEXT = loginResponse.ShareAppFromCustomerText;
                    SharedMobileHelper.API_BOOKNOW_URL = loginResponse.BookNowUrl;
                    SharedMobileHelper.API_BOOKNOW_URLMETHOD = loginResponse.BookNowUrlMethod;
                    SharedMobileHelper.API_BOOKNOW_URLREFERER = loginResponse.BookNowUrlReferer;
                    SharedMobileHelper.LEFT_MENU_ITEM_VISIBLE = loginResponse.LeftMenuItemVisible;
                    SharedMobileHelper.LEFT_MENU_ITEM_TITLE = loginResponse.LeftMenuItemTitle;
                    SharedMobileHelper.LEFT_MENU_ITEM_IMAGE_URL = loginResponse.LeftMenuItemImageUrl;
                    SharedMobileHelper.LEFT_MENU_ITEM_LINK_URL = loginResponse.LeftMenuItemLinkUrl;
                    if (request.IsMemberLogin)
                    {
                        // The member's encrypted password arrives URL-encoded in
                        // MemberCryptedPassword and is stored decoded in CryptedPassword.
                        if (!string.IsNullOrEmpty(loginResponse.MemberCryptedPassword))
                            loginResponse.CryptedPassword = WebUtility.UrlDecode(loginResponse.MemberCryptedPassword);
                        // The token call itself succeeded here, yet an unknown member still gets
                        // LOGIN_ERRROR. Callers must therefore check Errors and MemberLoggedIn,
                        // not only Success.
                        if (loginResponse.MemberNotFound)
                        {
                            loginResponse.Errors.Add(SharedMobileHelper.ErrorCode.LOGIN_ERRROR);
                        }
                        else
                        {
                            loginResponse.MemberLoggedIn = true;
                        }
                    }
                    else
                        loginResponse.MemberLoggedIn = false;
                }
                else
                {
                    if (loginResponse != null)
                    {
                        // ErrorDescription is matched against enum names. A matching specific code
                        // is added before the generic one, giving for example Errors =
                        // [OAUTH_MEMBER_EMAIL_ALREADY_EXISTS, LOGIN_ERRROR].
                        if (loginResponse.ErrorDescription == SharedMobileHelper.ErrorCode.OAUTH_MEMBER_EMAIL_ALREADY_EXISTS.ToString())
                        {
                            loginResponse.Errors.Add(SharedMobileHelper.ErrorCode.OAUTH_MEMBER_EMAIL_ALREADY_EXISTS);
                        }
                        else if (loginResponse.ErrorDescription == SharedMobileHelper.ErrorCode.OAUTH_PROVIDER_TECHNICAL_ERROR.ToString())
                        {
                            loginResponse.Errors.Add(SharedMobileHelper.ErrorCode.OAUTH_PROVIDER_TECHNICAL_ERROR);
                        }

                        loginResponse.Errors.Add(SharedMobileHelper.ErrorCode.LOGIN_ERRROR);
                    }
                }

                // Runs on success, on failure and on a null response alike; the callback has to
                // cope with all three.
                if (responseCallback != null)
                    responseCallback.Invoke(loginResponse);
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside responseCallback or the field assignments also land
                // here. They are reported through errorCallback as SERVER_CONNECT_ERROR, and the
                // method returns whatever loginResponse already held.
                Log.Error("PerformLogin error in AccountApiService.", ex.ToString(), false);
                if (errorCallback != null)
                    errorCallback.Invoke(ex, SharedMobileHelper.AlertMessage.SERVER_CONNECT_ERROR);
            }

            return loginResponse;
        }

        /// <summary>
        /// Builds password-grant form fields and posts them to "{DOMAIN_ROOT_API_URL}/token".
        /// baseUriProvided is true, so the service's own base URI is not prefixed, and no bearer
        /// token is sent. On any exception it logs, calls errorCallback and returns null.
        /// </summary>
        public async Task<LoginAppApiResponse> RequestLoginToken(LoginAppApiRequest request, Action<Exception, SharedMobileHelper.AlertMessage> errorCallback)
        {
            LoginAppApiResponse postResponse = null;

            try
            {
                // Fields common to both login kinds. The client id and grant type are fixed.
                // appLoadedWithinContainer is lowercased to "true" or "false".
                Dictionary<string, string> queryParams = new Dictionary<string, string>
                {
                    { "client_id", "norvinor" },
                    { "grant_type", "password" },
                    { "auth_key", request.AuthenticationKey },
                    { "appLoadedWithinContainer", request.AppLoadedWithinContainer.ToString().ToLower() },
                    { "previewPassword", request.PreviewPassword },
                    { "appVersion",  request.AppVersion },
                    { "deviceIdentifier", request.DeviceIdentifier},
                    { "device", request.Device },
                    { "platform", request.Platform }
                };

                // External-provider login: the provider name and external token are URL-encoded
                // and the password is sent as given. No username is added.
                if (!string.IsNullOrEmpty(request.OAuthProvider))
                {
                    queryParams.Add("provider", WebUtility.UrlEncode(request.OAuthProvider));
                    queryParams.Add("external_access_token", WebUtility.UrlEncode(request.OAuthExternalAccessToken));
                    queryParams.Add("password", request.Password);
                    // PostData returns a deserialized body for "invalid_grant" error replies, so
                    // rejected credentials come back as a response object rather than an
                    // exception.
                    postResponse = await PostData<LoginAppApiResponse>($"{SharedMobileHelper.DOMAIN_ROOT_API_URL}/token", accessToken: null, jsonData: null, formData: queryParams.toQueryString(), baseUriProvided: true);

                    return postResponse;
                }
                else
                {
                    // Username and password are URL-encoded. IsMemberLogin goes out as
                    // bool.ToString(), that is "True" or "False", unlike the lowercased container
                    // flag above.
                    queryParams.Add("username", WebUtility.UrlEncode(request.Username));
                    queryParams.Add("password", WebUtility.UrlEncode(request.Password));
                    queryParams.Add("is_member_login", request.IsMemberLogin.ToString());
                    queryParams.Add("member_password_crypted", request.MemberPasswordCrypted.ToString());

                    postResponse = await PostData<LoginAppApiResponse>($"{SharedMobileHelper.DOMAIN_ROOT_API_URL}/token", accessToken: null, jsonData: null, formData: queryParams.toQueryString(), baseUriProvided: true);

                    return postResponse;
                }
            }
            catch (Exception ex)
            {
                // Only reached when building the fields or posting failed; postResponse is still
                // null at this point, so null is returned.
                Log.Error("RequestLoginToken error in AccountApiService.", ex.ToString(), false);
                if (errorCallback != null)
                    errorCallback.Invoke(ex, SharedMobileHelper.AlertMessage.SERVER_CONNECT_ERROR);
            }

            return postResponse;
        }
    }
}
