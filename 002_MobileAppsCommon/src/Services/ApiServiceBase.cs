/*
 * Shared HTTP plumbing for the API services. GetData and PostData each create a fresh HttpClient
 * per call, set its timeout in milliseconds from API_WEB_REQUEST_TIMEOUT, add a bearer header when
 * a token is given, and deserialize a JSON body into T. A success status with an empty body yields
 * default(T). Other statuses throw an exception carrying the URL and the response body, which is
 * logged and rethrown to the caller.
 */
using MobileApps.Common.Models;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MobileApps.Common.Services
{
    public abstract class ApiServiceBase
    {
        /// <summary>
        /// Prefix for relative paths, set once by the subclass constructor.
        /// </summary>
        protected string baseUri = null;

        protected ApiServiceBase(string baseUri)
        {
            this.baseUri = baseUri;
        }

        protected async Task<T> GetData<T>(string dataUri, string accessToken = null, string queryString = null)
        {
            // Example: dataUri "items" and queryString "a=1" give "{baseUri}/items?a=1". A null or
            // empty query adds no "?". The query string must already be encoded.
            string url = $"{baseUri}/{dataUri}{(!string.IsNullOrEmpty(queryString) ? "?" + queryString : null)}";

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // The five-argument TimeSpan constructor takes milliseconds as its last
                    // argument, so the setting is read as milliseconds.
                    httpClient.Timeout = new TimeSpan(0, 0, 0, 0, SharedMobileHelper.API_WEB_REQUEST_TIMEOUT);

                    if (!string.IsNullOrEmpty(accessToken))
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                    using (HttpResponseMessage response = await httpClient.GetAsync(url))
                    {
                        string content = null;

                        if (response != null && response.Content != null)
                            content = await response.Content.ReadAsStringAsync();

                        // Only 200 and 201 count as success for GET. Any other status, including
                        // 204, throws below.
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
                        {
                            // An empty body falls through to default(T) at the end of the method.
                            if (content.Length > 0)
                                return JsonConvert.DeserializeObject<T>(content);
                        }
                        else if (response.StatusCode == HttpStatusCode.InternalServerError)
                        {
                            throw new Exception("Internal server error received (" + url + "). " + content);
                        }
                        else
                        {
                            throw new Exception("Bad or invalid request received (" + url + "). " + content);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Could not fetch data via GetData (" + url + ").", ex.ToString(), false);
                // The error is logged here and then thrown again to the caller, with its stack trace.
                throw;
            }

            return default(T);
        }

        protected async Task<T> PostData<T>(string dataUri, string accessToken = null, string jsonData = null, string formData = null, bool baseUriProvided = false)
        {
            // With baseUriProvided, dataUri is used as the whole URL; otherwise it is joined to
            // baseUri with "/".
            string url = $"{(!baseUriProvided ? baseUri + "/" : null)}{dataUri}";

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 0, 0, 0, SharedMobileHelper.API_WEB_REQUEST_TIMEOUT);

                    if (!string.IsNullOrEmpty(accessToken))
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                    string data;
                    string contentType;

                    // A non-empty jsonData wins and is sent as JSON. Otherwise formData is sent
                    // form-encoded, and if both are null an empty form body goes out.
                    if (!string.IsNullOrEmpty(jsonData))
                    {
                        data = jsonData;
                        contentType = "application/json";
                    }
                    else
                    {
                        data = formData;
                        contentType = "application/x-www-form-urlencoded";
                    }

                    using (HttpResponseMessage response = await httpClient.PostAsync(url, new StringContent(data ?? "", Encoding.UTF8, contentType)))
                    {
                        string content = null;

                        if (response != null && response.Content != null)
                            content = await response.Content.ReadAsStringAsync();

                        // Unlike GetData, 204 is accepted; its usually empty body gives
                        // default(T).
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.NoContent)
                        {
                            if (content.Length > 0)
                                return JsonConvert.DeserializeObject<T>(content);
                        }
                        else if (response.StatusCode == HttpStatusCode.InternalServerError)
                        {
                            throw new Exception("Internal server error received (" + url + "). " + content);
                        }
                        else if (content != null && content.Contains("invalid_grant"))
                        {
                            return JsonConvert.DeserializeObject<T>(content);
                        }
                        else
                        {
                            throw new Exception("Bad or invalid request received (" + url + "). " + content);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures on paths ending in "/log" are rethrown without being logged here.
                if (!dataUri.EndsWith("/log"))
                {
                    Log.Error("Could not fetch data via GetData (" + url + ", " + ex?.Message + ").", ex.ToString(), false);
                }
                throw;
            }

            return default(T);
        }
    }
}
