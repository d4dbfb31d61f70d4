/*
 * Holds the mobile apps' shared process-wide state as public static fields: API roots, Amazon SNS
 * and Cognito settings, theme colours, cached API data lists and UI sizing values, plus the enums
 * that name pages, alerts and error codes. Any code can read or assign these fields, so values
 * such as APPLICATION_KEY, IsContainerApp and the settings list must be set before the properties
 * derived from them are read. A few helpers normalise URLs and phone numbers, map page types to
 * their API strings and fetch a URL's body as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Amazon;

using MobileApps.Common.Models;
using MobileApps.Common.Models.Request;


namespace MobileApps.Common
{
	public static class SharedMobileHelper
	{
		public static string APPLICATION_TITLE = null;
		public static string VENDOR_NAME;
		public static string DOMAIN_ROOT_API_URL = "https://api.wowapps.example";
		public static string DOMAIN_ROOT_ADMIN_URL = "https://my.wowapps.example";
		/// <summary>
		/// Static initializers run in textual order, so this is built once from the root value
		/// above; assigning DOMAIN_ROOT_API_URL later does not change BASE_API_URL.
		/// </summary>
		public static string BASE_API_URL = DOMAIN_ROOT_API_URL + "/1.0.0.0";
		public static int API_WEB_REQUEST_TIMEOUT = 30000;
		/// <summary>
		/// DownloadStringHttpRequest returns this in place of a body whenever the request throws,
		/// so callers compare against this value to detect failure.
		/// </summary>
		public static string strException = "Exception";

		/// <summary>
		/// These are const, so their values are compiled into every assembly that uses them;
		/// changing them means rebuilding those callers too.
		/// </summary>
		public const string IdentityPoolId = "YOUR_COGNITO_IDENTITY_POOL_ID";
		public const string AndroidPlatformApplicationArn = "YOUR_ANDROID_PLATFORM_APPLICATION_ARN";
		public const string iOSPlatformApplicationArn = "YOUR_IOS_PLATFORM_APPLICATION_ARN";
		public static RegionEndpoint CognitoRegion = RegionEndpoint.APNortheast1;
		public static RegionEndpoint SnsRegion = RegionEndpoint.APSoutheast2;

		public static string CONTAINER_APPLICATION_KEY = "YOUR_CONTAINER_APPLICATION_KEY";
		/// <summary>
		/// The setter is private and nothing in this class assigns it, so it keeps its initial
		/// value for the life of the process.
		/// </summary>
		public static string ContainerShellUrl { get; private set; } = "https://app.wowapps.example";

		/// <summary>
		/// ThreadedLogger keeps queued log messages unsent while this is null, and sends them the
		/// next time a message is logged after it is set.
		/// </summary>
		public static string ACCESS_TOKEN = null;

		public static AppLoggingLevel APP_LOGGING_LEVEL = AppLoggingLevel.NotSet;

		public static bool PROMPT_LOGIN_ON_STARTUP;
		public static bool PROMPT_LOGIN_ON_STARTUP_ALLOW_SKIP;

		public static string AMAZON_SNS_TOPIC_ARN_STANDALONE_APP;
		public static string AMAZON_SNS_TOPIC_ARN_CONTAINER;
		public static string AMAZON_SNS_TOPIC_ARN_DEPENDENT_APP;
		public static string AMAZON_SNS_TOPIC_ARN_ADMIN;
		public static string AMAZON_SNS_ENDPOINT_ARN;
		public static string VENDOR_RESERVATIONS_PHONE;
		public static string VENDOR_LOGO_IMAGE_URL;
		public static string LOGIN_BACKDROP_IMAGE_URL;

		public static string CUSTOM_BACKGROUND_COLOR;
		public static bool CUSTOM_BACKGROUND_COLOR_ISDARK;
		public static string CUSTOM_BACKGROUND_COLOR_SECONDARY;
		public static bool CUSTOM_BACKGROUND_COLOR_SECONDARY_ISDARK;
		public static string BUTTON_TEXT_COLOR;
		public static string BUTTON_TEXT_COLOR_SECONDARY;
		public static string BUTTON_BG_COLOR;
		public static string CUSTOM_TILE_FONT_COLOR;

		private static List<AppSetting> _allAppsSettings = null;

		public static List<AppApiPage> API_PAGE_DATA = null;
		public static List<AppApiOffer> API_OFFERS_DATA = null;
		public static List<AppApiLoyaltyProgram> API_LOYALTY_PROGRAMS_DATA = null;
		public static List<AppApiMessage> API_MESSAGES_DATA = null;
		public static List<AppApiMessage> API_MESSAGE_ANNOUNCEMENTS_DATA = null;
		public static List<AppApiMenu> API_MENU_DATA = null;

		public static string API_BOOKNOW_URL = null;
		public static string API_BOOKNOW_URLMETHOD = null;
		public static string API_BOOKNOW_URLREFERER = null;

		public static string APP_SHARE_URL;
		public static string SHARE_APP_FROM_VENDOR_TEXT = null;
		public static string SHARE_APP_FROM_CUSTOMER_TEXT = null;

		private static string _applicationKey;

		public static string APPLICATION_KEY
		{
			get { return _applicationKey; }
			set { _applicationKey = value; }
		}

		public enum SessionTopicType
		{
			Container = 0,
			DependentApp = 1,
			StandaloneApp = 2,
			ClientAdmin = 3
		}
		public static string PRIMARY_SYSTEM_TOPIC_ARN
		{
			get
			{
				// IsContainerApp selects the container topic; every other app, including a
				// dependent app, gets the standalone topic. The result is null until the chosen
				// ARN field is assigned.
				if (IsContainerApp)
					return AMAZON_SNS_TOPIC_ARN_CONTAINER;
				else
					return AMAZON_SNS_TOPIC_ARN_STANDALONE_APP;
			}
		}
		public static List<AppSetting> ALL_APPS_SETTINGS
		{
			get
			{
				// The list is created lazily so readers never get null; assigning null through the
				// setter clears it, and the next read makes a fresh empty list.
				if (_allAppsSettings == null)
					_allAppsSettings = new List<AppSetting>();

				return _allAppsSettings;
			}
			set
			{
				_allAppsSettings = value;
			}
		}
		public static AppSetting APP_SETTINGS
		{
			get
			{
				// This reads the backing field, not ALL_APPS_SETTINGS, so it is null if no list
				// was ever created. The entry whose key equals CONTAINER_APPLICATION_KEY is
				// excluded, so when APPLICATION_KEY is the container key this returns null.
				// SingleOrDefault throws InvalidOperationException if two entries share the
				// current key.
				return _allAppsSettings?.SingleOrDefault(x => x.ApplicationKey == APPLICATION_KEY && x.ApplicationKey != CONTAINER_APPLICATION_KEY);
			}
		}
		public static AppSetting GetAppSettingsByApplicationKey(string applicationKey)
		{
			// Unlike ALL_APPS_SETTINGS, this does not create the list, so the list must have been
			// set or read first or the call throws ArgumentNullException; duplicate keys also
			// throw. The container entry is not excluded here.
			return _allAppsSettings.SingleOrDefault(x => x.ApplicationKey == applicationKey);
		}
		public static AppSetting GLOBAL_PROFILE
		{
			// Picks the first entry flagged as logged in, in list order; returns null when none
			// is.
			get { return ALL_APPS_SETTINGS.FirstOrDefault(x => x.IsLoggedIn); }
		}
		public enum AppLoggingLevel
		{
			NotSet = -1,
			Off = 0,
			Debug = 1,
			Info = 2,
			Warn = 3,
			Error = 4,
		}

		public enum AppLogType
		{
			General = 0,
			iOSPermission_PushNotificationStatus = 1,
			iOSPermission_LocationStatus = 2,
			iOSPermission_CameraStatus = 3,
			PushNotification = 4,
		}

		public enum UpdateNotificationType
		{
			ShoutOut = 0,
			UserMessages = 1
		}

		public enum AlertMessage
		{
			NotSet = 0,
			INTERNAL_SERVER_ERROR = 1,
			SERVER_CONNECT_ERROR = 2,
			APP_AUTHENTICATION_ERROR = 3,
			MEMBER_AUTHENTICATION_ERROR = 4,
			DASHBOARD_LOAD_ERROR = 5,
			GET_SECONDARY_TILES_ERROR = 6,
			GET_TILE_PAGE_ERROR = 7,
			LOGIN_SUCCESSFUL_MSG = 8,
			OAUTH_MEMBER_LOGIN_MISMATCH = 9,
			USERNAME_ALREADY_EXISTS = 10,
			OAUTH_PROVIDER_TECHNICAL_ERROR = 11,
			CONTAINER_VALIDATE_USERNAME_ERROR = 12,
			CONTAINER_APP_AUTH_ERROR = 13,
			CONTAINER_CONFIRM_PASSWORD_ERROR = 14,
		}

		public enum AlertType
		{
			Standard = 0,
			Success = 1,
			Error = 2,
			Email = 3,
			Purchase = 4,
		}

		public enum HUDMessage
		{
			NotSet = 0,
			WAIT_LOGGING_IN = 1,
			WAIT_RETRIEVING_BOOKING = 2,
			WAIT_NOTIFYING = 3,
		}

		public enum Salutation
		{
			NotSet = -1,
			Mr = 0,
			Mrs = 1,
			Miss = 2,
			Ms = 3,
		}

		public enum Status
		{
			Active = 1,
			Inactive = 2,
		}

		public enum LoyaltyScanResult
		{
			OK = 1,
			Reward = 2,
			FailNoRepeat = 3,
			Error = 4,
			Cancel = 5,
		}

		/// <summary>
		/// Members are numbered implicitly from 0 in declaration order, so inserting one shifts the
		/// values of those after it; every member also needs a case in GetPageTypeCodeString or
		/// that method throws.
		/// </summary>
		public enum PageTypeCode
		{
			Standard,
			ShoutOut,
			Map,
			TradingHours,
			PhotoGallery,
			Loyalty,
			PurchaseOffer,
			RedeemOffer,
			About,
			Contact,
			Menu,
		}

		public enum OfferDisplayMode
		{
			FullPage,
			Buttons,
		}

		public enum PhotoGalleryViewMode
		{
			Thumbnails,
			FullSize
		}

		public enum StatisticActionType
		{
			PageClick = 1,
			PageShare = 2,
			PageShareClick = 3,
			CampaignClick = 4,
			PageLike = 5,
		}

		public enum ImageType
		{
			TileWide = 1,
			TileListThumbnail = 2,
			PageHeaderAppPage = 3,
			PageHeaderLarge = 4,
			PageGalleryThumbnail = 5,
			PageGalleryLarge = 6,
			OfferTileWide = 7,
			OfferPageHeaderAppPage = 8,
		}

		public enum TileLayout
		{
			Page = 1,
			List = 2,
		}

		public enum TileHAlignment
		{
			Left = 0,
			Center = 1,
			Right = 2,
		}

		public enum TileVAlignment
		{
			Top = 0,
			Middle = 1,
			Bottom = 2,
		}

		public enum LoginType
		{
			Facebook = 0,
			GooglePlus = 1
		}

		public enum ErrorCode
		{
			NotSet = 0,
			INTERNAL_SERVER_ERROR = 1,
			APP_AUTH_ERROR = 2,
			LOGIN_ERRROR = 3,
			REQUEST_INVALID_PARAMETERS = 4,
			RECORD_NOT_FOUND = 5,
			VENDOR_NOT_FOUND = 6,
			APP_NOT_FOUND = 7,
			USERNAME_ALREADY_EXISTS = 8,
			USER_SAVE_ERROR = 9,
			USERLOGINHISTORY_SAVE_ERROR = 10,
			MEMBER_NOT_FOUND = 11,
			OAUTH_MEMBER_EMAIL_ALREADY_EXISTS = 12,
			OAUTH_MEMBER_LOGIN_MISMATCH = 13,
			OAUTH_PROVIDER_TECHNICAL_ERROR = 14,
			OFFER_NOT_FOUND = 15,
			OFFER_PURCHASE_NOT_FOUND = 16,
			OFFER_PURCHASE_ALREADY_REDEEMED = 17,
			VENDOR_SAVE_ERROR = 18,
			APP_CREATE_ERROR = 19,
			LOYALTY_SCAN_CODE_NOT_PROVIDED = 20,
			LOYALTY_SCAN_MEMBER_NOT_FOUND = 21,
			LOYALTY_SCAN_LOYALTY_PROGRAM_NOT_FOUND = 22,
			LOYALTY_SCAN_CUSTOM_ERROR = 23,
			LOYALTY_SCAN_INVALID_SETUP_POINTS_REQUIRED = 24,
			LOYALTY_SCAN_NOT_VALID_PERIOD = 25,
			LOYALTY_SCAN_NOT_VALID_MEMBER_PERIOD = 26,
			LOYALTY_SCAN_MAX_POINTS_PER_DAY_REACHED = 27,
			LOYALTY_SCAN_MAX_REPEATS_REACHED = 28,
			COULD_NOT_PROCESS_QR_LINK = 29,
			DEPLOY_VENDOR_TAG_NOT_FOUND = 30,
			DEPLOY_VENDOR_VERSION_NOT_FOUND = 31,
			DEPLOY_BUILD_KEY_NOT_FOUND = 32,
			CONTAINER_AUTH_ERROR = 33,
			HUB_SUBSCRIBE_TO_CONVERSATION_ERROR = 34,
			HUB_SUBSCRIBE_TO_VENDOR_MESSAGES_ERROR = 35,
			WCA_LOAD_BOOKING_REQUEST_ERROR = 36
		}

		public enum FontType
		{
			Toolbar = 0,
			Heading = 1,
			SubHeading = 2,
			BottomBar = 3
		}

		public enum CallToActionButtonTypes
		{
			BookNow = 1
		}

		public enum CALoginType
		{
			Invalid = 0,
			Preview = 1,
			ClientAdmin = 2,
		}

		public static bool AppLoadedWithinContainer { get; set; }

		public static string DEVICE_TOKEN { get; set; }

		/// <summary>
		/// If the app is being used as the MyAppsCcontainer
		/// </summary>
		public static bool IsContainerApp { get; set; }


		public static void ClearUserSettings()
		{
		}

		/// <summary>
		/// Maps each page type to its string code, which PageTypeAllowsComments compares against; a
		/// value outside the enum, such as one cast from 99, reaches the default branch and throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static string GetPageTypeCodeString (PageTypeCode pageTypeCode)
		{
			string pageTypeCodeString = null;

			switch (pageTypeCode)
			{
				case PageTypeCode.Standard:
					pageTypeCodeString = "standard";
					break;
				case PageTypeCode.ShoutOut:
					pageTypeCodeString = "shout-out";
					break;
				case PageTypeCode.Map:
					pageTypeCodeString = "map";
					break;
				case PageTypeCode.TradingHours:
					pageTypeCodeString = "trading-hours";
					break;
				case PageTypeCode.PhotoGallery:
					pageTypeCodeString = "photo-gallery";
					break;
				case PageTypeCode.Loyalty:
					pageTypeCodeString = "loyalty";
					break;
				case PageTypeCode.PurchaseOffer:
					pageTypeCodeString = "purchase-offer";
					break;
				case PageTypeCode.RedeemOffer:
					pageTypeCodeString = "redeem-offer";
					break;
				case PageTypeCode.About:
					pageTypeCodeString = "about";
					break;
				case PageTypeCode.Contact:
					pageTypeCodeString = "contact";
					break;
				case PageTypeCode.Menu:
					pageTypeCodeString = "menu";
					break;
				default:
					throw new ArgumentOutOfRangeException("pageTypeCode", pageTypeCode, null);
			}

			return pageTypeCodeString;
		}

		public static string ParseUrl(string url)
		{
			// Throws NullReferenceException on null input. The check is case-sensitive, and only
			// the two lowercase prefixes count as a scheme.
			if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				url = "http://" + url;

			return url;
		}

		public static string FixUrl(string parseUrl)
		{
			string fixedUrl = null;

			// Unlike ParseUrl, null or empty input returns null instead of throwing.
			if (string.IsNullOrEmpty(parseUrl))
				return null;

			if (parseUrl.StartsWith("https://") || parseUrl.StartsWith("http://"))
				fixedUrl = parseUrl;
			else
				fixedUrl = parseUrl = "http://" + parseUrl;

			return fixedUrl?.Replace(" ", "%20");
		}

		public static string FixPhoneNumber(string phoneNumber)
		{
			string fixedPhoneNumber = null;

			if (string.IsNullOrEmpty(phoneNumber))
				return null;

			// Keeps only digits, plus signs and ASCII letters, so (02) 1234-5678 becomes
			// 0212345678. A new Regex is built on each call.
			fixedPhoneNumber = new Regex("[^0-9+a-zA-Z]").Replace(phoneNumber, "");

			return fixedPhoneNumber;
		}

		public static async Task<string> DownloadStringHttpRequest(string strUri)
		{
			string results = string.Empty;

			try
			{
				// Any exception, whether from a bad URI, a network failure or reading the body,
				// yields strException rather than propagating. A non-success status is not treated
				// as failure: its body text is returned like any other.
				using (var client = new HttpClient())
				{
					using (HttpResponseMessage response = await client.GetAsync(strUri))
					{
						using (HttpContent content = response.Content)
						{
							results = await content.ReadAsStringAsync();
						}
					}
				}
			}
			catch (Exception)
			{
				results = strException;
			}
			finally
			{
			}

			return results;
		}

		public static bool PageTypeAllowsComments (string pageTypeCode)
		{
			// The comparison is exact and case-sensitive against the codes from
			// GetPageTypeCodeString, so Map in capitals, null or any unknown code returns true;
			// only the four lowercase codes return false.
			return
				pageTypeCode != SharedMobileHelper.GetPageTypeCodeString(PageTypeCode.Map) &&
				pageTypeCode != SharedMobileHelper.GetPageTypeCodeString(PageTypeCode.Contact) &&
				pageTypeCode != SharedMobileHelper.GetPageTypeCodeString(PageTypeCode.Loyalty) &&
				pageTypeCode != SharedMobileHelper.GetPageTypeCodeString(PageTypeCode.TradingHours);
		}


		public static List<AppApiMessage> UnreadMessages
		{
			get
			{
				// Each call returns a new list, so adding to or removing from it does not change
				// API_MESSAGES_DATA; a missing or empty cache gives an empty list, never null.
				if (API_MESSAGES_DATA != null && API_MESSAGES_DATA.Any())
				{
					return (from x in API_MESSAGES_DATA
							where x.HasRead == false
							select x
						).ToList();
				}
				return new List<AppApiMessage>();
			}
		}

		/// <summary>
		/// Image upload URLs are whitelisted from a max size parameter, these sizes should match up.
		/// </summary>
		public static int
			MAX_TILE_COUNT_BEFORE_LIST_VIEW = 6,
			DEFAULT_TILE_IMPORT_WIDTH = 800,
			DEFAULT_TILE_IMPORT_HEIGHT = 400,
			DEFAULT_TILE_WIDTH = 1024,
			DEFAULT_TILE_HEIGHT = 1024,
			DEFAULT_TILE_LIST_VIEW_WIDTH = 200,
			DEFAULT_TILE_LIST_VIEW_HEIGHT = 85,
			MAX_PAGE_HEADER_IMAGE_WIDTH = 1024,
			MAX_PAGE_HEADER_IMAGE_HEIGHT = 1024,
			MAX_PAGE_HEADER_IMAGE_INAPP_WIDTH = 2048,
			MAX_PAGE_HEADER_IMAGE_INAPP_HEIGHT = 2048,
			DEFAULT_PAGE_GALLERY_WIDTH = 1024,
			DEFAULT_PAGE_GALLERY_HEIGHT = 1024,
			DEFAULT_USER_CONTENT_WIDTH = 1024,
			DEFAULT_USER_CONTENT_HEIGHT = 1024,
			DEFAULT_PAGE_GALLERY_LARGE_WIDTH = 2048,
			DEFAULT_PAGE_GALLERY_LARGE_HEIGHT = 2048,
			DEFAULT_FORM_HEADER_IMAGE_WIDTH = 800,
			DEFAULT_FORM_HEADER_IMAGE_HEIGHT = 190,
			DEFAULT_OFFER_QR_WIDTH = 400,
			DEFAULT_OFFER_QR_HEIGHT = 400,
			DEFAULT_VENDOR_LOGO_WIDTH = 1024,
			DEFAULT_VENDOR_LOGO_HEIGHT = 1024,
			DEFAULT_VENDOR_APPICON_WIDTH = 1024,
			DEFAULT_VENDOR_APPICON_HEIGHT = 1024,
			DEFAULT_LOGIN_BACKDROP_WIDTH = 1080,
			DEFAULT_LOGIN_BACKDROP_HEIGHT = 1920;

		public static bool LEFT_MENU_ITEM_VISIBLE,
			TOP_RIGHT_ICON_VISIBLE,
			MESSAGING_VISIBLE,
			ALERTS_VISIBLE;

		public static int ALERTS_COUNT = 0;

		public static string LEFT_MENU_ITEM_TITLE,
			LEFT_MENU_ITEM_IMAGE_URL,
			LEFT_MENU_ITEM_LINK_URL;

		public static Regex EMAIL_ADDRESS_REGEX = new Regex(@"[^\s]+@.+\.[a-zA-Z]+");

		public static int CONTAINER_APP_ID_CHAR_LIMIT = 30;

		/// <summary>
		/// In a tile grid layout, the width/height ratio of tiles.
		/// </summary>
		public static double DEFAULT_PAGE_RATIO = 0.5;

		public static string MYWOWAPP_LEGACY_APPLICATION_KEY = "YOUR_LEGACY_APPLICATION_KEY";

		public static string SMSSenderId = "WOWAPPS";
	}
}
