/*
 * Exercises the MobileApps.Common services for accounts, app content, containers and logging
 * against a local API server started in the same process. CommonApiServer starts that server and
 * points the library's static URL and key fields at it. xUnit builds one CommonApiServer for the
 * whole CommonApi collection and passes it to each test class's constructor. Because the library
 * keeps its access token in a static field, each call uses the token of the most recent login, so
 * most tests begin with LoginNewMember. Every read of the server's records happens inside a lock
 * on Server.Data.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppApiServer;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.ContainerApp;
using MobileApps.Common.Models.Loyalty;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Services;
using Xunit;
using static MobileApps.Common.SharedMobileHelper;

namespace LabelPrinter.Tests
{
    /// <summary>The stand-in API server, with MobileApps.Common pointed at it (its settings are static, so these tests share one collection).</summary>
    public sealed class CommonApiServer : IDisposable
    {
        /// <summary>
        /// The start URL asks for port 0, so the library is pointed at Server.RootUrl and
        /// Server.BaseApiUrl as the started server reports them.
        /// </summary>
        public ServerHost Server { get; } = ServerHost.Start("http://127.0.0.1:0");

        /// <summary>
        /// These assignments change process-wide static fields, so every later use of
        /// SharedMobileHelper in the same run talks to this server.
        /// </summary>
        public CommonApiServer()
        {
            DOMAIN_ROOT_API_URL = Server.RootUrl;
            BASE_API_URL = Server.BaseApiUrl;
            // The key is taken from the server's own app record, so login requests carry a key the
            // server knows.
            APPLICATION_KEY = Server.Data.App.Key;
        }

        public void Dispose() => Server.Dispose();

        /// <summary>
        /// With no email this builds an app-level login (isMemberLogin false); with an email it
        /// builds a member login for that username and password.
        /// </summary>
        public static LoginAppApiRequest Login(string email = null, string password = null)
            => new LoginAppApiRequest(APPLICATION_KEY, false, previewPassword: null, "1.0", "test-device", "Test", "xunit",
                username: email, password: password, isMemberLogin: email != null);

        /// <summary>Signs up a new member with an app login's token, then logs in as that member.</summary>
        public async Task<Member> LoginNewMember()
        {
            var account = new AccountApiService();
            await account.PerformLogin(Login(), null, null);
            // The "N" format gives 32 hex digits without hyphens, so each call creates a new
            // address and signups never collide on the shared server.
            string email = $"m{Guid.NewGuid():N}@example.com";
            Assert.True((await account.SignupMember(new SignupMemberApiRequest(Salutation.Ms, "Test", "Member", email, "pw-1", null))).Success);
            Assert.True((await account.PerformLogin(Login(email, "pw-1"), null, null)).MemberLoggedIn);
            // The Member returned is the server's own record, so tests can later see the server's
            // changes on it, as they do with DeviceEndpoints and DataAccess.
            lock (Server.Data)
                return Server.Data.Members.Single(m => m.EmailAddress == email);
        }
    }

    /// <summary>
    /// ICollectionFixture makes xUnit create the server once for the collection and dispose it
    /// after the last test.
    /// </summary>
    [CollectionDefinition("CommonApi")]
    public class CommonApiCollection : ICollectionFixture<CommonApiServer> { }

    [Collection("CommonApi")]
    public class CommonApiServiceTests
    {
        /// <summary>
        /// These ids must match records already on the server:
        /// HomeBringsPagesOffersProgramsAndMenus asserts that the single offer and loyalty program
        /// have exactly these ids.
        /// </summary>
        static readonly Guid CoffeeCard = new Guid("e0000000-0000-4000-8000-000000000001");
        static readonly Guid Breakfast = new Guid("d0000000-0000-4000-8000-000000000001");
        static readonly Guid ThanksMessage = new Guid("f0000000-0000-4000-8000-000000000002");
        readonly CommonApiServer api;
        readonly AppApiService app = new AppApiService();

        public CommonApiServiceTests(CommonApiServer api) => this.api = api;

        [Fact]
        public async Task SignupAddsAMemberWhoLogsInWithThatPasswordOnly()
        {
            var account = new AccountApiService();
            await account.PerformLogin(CommonApiServer.Login(), null, null);
            string email = $"s{Guid.NewGuid():N}@example.com";

            Assert.True((await account.SignupMember(new SignupMemberApiRequest(Salutation.Mr, "Sam", "Signup", email, "right", null))).Success);
            // A second signup with the same email is refused with only USERNAME_ALREADY_EXISTS,
            // whatever password it carries.
            Assert.Equal(new[] { ErrorCode.USERNAME_ALREADY_EXISTS }, (await account.SignupMember(new SignupMemberApiRequest(Salutation.Mr, "Sam", "Signup", email, "x", null))).Errors);
            Assert.Contains(ErrorCode.LOGIN_ERRROR, (await account.PerformLogin(CommonApiServer.Login(email, "wrong"), null, null)).Errors);
            var login = await account.PerformLogin(CommonApiServer.Login(email, "right"), null, null);

            Assert.True(login.MemberLoggedIn);
            // A member login stores its token in the static ACCESS_TOKEN, which every later call
            // in the process sends.
            Assert.Equal(login.AccessToken, ACCESS_TOKEN);
            Assert.Equal("Harbour Cafe", APPLICATION_TITLE);
        }

        [Fact]
        public async Task RegisterDeviceEndpointStoresAndDeregistersTheEndpoint()
        {
            var member = await api.LoginNewMember();
            var account = new AccountApiService();

            // The same endpoint is registered and then sent again with deregister set, which takes
            // it off the member's record; the server keeps each endpoint under the key "E".
            Assert.True((await account.RegisterDeviceEndpoint(new RegisterDeviceEndpointRequest(new Guid(APPLICATION_KEY), "arn:topic", "arn:endpoint-1", "Android", "Pixel", false, false))).Success);
            lock (api.Server.Data) Assert.Equal("arn:endpoint-1", (string)member.DeviceEndpoints.Single()["E"]);
            Assert.True((await account.RegisterDeviceEndpoint(new RegisterDeviceEndpointRequest(new Guid(APPLICATION_KEY), "arn:topic", "arn:endpoint-1", "Android", "Pixel", false, false, deregister: true))).Success);
            lock (api.Server.Data) Assert.Empty(member.DeviceEndpoints);
        }

        [Fact]
        public async Task MarkingAMessageReadShowsInHomeAndInTheNotificationCount()
        {
            await api.LoginNewMember();
            var account = new AccountApiService();
            // A new member starts with one unread user message, and reading ThanksMessage brings
            // the count from 1 to 0.
            Assert.Equal(1, (await account.UpdateNotificationCount(new UpdateNotificationCountRequest(false, UpdateNotificationType.UserMessages))).NewCount);

            Assert.True((await app.MarkMessageAsRead(new MarkMessageAsReadApiRequest(ThanksMessage, true))).Success);

            Assert.Equal(0, (await account.UpdateNotificationCount(new UpdateNotificationCountRequest(false, UpdateNotificationType.UserMessages))).NewCount);
            var home = await app.GetHome(new GetDashboardAppApiRequest());
            Assert.True(home.Messages.Single(m => m.UniqueID == ThanksMessage).HasRead);
            // AlertsCount is expected to stay at 1 after the message is read.
            Assert.Equal(1, home.AlertsCount);
        }

        [Fact]
        public async Task HomeBringsPagesOffersProgramsAndMenus()
        {
            await api.LoginNewMember();

            var home = await app.GetHome(new GetDashboardAppApiRequest());

            Assert.True(home.Success);
            Assert.Equal(new[] { "Welcome", "Opening hours", "Contact" }, home.Pages.Select(p => p.Title));
            // Pages[1] is "Opening hours" by the order asserted above, and it carries seven
            // trading-hour entries.
            Assert.Equal(7, home.Pages[1].TradingHoursMetaData.TradingHours.Count);
            Assert.Equal(Breakfast, home.Offers.Single().UniqueID);
            Assert.Equal(CoffeeCard, home.LoyaltyPrograms.Single().UniqueID);
            Assert.Equal("main", home.Menus.Single().Key);
        }

        [Fact]
        public async Task LoyaltyScansAddPointsUntilARewardWhichRedeemingUsesUp()
        {
            await api.LoginNewMember();
            // The same scan is sent three times: 2 points remain after the first, the second is OK
            // and the third reaches a reward.
            var scan = new ScanLoyaltyCodeApiRequest("https://harbour-cafe.example/l/coffee-card", CoffeeCard, null);

            Assert.Equal(2, (await app.LoyaltyScan(scan)).PointsRemaining);
            Assert.Equal(LoyaltyScanResult.OK, (await app.LoyaltyScan(scan)).Result);
            Assert.Equal(LoyaltyScanResult.Reward, (await app.LoyaltyScan(scan)).Result);
            Assert.Equal(1, (await app.GetLoyaltyProgram(new GetLoyaltyProgramApiRequest(CoffeeCard))).RewardsNotRedeemed);
            // A link on another host is refused with COULD_NOT_PROCESS_QR_LINK even though the
            // program id is right.
            Assert.Equal(new[] { ErrorCode.COULD_NOT_PROCESS_QR_LINK }, (await app.LoyaltyScan(new ScanLoyaltyCodeApiRequest("https://elsewhere.example/x", CoffeeCard, null))).Errors);

            var reward = await app.RedeemLoyaltyReward(new RedeemLoyaltyRewardApiRequest(CoffeeCard, null));

            Assert.True(reward.Success);
            // Redeeming the single reward leaves 0, so a second redemption fails.
            Assert.Equal(0, reward.RedemptionsRemaining);
            Assert.False((await app.RedeemLoyaltyReward(new RedeemLoyaltyRewardApiRequest(CoffeeCard, null))).Success);
        }

        [Fact]
        public async Task APurchasedOfferIsRedeemedOnceByItsQrLink()
        {
            await api.LoginNewMember();
            var redeem = new RedeemOfferApiRequest("https://harbour-cafe.example/o/breakfast-for-two");
            // Before the offer is bought, its QR link finds no purchase.
            Assert.Equal(new[] { ErrorCode.OFFER_PURCHASE_NOT_FOUND }, (await app.RedeemOffer(redeem)).Errors);

            var purchase = await app.PurchaseOffer(new PurchaseOfferApiRequest(Breakfast, 1, Salutation.Ms, "Test", "Member", "0400 000 000", "2000", null, null));

            Assert.True(purchase.Success);
            Assert.Equal("Valid Monday to Friday until 11am.", purchase.PurchaseTerm);
            Assert.Equal(1, (await app.GetOffer(new GetOfferApiRequest(Breakfast))).RedemptionsRemaining);
            var redeemed = await app.RedeemOffer(redeem);
            // Comparing tuples checks both counts in one assertion: 0 remaining out of 1 in total
            // after the one purchased unit is used.
            Assert.Equal((0, 1), (redeemed.RedemptionsRemaining, redeemed.TotalRedemptions));
            Assert.Equal(new[] { ErrorCode.OFFER_PURCHASE_ALREADY_REDEEMED }, (await app.RedeemOffer(redeem)).Errors);
        }

        [Fact]
        public async Task StatisticActionsAndSmsSharesAreRecorded()
        {
            var member = await api.LoginNewMember();
            var page = new Guid("c0000000-0000-4000-8000-000000000001");

            Assert.True((await app.RegisterStatisticAction(new RegisterStatisticActionApiRequest(StatisticActionType.PageClick, page, "-33.8,151.2"))).Success);
            Assert.True((await app.ShareAppViaSMS(new ShareAppViaSMSApiRequest(new() { new AppApiShareAppSMSContact { Name = "Kim", PhoneNumber = "+61400000001" } }, "Try this app"))).Success);
            // A share with an empty contact list fails.
            Assert.False((await app.ShareAppViaSMS(new ShareAppViaSMSApiRequest(new(), "Nobody to send to"))).Success);

            lock (api.Server.Data)
            {
                // The server keeps ids as strings and action types as numbers, so the member id is
                // compared in Guid's default hyphenated form and PageClick as 1.
                Assert.Contains(api.Server.Data.StatisticActions, a => (string)a["MemberUID"] == member.UniqueID.ToString() && (string)a["UniqueID"] == page.ToString() && (int)a["ActionType"] == 1);
                Assert.Contains(api.Server.Data.SmsSent, s => (string)s["To"] == "+61400000001" && (string)s["Message"] == "Try this app");
            }
        }

        [Fact]
        public async Task LogSendsTheEntryToTheServer()
        {
            await api.LoginNewMember();
            // The Guid makes the message unique, so Logged cannot match an entry written by
            // another test on the shared server.
            string message = "log test " + Guid.NewGuid();

            Log.Warn(message, "details");

            // Log.Warn returns before the entry reaches the server, so this polls 50 times at 100
            // ms, about 5 seconds at most.
            for (int i = 0; i < 50 && !Logged(); i++)
                await Task.Delay(100);
            Assert.True(Logged());
            bool Logged()
            {
                lock (api.Server.Data)
                    return api.Server.Data.Logs.Any(l => (string)l["M"] == message && (int)l["L"] == (int)AppLoggingLevel.Warn && (string)l["D"] == "details");
            }
        }

        [Fact]
        public async Task TheLoggerSendsWhatWasQueuedBeforeFlushReturnsAndGoesOnAfterAFailedSend()
        {
            await api.LoginNewMember();
            var sent = new System.Collections.Generic.List<string>();
            var sending = new ManualResetEventSlim();
            // The delegate takes the place of the server send: it signals that a send has started,
            // takes 200 ms, throws for "bad" and records any other message.
            var logger = new ThreadedLogger { AsyncLogMessage = r => { sending.Set(); Thread.Sleep(200); if (r.Message == "bad") throw new InvalidOperationException(); lock (sent) sent.Add(r.Message); } };
            logger.LogMessage(new LogRequest(Guid.Empty, AppLoggingLevel.Warn, AppLogType.General, "bad", null));
            // Waiting for the signal means "good" is queued while "bad" is still being sent.
            Assert.True(sending.Wait(5000));
            logger.LogMessage(new LogRequest(Guid.Empty, AppLoggingLevel.Warn, AppLogType.General, "good", null));

            var flushed = Task.Run(logger.Flush);
            // Assert.Same passes only if Flush finished before the 5-second delay.
            Assert.Same(flushed, await Task.WhenAny(flushed, Task.Delay(5000)));
            // Only "good" was recorded: "bad" threw before being added, and the logger still went
            // on to send the next entry.
            Assert.Equal(new[] { "good" }, sent);
            logger.Dispose();

            // This part asserts nothing, so it passes as long as Log.Warn throws no exception
            // while the key is null; the finally block restores the key for the rest of the
            // collection.
            var key = APPLICATION_KEY;
            APPLICATION_KEY = null;
            try { Log.Warn("logged before the app has its key"); }
            finally { APPLICATION_KEY = key; }
        }

        [Fact]
        public async Task ContainerServiceValidatesLoginsGivesLoginUrlsTopicsAndRemovesDataAccess()
        {
            var member = await api.LoginNewMember();
            var container = new ContainerAppApiService();

            // The server's admin address validates as ClientAdmin and an unknown address as
            // Invalid.
            Assert.Equal(CALoginType.ClientAdmin, (await container.ValidateLogin(new ValidateLoginApiRequest("admin@harbour-cafe.example"))).LoginType);
            Assert.Equal(CALoginType.Invalid, (await container.ValidateLogin(new ValidateLoginApiRequest("nobody@example.com"))).LoginType);
            Assert.StartsWith(api.Server.RootUrl + "/ca/auto-login/", (await container.GetLoginUrl(new GetCAAutoLoginUrlApiRequest("admin@harbour-cafe.example", "admin-pass", "dev-1"))).AutoLoginUrl);
            // The right email with a wrong password gives CONTAINER_AUTH_ERROR instead of a login
            // URL.
            Assert.Equal(new[] { ErrorCode.CONTAINER_AUTH_ERROR }, (await container.GetLoginUrl(new GetCAAutoLoginUrlApiRequest("admin@harbour-cafe.example", "wrong", "dev-1"))).Errors);
            // The topic request sends the current member token and the app's id, and the server
            // answers with a fixed topic ARN.
            Assert.Equal("arn:aws:sns:ap-southeast-2:000000000000:container",
                (await container.GetTopicArnForNotifications(new GetSessionTopicArnRequest(ACCESS_TOKEN, api.Server.Data.App.UniqueID, SessionTopicType.Container))).TopicArn);

            // Removing data access for this app's key takes that key out of the member's
            // DataAccess on the server.
            Assert.True((await container.RemoveDataAccess(new RemoveDataAccessApiRequest(APPLICATION_KEY))).Success);
            lock (api.Server.Data) Assert.DoesNotContain(APPLICATION_KEY, member.DataAccess);
        }

        [Fact]
        public async Task AFailedCallComesBackAsTheServiceErrorResult()
        {
            await api.LoginNewMember();
            // The real token is saved and restored in finally, because the token is static and the
            // other tests in the collection need a valid one.
            string token = ACCESS_TOKEN;
            ACCESS_TOKEN = "not-a-token";
            try
            {
                var home = await app.GetHome(new GetDashboardAppApiRequest());

                // The rejected call comes back as a result object rather than an exception:
                // Success is false, the only error is INTERNAL_SERVER_ERROR and Pages is null.
                Assert.False(home.Success);
                Assert.Equal(new[] { ErrorCode.INTERNAL_SERVER_ERROR }, home.Errors);
                Assert.Null(home.Pages);
            }
            finally
            {
                ACCESS_TOKEN = token;
            }
        }
    }
}
