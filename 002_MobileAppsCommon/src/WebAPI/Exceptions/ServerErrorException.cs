/*
 * Turns a non-success HTTP response into an error whose code is 10000 plus the status code, so 404
 * gives 10404. For 401, a non-blank X-Unauthorized-Reason header replaces the reason phrase and
 * can refine the code.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace MobileApps.Common.WebAPI.Exceptions
{
    public class ServerErrorException : MobileAppsException
    {
        public ServerErrorException(HttpResponseMessage response) 
            : base($"Der Server hat einen Fehler gemeldet: {response.ReasonPhrase}", 10000 + (int)response.StatusCode)
        {
            HttpStatusCode = response.StatusCode;
            HttpReasonPhrase = response.ReasonPhrase;
            // Only 401 responses are checked for the reason header.
            if(HttpStatusCode == HttpStatusCode.Unauthorized)
            {
                if(response.Headers.Contains("X-Unauthorized-Reason"))
                {
                    var value = response.Headers.FirstOrDefault(x => x.Key.Equals("X-Unauthorized-Reason")).Value.FirstOrDefault();
                    if(!string.IsNullOrWhiteSpace(value))
                    {
                        HttpReasonPhrase = value;
                        //Code erweitern
                        var match = Regex.Match(value, @"^\[(\d+)\].*");
                        // The pattern has one group, so a successful match always has two groups:
                        // the whole match and the digits.
                        if(match.Success && match.Groups.Count == 2)
                        {
                            // For example, a reason "[7] text" changes the code from 10401 to
                            // 11007.
                            ErrorCode = 11000 + int.Parse(match.Groups[1].Value);
                        }
                    }
                }
            }
        }

        public HttpStatusCode HttpStatusCode { get; private set; }
        public string HttpReasonPhrase { get; private set; }
    }
}
