/*
 * Fetches a route from the Google Directions API and turns its encoded overview polyline into a
 * list of coordinates. GetRoute formats both endpoints with ToStringCoordinates and downloads the
 * JSON through SharedMobileHelper. It then deserializes the JSON with DeserializeJsonRoute and
 * passes the first route's polyline string to DecodePolylinePoints.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

using MobileApps.Common.Models.Maps;
namespace MobileApps.Common
{
    public static class GoogleMapHelper
    {
        public static GoogleDirection DeserializeJsonRoute(string strJSONDirectionResponse)
        {
            return JsonConvert.DeserializeObject<GoogleDirection>(strJSONDirectionResponse);
        }

        public static string ToStringCoordinates(this Coordinates coord)
        {
            // ToString follows the current culture, which may use a comma as the decimal
            // separator. Replacing it keeps the "lat,lng" pair unambiguous, so 48,5 becomes
            // "48.5".
            return string.Format("{0},{1}", coord.lat.ToString().Replace(",", "."), coord.lng.ToString().Replace(",", "."));
        }

        /// <summary>
        /// obtains the routes of a google maps JSON step by step
        /// </summary>
        /// <returns></returns>
        public static async Task<List<Coordinates>> GetRoute(string apiKey, Coordinates from, Coordinates to)
        {
            try
            {
                string strGoogleDirectionUrl =
                     "https://maps.googleapis.com/maps/api/directions/json?origin={0}&destination={1}&key=" + apiKey;

                string strFullDirectionURL = string.Format(strGoogleDirectionUrl, from.ToStringCoordinates(), to.ToStringCoordinates());
                var strJsonDirectionResponse = await SharedMobileHelper.DownloadStringHttpRequest(strFullDirectionURL);

                // The downloader signals failure with the strException sentinel text, so only
                // other responses are parsed. Any exception, including a failed parse, ends in the
                // empty list below.
                if (strJsonDirectionResponse != SharedMobileHelper.strException)
                {
                    var objRoutes = GoogleMapHelper.DeserializeJsonRoute(strJsonDirectionResponse);
                    if (objRoutes.routes.Count > 0)
                    {
                        var encodedPoints = objRoutes.routes[0].overview_polyline.points;
                        // Only the first route is used. An empty points string makes the decoder
                        // return null rather than an empty list.
                        return DecodePolylinePoints(encodedPoints);
                    }
                }
            }
            catch { }

            return new List<Coordinates>();
        }

        /// <summary>
        /// follows the patter of a Google Maps SDK DecodePath function to return a polyline position from an encoded MVC.
        /// </summary>
        /// <returns>The polyline points.</returns>
        /// <param name="encodedPoints">Encoded points.</param>
        public static List<Coordinates> DecodePolylinePoints(string encodedPoints)
        {
            if (string.IsNullOrEmpty(encodedPoints))
                return null;

            List<Coordinates> lstPoints = new List<Coordinates>();
            char[] chrLstPoints = encodedPoints.ToCharArray();
            var len = chrLstPoints.Length;

            var intIndex = 0;
            var intX = 0;
            var intY = 0;

            try
            {
                // Each point is a pair of signed deltas added to the running totals intX and intY,
                // which are divided by 1E5 on output.
                while (intIndex < len)
                {
                    int intB;
                    int intShift = 0;
                    int intResult = 0;

                    do
                    {
                        // Each character minus 63 carries five value bits, and bit 32 set means
                        // another chunk follows. 'A' (65) gives 2, which has no continuation, so
                        // the value is 2.
                        intB = chrLstPoints[intIndex++] - 63;
                        intResult |= (intB & 31) << intShift;
                        intShift += 5;
                    } while (intB >= 32 && intIndex < len);

                    // Input that ends right after the first value leaves half a pair, which is
                    // dropped.
                    if (intIndex >= len)
                        break;

                    // The low bit marks the sign. A result of 2 decodes to +1, while '@' (64)
                    // gives 1, which decodes to ~0 = -1.
                    intX += (intResult & 1) == 1 ? ~(intResult >> 1) : (intResult >> 1);

                    //calculate next Y
                    intResult = 0;
                    intShift = 0;

                    do
                    {
                        intB = chrLstPoints[intIndex++] - 63;
                        intResult |= (intB & 31) << intShift;
                        intShift += 5;
                    } while (intB >= 32 && intIndex < len);

                    // Unlike the first check, a second value finished on the last character still
                    // yields a point.
                    if (intIndex >= len && intB >= 32)
                        break;

                    intY += (intResult & 1) == 1 ? ~(intResult >> 1) : (intResult >> 1);

                    Coordinates objCoord = new Coordinates(
                        Convert.ToDouble((Convert.ToDouble(intX) / 1E5)),
                        Convert.ToDouble((Convert.ToDouble(intY) / 1E5))
                    );

                    lstPoints.Add(objCoord);
                }
            }
            catch
            {
                throw;
            }
            return lstPoints;
        }
    }
}
