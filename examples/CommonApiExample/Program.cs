// What an app using MobileApps.Common's services does: points the library at the API server (the
// stand-in in stubs/AppApiServer), signs up and logs in a member, loads home, scans a loyalty code
// until a reward is earned, redeems it and writes a log entry.
// Usage: CommonApiExample [server root, default http://127.0.0.1:53160] [application key]
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApps.Common;
using MobileApps.Common.Models.Loyalty;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using MobileApps.Common.Services;

string root = args.Length > 0 ? args[0].TrimEnd('/') : "http://127.0.0.1:53160";
SharedMobileHelper.DOMAIN_ROOT_API_URL = root;
SharedMobileHelper.BASE_API_URL = root + "/1.0.0.0";
SharedMobileHelper.APPLICATION_KEY = args.Length > 1 ? args[1] : "6f1c2b7e-3d4a-4e5f-9a8b-1c2d3e4f5a6b";
const string device = "console", platform = "Console", appVersion = "1.0.0";
string deviceId = Guid.NewGuid().ToString();
bool ok = true;

bool Show(string call, AppResponseBase response, string details = null)
{
    bool success = response != null && response.Success;
    ok &= success;
    Console.WriteLine($"{call}: {(success ? "OK" : "FAILED " + string.Join(",", response?.Errors ?? new()))}{(details != null ? " - " + details : null)}");
    return success;
}

var account = new AccountApiService();
var app = new AppApiService();
Action<Exception, SharedMobileHelper.AlertMessage> onError = (ex, alert) => Console.WriteLine($"  {alert}: {ex.Message}");

// 1. App login (no member yet): the token signup needs.
var appLogin = await account.PerformLogin(new LoginAppApiRequest(SharedMobileHelper.APPLICATION_KEY, false, previewPassword: null, appVersion, deviceId, platform, device), null, onError);
if (!Show("App login", appLogin, $"app \"{SharedMobileHelper.APPLICATION_TITLE}\" by {SharedMobileHelper.VENDOR_NAME}, logging level {SharedMobileHelper.APP_LOGGING_LEVEL}"))
    return 1;

// 2. Sign up a member, then log in as that member.
string email = $"sam.{DateTime.UtcNow:yyyyMMddHHmmssfff}@example.com", password = "pa55word";
Show("Sign up " + email, await account.SignupMember(new SignupMemberApiRequest(SharedMobileHelper.Salutation.Mr, "Sam", "Example", email, password, "1985-02-03")));
var login = await account.PerformLogin(new LoginAppApiRequest(SharedMobileHelper.APPLICATION_KEY, false, null, appVersion, deviceId, platform, device,
    username: email, password: password, isMemberLogin: true), null, onError);
Show("Member login", login, $"member logged in: {login?.MemberLoggedIn}, first login: {login?.IsFirstLogin}, name: {login?.ContactFirstName} {login?.ContactLastName}");

// 3. Home.
var home = await app.GetHome(new GetDashboardAppApiRequest());
if (Show("Home", home, $"{home.Pages?.Count} pages, {home.Offers?.Count} offers, {home.LoyaltyPrograms?.Count} loyalty programs, {home.Messages?.Count} messages ({home.AlertsCount} unread)"))
{
    foreach (var page in home.Pages)
        Console.WriteLine($"  page \"{page.Title}\" ({page.PageTypeCode})"
            + (page.TradingHoursMetaData != null ? ": " + TradingHourHelper.PrintTradingHourSmartText(page.TradingHoursMetaData.TradingHours) : null));
    foreach (var offer in home.Offers)
        Console.WriteLine($"  offer \"{offer.Title}\" {offer.Cost:0.00}");
}

// 4. Loyalty: scan the program's code (as read from the vendor's QR code) until a reward is earned, then redeem it.
var program = home.LoyaltyPrograms?.FirstOrDefault();
if (program != null)
{
    const string scannedCode = "https://harbour-cafe.example/l/coffee-card";
    ScanLoyaltyCodeApiResponse scan;
    do
    {
        scan = await app.LoyaltyScan(new ScanLoyaltyCodeApiRequest(scannedCode, program.UniqueID, "-33.8568,151.2153"));
        Show("Loyalty scan", scan, $"{scan.Result}: +{scan.PointsAdded} point, {scan.PointsRemaining} to go for \"{scan.Reward}\", rewards to redeem {scan.RewardsNotRedeemed}");
    } while (scan.Success && scan.Result != SharedMobileHelper.LoyaltyScanResult.Reward);
    var reward = await app.RedeemLoyaltyReward(new RedeemLoyaltyRewardApiRequest(program.UniqueID, "-33.8568,151.2153"));
    Show("Redeem reward", reward, $"rewards still to redeem {reward.RedemptionsRemaining}");
}

// 5. A log entry.
Show("Log entry", await app.Log(new LogRequest(new Guid(SharedMobileHelper.APPLICATION_KEY), SharedMobileHelper.AppLoggingLevel.Info,
    SharedMobileHelper.AppLogType.General, "Example run finished", $"member {email}")));

return ok ? 0 : 1;
