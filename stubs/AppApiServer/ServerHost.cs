// Stand-in for the apps' API server that MobileApps.Common's services call (not the real server):
// the /token endpoint and the JSON endpoints under {root}/1.0.0.0/app that AccountApiService,
// AppApiService and ContainerAppApiService call, answered from the data file's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace AppApiServer
{
    public sealed class ServerHost : IDisposable
    {
        public const string DefaultUrl = "http://127.0.0.1:53160";
        public const string ApiVersionPath = "/1.0.0.0";

        // The values of SharedMobileHelper.ErrorCode that this server answers with.
        public enum ErrorCode
        {
            APP_AUTH_ERROR = 2, REQUEST_INVALID_PARAMETERS = 4, RECORD_NOT_FOUND = 5, APP_NOT_FOUND = 7,
            USERNAME_ALREADY_EXISTS = 8, MEMBER_NOT_FOUND = 11, OFFER_NOT_FOUND = 15, OFFER_PURCHASE_NOT_FOUND = 16,
            OFFER_PURCHASE_ALREADY_REDEEMED = 17, LOYALTY_SCAN_CODE_NOT_PROVIDED = 20, LOYALTY_SCAN_MEMBER_NOT_FOUND = 21,
            LOYALTY_SCAN_LOYALTY_PROGRAM_NOT_FOUND = 22, COULD_NOT_PROCESS_QR_LINK = 29, CONTAINER_AUTH_ERROR = 33
        }

        private class Session
        {
            public Member Member;
            public ContainerUser ContainerUser;
        }

        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        public WebApplication App { get; }
        /// <summary>The server root, for SharedMobileHelper.DOMAIN_ROOT_API_URL (no trailing "/").</summary>
        public string RootUrl { get; }
        /// <summary>For SharedMobileHelper.BASE_API_URL (no trailing "/").</summary>
        public string BaseApiUrl => RootUrl + ApiVersionPath;
        /// <summary>The state the calls read and change; lock it while reading from another thread.</summary>
        public ServerData Data { get; }

        public static ServerHost Start(string url = DefaultUrl, string dataFile = null)
            => new ServerHost(url, dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));

        private ServerHost(string url, string dataFile)
        {
            Data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            foreach (var m in Data.Members)
                m.DataAccess.Add(Data.App.Key);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            App = builder.Build();
            MapEndpoints(App);
            App.StartAsync().GetAwaiter().GetResult();
            RootUrl = App.Urls.First().TrimEnd('/');
            Console.WriteLine($"App API stand-in listening on {RootUrl}");
        }

        public void Dispose()
        {
            App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)App).Dispose();
        }

        /// <summary>How a password is kept and sent back as "memberCryptedPassword".</summary>
        public static string Crypt(string password) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

        private void MapEndpoints(WebApplication app)
        {
            app.MapPost("/token", (Func<HttpContext, Task<IResult>>)Token);

            // AccountApiService
            Post(app, "signup-member", SignupMember);
            Post(app, "register-device-endpoint", (s, b) =>
            {
                if (s.Member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
                s.Member.DeviceEndpoints.RemoveAll(e => (string)e["E"] == Str(b, "E"));
                if (!Bool(b, "U"))
                    s.Member.DeviceEndpoints.Add(b);
                return new JsonObject();
            });
            Post(app, "update-notification-count", (s, b) =>
            {
                if (s.Member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
                bool shoutOuts = Int(b, "UNT") == 0;
                return new JsonObject { ["NewCount"] = Unread(s.Member).Count(m => m.IsAnnouncement == shoutOuts) };
            });

            // AppApiService
            app.MapGet(ApiVersionPath + "/app/home", (HttpContext ctx) => Authorised(ctx, null, out var s) ?? Json(Home(s)));
            Post(app, "log", (s, b) =>
            {
                if (string.IsNullOrEmpty(Str(b, "M"))) return Fail(ErrorCode.REQUEST_INVALID_PARAMETERS);
                Data.Logs.Add(b);
                Console.WriteLine($"LOG level={Int(b, "L")} type={Int(b, "T")}: {Str(b, "M")}");
                return new JsonObject();
            });
            Post(app, "register-statistic-action", (s, b) =>
            {
                b["MemberUID"] = s.Member?.UniqueID.ToString();
                Data.StatisticActions.Add(b);
                return new JsonObject();
            });
            Post(app, "message/mark-as-read", (s, b) =>
            {
                if (s.Member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
                var message = Data.Messages.FirstOrDefault(m => m.UniqueID == Guid(b, "UniqueID"));
                if (message == null) return Fail(ErrorCode.RECORD_NOT_FOUND);
                if (Bool(b, "HasRead")) s.Member.ReadMessages.Add(message.UniqueID);
                else s.Member.ReadMessages.Remove(message.UniqueID);
                return new JsonObject();
            });
            Post(app, "share-app/sms", (s, b) =>
            {
                var contacts = b["Contacts"] as JsonArray;
                if (contacts == null || contacts.Count == 0 || string.IsNullOrEmpty(Str(b, "Message")))
                    return Fail(ErrorCode.REQUEST_INVALID_PARAMETERS);
                foreach (var c in contacts)
                    Data.SmsSent.Add(new JsonObject { ["To"] = Str(c, "PN"), ["Name"] = Str(c, "N"), ["Message"] = Str(b, "Message") });
                return new JsonObject();
            });
            Post(app, "purchase-offer", PurchaseOffer);
            Post(app, "redeem-offer", RedeemOffer);
            Post(app, "offer", (s, b) =>
            {
                var offer = Data.Offers.FirstOrDefault(o => o.UniqueID == Guid(b, "OUID"));
                if (offer == null) return Fail(ErrorCode.OFFER_NOT_FOUND);
                var o = OfferJson(offer, s.Member);
                o["TIU"] = offer.TileImageUrl;
                o["HIU"] = offer.HeaderImageUrl;
                return o;
            });
            Post(app, "loyalty-program", (s, b) =>
            {
                var program = Data.LoyaltyPrograms.FirstOrDefault(p => p.UniqueID == Guid(b, "UID"));
                if (program == null) return Fail(ErrorCode.RECORD_NOT_FOUND);
                var o = ProgramJson(program, s.Member);
                o["TIU"] = program.TileImageUrl;
                o["BIU"] = program.BackgroundImageUrl;
                return o;
            });
            Post(app, "loyalty-program/redeem-reward", (s, b) =>
            {
                if (s.Member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
                var program = Data.LoyaltyPrograms.FirstOrDefault(p => p.UniqueID == Guid(b, "LoyaltyProgramUniqueID"));
                if (program == null) return Fail(ErrorCode.RECORD_NOT_FOUND);
                int points = s.Member.Points.GetValueOrDefault(program.UniqueID);
                if (points < program.PointsRequired) return Fail(ErrorCode.RECORD_NOT_FOUND);
                s.Member.Points[program.UniqueID] = points -= program.PointsRequired;
                return new JsonObject { ["RR"] = points / program.PointsRequired };
            });
            Post(app, "s/l", LoyaltyScan);

            // ContainerAppApiService
            Post(app, "container/validate-login", (s, b) =>
            {
                var user = Data.ContainerUsers.FirstOrDefault(u => string.Equals(u.Username, Str(b, "Username"), StringComparison.OrdinalIgnoreCase));
                return new JsonObject { ["LT"] = user?.LoginType ?? 0 };
            });
            Post(app, "container/ca-login-url", (s, b) =>
            {
                var user = Data.ContainerUsers.FirstOrDefault(u => string.Equals(u.Username, Str(b, "Username"), StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Password != Str(b, "Password")) return Fail(ErrorCode.CONTAINER_AUTH_ERROR);
                string key = System.Guid.NewGuid().ToString("N");
                user.AutoLoginKeys.Add(key);
                return new JsonObject { ["ALU"] = $"{RootUrl}/ca/auto-login/{key}?device={WebUtility.UrlEncode(Str(b, "DeviceIdentifier"))}" };
            });
            Post(app, "container/session-topicarn", (s, b) =>
            {
                if (Guid(b, "AUID") != Data.App.UniqueID) return Fail(ErrorCode.APP_NOT_FOUND);
                var types = new[] { "Container", "DependentApp", "StandaloneApp", "ClientAdmin" };
                int type = Int(b, "T");
                if (type < 0 || type >= types.Length || !Data.App.TopicArns.TryGetValue(types[type], out var arn))
                    return Fail(ErrorCode.RECORD_NOT_FOUND);
                return new JsonObject { ["TA"] = arn };
            }, tokenInBody: "AT");
            Post(app, "container/remove-data-access", (s, b) =>
            {
                if (s.Member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
                if (Str(b, "AK") != Data.App.Key) return Fail(ErrorCode.APP_NOT_FOUND);
                s.Member.DataAccess.Remove(Data.App.Key);
                return new JsonObject();
            });
        }

        private async Task<IResult> Token(HttpContext ctx)
        {
            var form = await ctx.Request.ReadFormAsync();
            IResult Refuse(string description) => Results.Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = description }, statusCode: 400);

            if (form["grant_type"] != "password" || form["auth_key"] != Data.App.Key)
                return Refuse(nameof(ErrorCode.APP_AUTH_ERROR));
            if (!string.IsNullOrEmpty(form["provider"]))
                return Refuse("OAUTH_PROVIDER_TECHNICAL_ERROR");    // no OAuth provider behind this stand-in

            lock (Data)
            {
                var session = new Session();
                var response = new JsonObject
                {
                    ["token_type"] = "bearer",
                    ["expires_in"] = 86399,
                    ["appKey"] = Data.App.Key,
                };
                foreach (var setting in Data.App.Settings)
                    response[setting.Key] = setting.Value?.DeepClone();

                if (string.Equals(form["is_member_login"], "true", StringComparison.OrdinalIgnoreCase))
                {
                    string username = form["username"];
                    var member = Data.Members.FirstOrDefault(m => string.Equals(m.EmailAddress, username, StringComparison.OrdinalIgnoreCase));
                    if (member == null)
                        response["memberNotFound"] = true;
                    else
                    {
                        bool crypted = string.Equals(form["member_password_crypted"], "true", StringComparison.OrdinalIgnoreCase);
                        string sent = form["password"];
                        if ((crypted ? sent : Crypt(sent)) != Crypt(member.Password))
                            return Refuse("The user name or password is incorrect.");
                        session.Member = member;
                        member.Logins++;
                        response["userName"] = member.EmailAddress;
                        response["memberCryptedPassword"] = WebUtility.UrlEncode(Crypt(member.Password));
                        response["isFirstLogin"] = member.Logins == 1;
                        response["contactSalutation"] = member.Salutation;
                        response["contactFirstName"] = member.FirstName;
                        response["contactLastName"] = member.LastName;
                    }
                }

                string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                sessions[token] = session;
                response["access_token"] = token;
                return Json(response);
            }
        }

        private JsonObject SignupMember(Session s, JsonObject b)
        {
            string email = Str(b, "EA")?.Trim();
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(Str(b, "P")))
                return Fail(ErrorCode.REQUEST_INVALID_PARAMETERS);
            if (Data.Members.Any(m => string.Equals(m.EmailAddress, email, StringComparison.OrdinalIgnoreCase)))
                return Fail(ErrorCode.USERNAME_ALREADY_EXISTS);
            var member = new Member
            {
                Salutation = Int(b, "T"), FirstName = Str(b, "FN"), LastName = Str(b, "LN"),
                EmailAddress = email, Password = Str(b, "P"), Birthday = Str(b, "B")
            };
            member.DataAccess.Add(Data.App.Key);
            Data.Members.Add(member);
            return new JsonObject();
        }

        private JsonObject Home(Session s)
        {
            lock (Data)
            {
                var home = new JsonObject();
                foreach (var flag in Data.App.Home)
                    home[flag.Key] = flag.Value?.DeepClone();
                home["P"] = Data.Pages.DeepClone();
                home["LP"] = new JsonArray(Data.LoyaltyPrograms.Select(p => (JsonNode)new JsonObject
                {
                    ["UID"] = p.UniqueID, ["RE"] = p.Reward, ["TIU"] = p.TileImageUrl, ["ITSOT"] = p.IsTitleShownOnTile
                }).ToArray());
                home["O"] = new JsonArray(Data.Offers.Select(o => (JsonNode)OfferJson(o, s.Member)).ToArray());
                home["ME"] = new JsonArray(Data.Messages.Select(m => (JsonNode)new JsonObject
                {
                    ["UID"] = m.UniqueID, ["T"] = m.Title, ["B"] = m.Body, ["IA"] = m.IsAnnouncement,
                    ["HR"] = s.Member != null && s.Member.ReadMessages.Contains(m.UniqueID)
                }).ToArray());
                home["M"] = Data.Menus.DeepClone();
                home["AC"] = s.Member == null ? 0 : Unread(s.Member).Count();
                home["E"] = new JsonArray();
                return home;
            }
        }

        private JsonObject PurchaseOffer(Session s, JsonObject b)
        {
            var offer = Data.Offers.FirstOrDefault(o => o.UniqueID == Guid(b, "OUID"));
            if (offer == null) return Fail(ErrorCode.OFFER_NOT_FOUND);
            int quantity = Int(b, "Q");
            if (quantity < 1) return Fail(ErrorCode.REQUEST_INVALID_PARAMETERS);
            // Without a member login the buyer names the member by email address and password.
            var member = s.Member ?? Data.Members.FirstOrDefault(m => string.Equals(m.EmailAddress, Str(b, "EA"), StringComparison.OrdinalIgnoreCase) && m.Password == Str(b, "P"));
            if (member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
            member.Purchases.Add(new Purchase
            {
                OfferUniqueID = offer.UniqueID, Quantity = quantity, RedemptionsRemaining = quantity * offer.RedemptionsPerPurchase,
                ContactPhoneNumber = Str(b, "CPN"), ContactPostcode = Str(b, "CP")
            });
            return new JsonObject { ["PT"] = offer.PurchaseTerm, ["PST"] = offer.PurchaseSuccessText };
        }

        private JsonObject RedeemOffer(Session s, JsonObject b)
        {
            if (s.Member == null) return Fail(ErrorCode.MEMBER_NOT_FOUND);
            var offer = Data.Offers.FirstOrDefault(o => o.QRLinkUrl != null && o.QRLinkUrl == Str(b, "QRLinkUrl"));
            if (offer == null) return Fail(ErrorCode.COULD_NOT_PROCESS_QR_LINK);
            var purchases = s.Member.Purchases.Where(p => p.OfferUniqueID == offer.UniqueID).ToList();
            if (purchases.Count == 0) return Fail(ErrorCode.OFFER_PURCHASE_NOT_FOUND);
            var purchase = purchases.FirstOrDefault(p => p.RedemptionsRemaining > 0);
            if (purchase == null) return Fail(ErrorCode.OFFER_PURCHASE_ALREADY_REDEEMED);
            purchase.RedemptionsRemaining--;
            purchase.TotalRedemptions++;
            return new JsonObject
            {
                ["OUID"] = offer.UniqueID, ["RR"] = purchases.Sum(p => p.RedemptionsRemaining), ["TR"] = purchases.Sum(p => p.TotalRedemptions),
                ["PT"] = offer.PurchaseTerm, ["RST"] = offer.RedemptionSuccessText
            };
        }

        private JsonObject LoyaltyScan(Session s, JsonObject b)
        {
            string code = Str(b, "QRLinkUrl");
            if (string.IsNullOrEmpty(code)) return Fail(ErrorCode.LOYALTY_SCAN_CODE_NOT_PROVIDED);
            if (s.Member == null) return Fail(ErrorCode.LOYALTY_SCAN_MEMBER_NOT_FOUND);
            var program = Data.LoyaltyPrograms.FirstOrDefault(p => p.UniqueID == Guid(b, "LoyaltyProgramUniqueID"));
            if (program == null) return Fail(ErrorCode.LOYALTY_SCAN_LOYALTY_PROGRAM_NOT_FOUND);
            if (code != program.ScanCode) return Fail(ErrorCode.COULD_NOT_PROCESS_QR_LINK);
            int points = s.Member.Points[program.UniqueID] = s.Member.Points.GetValueOrDefault(program.UniqueID) + 1;
            var o = ProgramJson(program, s.Member);
            o["LPUID"] = program.UniqueID;
            o["PA"] = 1;
            o["LSR"] = points % program.PointsRequired == 0 ? 2 : 1;     // LoyaltyScanResult Reward / OK
            return o;
        }

        private JsonObject OfferJson(Offer offer, Member member) => new JsonObject
        {
            ["UID"] = offer.UniqueID, ["T"] = offer.Title, ["D"] = offer.Description, ["C"] = offer.Cost,
            ["RR"] = member?.Purchases.Where(p => p.OfferUniqueID == offer.UniqueID).Sum(p => p.RedemptionsRemaining) ?? 0
        };

        private JsonObject ProgramJson(LoyaltyProgram program, Member member)
        {
            int points = member?.Points.GetValueOrDefault(program.UniqueID) ?? 0;
            return new JsonObject
            {
                ["UID"] = program.UniqueID, ["RE"] = program.Reward, ["RD"] = program.RewardDescription,
                ["CT"] = program.CongratsTitle, ["CST"] = program.CongratsSubTitle, ["PRQ"] = program.PointsRequired,
                ["PRM"] = program.PointsRequired - points % program.PointsRequired, ["RNR"] = points / program.PointsRequired
            };
        }

        private IEnumerable<Message> Unread(Member member) => Data.Messages.Where(m => !member.ReadMessages.Contains(m.UniqueID));

        /// <summary>Maps POST {root}/1.0.0.0/app/{path}: bearer token checked, JSON body in, JSON with "S" and "E" out.</summary>
        private void Post(WebApplication app, string path, Func<Session, JsonObject, JsonObject> handler, string tokenInBody = null)
        {
            app.MapPost($"{ApiVersionPath}/app/{path}", async (HttpContext ctx) =>
            {
                JsonObject body;
                try { body = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync()) as JsonObject; }
                catch (JsonException) { body = null; }
                if (body == null)
                    return Results.BadRequest("A JSON object body is expected.");
                var denied = Authorised(ctx, tokenInBody == null ? null : Str(body, tokenInBody), out var session);
                if (denied != null)
                    return denied;
                JsonObject response;
                lock (Data)
                    response = handler(session, body);
                if (response["E"] == null)
                    response["E"] = new JsonArray();
                response["S"] = ((JsonArray)response["E"]).Count == 0;
                return Json(response);
            });
        }

        private IResult Authorised(HttpContext ctx, string bodyToken, out Session session)
        {
            session = null;
            string header = ctx.Request.Headers.Authorization;
            string token = header != null && header.StartsWith("Bearer ") ? header.Substring(7) : null;
            lock (Data)
            {
                if (token == null || !sessions.TryGetValue(token, out session) || (bodyToken != null && bodyToken != token))
                    return Results.Unauthorized();
            }
            return null;
        }

        private static JsonObject Fail(params ErrorCode[] codes) => new JsonObject { ["E"] = new JsonArray(codes.Select(c => (JsonNode)(int)c).ToArray()) };
        private static IResult Json(JsonObject o) => Results.Text(o.ToJsonString(), "application/json");
        private static string Str(JsonNode b, string key) => b[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;
        private static int Int(JsonNode b, string key) => b[key] is JsonValue v && v.TryGetValue(out int i) ? i : 0;
        private static bool Bool(JsonNode b, string key) => b[key] is JsonValue v && v.TryGetValue(out bool x) && x;
        private static Guid Guid(JsonNode b, string key) => System.Guid.TryParse(Str(b, key), out var g) ? g : System.Guid.Empty;
    }
}
