/*
 * Registers a device push token with Amazon SNS as a platform endpoint, then subscribes that
 * endpoint to a given topic, reporting each stage through optional callbacks. Cognito credentials
 * and the SNS client are created lazily on first use and kept in static fields that every later
 * call shares. The endpoint ARN is written to AMAZON_SNS_ENDPOINT_ARN, a member brought in by the
 * static import, and that value is also what the method returns.
 */
using System;
using System.Threading.Tasks;
using static SharedMobileHelper;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;

namespace MobileApps.Common.Amazon
{
    public class SNSUtils
    {
		/// <summary>
		/// Cached credentials, null until Credentials is first read.
		/// </summary>
		private static AWSCredentials _credentials;

		private static AWSCredentials Credentials {
			get {
				if (_credentials == null) {
					_credentials = new CognitoAWSCredentials ("YOUR_COGNITO_IDENTITY_POOL_ID", CognitoRegion);
				}
				return _credentials;
			}
		}

		private static IAmazonSimpleNotificationService _snsClient;

		/// <summary>
		/// Built from Credentials, so the first read also forces the credentials to be created; the
		/// client is then reused.
		/// </summary>
		private static IAmazonSimpleNotificationService SnsClient {
			get {
				if (_snsClient == null) {
					_snsClient = new AmazonSimpleNotificationServiceClient (Credentials, SnsRegion);
				}
				return _snsClient;
			}
		}

		/// <summary>
		/// Registers the device for SNS service on the applicable arn for the specified platform
		/// </summary>
		/// <returns>The endpoint arn.</returns>
		/// <param name="registrationId">Device registrationId.</param>
		/// <param name="platform">Arn type for the app.</param>
		/// <param name="topicArn">Topic arn for the app.</param>
		public static async Task<string> RegisterDevice (SNSUtils.Platform platform,
				string registrationId, string topicArn, 
				Action topicFoundCallback,
				Action<string> subscriptionOkCallback, 
				Action<string, Exception> subscriptionFailedCallback)
        {
			// Declared before the try so the catch can pass it to the failure callback;
			// WindowsPhone has no case below, so for it the endpoint request goes out with an
			// empty platform application ARN.
			var appArn = string.Empty;
            try
            {
                switch (platform)
                {
                    case Platform.Android:
                        appArn = "arn:aws:sns:ap-southeast-2:YOUR_ACCOUNT_ID:app/GCM/YOUR_ANDROID_PLATFORM_APP";
                        break;
                    case Platform.IOS:
                        appArn = "arn:aws:sns:ap-southeast-2:YOUR_ACCOUNT_ID:app/APNS/YOUR_IOS_PLATFORM_APP";
                        break;
                }
				var response  =  await SnsClient.CreatePlatformEndpointAsync (new CreatePlatformEndpointRequest () {
                    Token = registrationId,
                    PlatformApplicationArn = appArn
				});

                // Stored before subscribing because the subscribe request reads it; if the
                // endpoint call throws, the method returns whatever value was left there earlier.
                AMAZON_SNS_ENDPOINT_ARN = response.EndpointArn;

                // call back fort topic only if not null
                topicFoundCallback?.Invoke();

				// The "application" protocol with the endpoint ARN delivers topic messages to the
				// device endpoint.
				var subscribeResponse = await SnsClient.SubscribeAsync (new SubscribeRequest () {
					TopicArn = topicArn,
                    Protocol = "application",
                    Endpoint = AMAZON_SNS_ENDPOINT_ARN
				});

                var subArn = subscribeResponse.SubscriptionArn;

                // callback for subscription success
                subscriptionOkCallback?.Invoke(subArn);
            }
            catch (Exception ex)
            {
                // callback for subscription fail
                subscriptionFailedCallback?.Invoke(appArn, ex);
            }
			// Returned whether or not subscription worked; failures reach the caller only through
			// the callback, never as a thrown exception.
			return AMAZON_SNS_ENDPOINT_ARN;
        }

        public enum Platform
        {
            Android,
            IOS,
            WindowsPhone
        }
	}	
}
