// Stand-in for the apps' API server that MobileApps.Common's services call (not the real server):
// the state it serves, read from data.json and changed in memory by the calls.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace AppApiServer
{
    public class ServerData
    {
        public AppInfo App { get; set; }
        public List<Member> Members { get; set; } = new List<Member>();
        public List<ContainerUser> ContainerUsers { get; set; } = new List<ContainerUser>();
        /// <summary>Pages and menus as the app reads them (AppApiPage / AppApiMenu JSON).</summary>
        public JsonArray Pages { get; set; } = new JsonArray();
        public JsonArray Menus { get; set; } = new JsonArray();
        public List<Offer> Offers { get; set; } = new List<Offer>();
        public List<LoyaltyProgram> LoyaltyPrograms { get; set; } = new List<LoyaltyProgram>();
        public List<Message> Messages { get; set; } = new List<Message>();

        // Written by the calls.
        public List<JsonObject> Logs { get; } = new List<JsonObject>();
        public List<JsonObject> StatisticActions { get; } = new List<JsonObject>();
        public List<JsonObject> SmsSent { get; } = new List<JsonObject>();
    }

    public class AppInfo
    {
        /// <summary>The application key the app sends as auth_key (a GUID).</summary>
        public string Key { get; set; }
        public Guid UniqueID { get; set; }
        /// <summary>Token-response settings (appTitle, appLoggingLevel, colours, ...), sent as they are.</summary>
        public JsonObject Settings { get; set; } = new JsonObject();
        /// <summary>Home flags (TRIV, PAF, UM, AV, ...), sent as they are with the home data.</summary>
        public JsonObject Home { get; set; } = new JsonObject();
        /// <summary>SNS topic per SessionTopicType name (Container, DependentApp, StandaloneApp, ClientAdmin).</summary>
        public Dictionary<string, string> TopicArns { get; set; } = new Dictionary<string, string>();
    }

    public class Member
    {
        public Guid UniqueID { get; set; } = Guid.NewGuid();
        public int Salutation { get; set; } = -1;
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string Birthday { get; set; }
        public int Logins { get; set; }
        /// <summary>Loyalty points per program.</summary>
        public Dictionary<Guid, int> Points { get; set; } = new Dictionary<Guid, int>();
        public List<Purchase> Purchases { get; set; } = new List<Purchase>();
        public HashSet<Guid> ReadMessages { get; set; } = new HashSet<Guid>();
        public List<JsonObject> DeviceEndpoints { get; set; } = new List<JsonObject>();
        /// <summary>Application keys this member's data is shared with.</summary>
        public HashSet<string> DataAccess { get; set; } = new HashSet<string>();
    }

    public class Purchase
    {
        public Guid OfferUniqueID { get; set; }
        public int Quantity { get; set; }
        public int RedemptionsRemaining { get; set; }
        public int TotalRedemptions { get; set; }
        public string ContactPhoneNumber { get; set; }
        public string ContactPostcode { get; set; }
    }

    public class ContainerUser
    {
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>CALoginType: 1 Preview, 2 ClientAdmin.</summary>
        public int LoginType { get; set; }
        public List<string> AutoLoginKeys { get; } = new List<string>();
    }

    public class Offer
    {
        public Guid UniqueID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public string TileImageUrl { get; set; }
        public string HeaderImageUrl { get; set; }
        /// <summary>Redemptions each purchased unit gives.</summary>
        public int RedemptionsPerPurchase { get; set; } = 1;
        /// <summary>The link in the vendor's QR code that redeems this offer.</summary>
        public string QRLinkUrl { get; set; }
        public string PurchaseTerm { get; set; }
        public string PurchaseSuccessText { get; set; }
        public string RedemptionSuccessText { get; set; }
    }

    public class LoyaltyProgram
    {
        public Guid UniqueID { get; set; }
        public string Reward { get; set; }
        public string RewardDescription { get; set; }
        public string CongratsTitle { get; set; }
        public string CongratsSubTitle { get; set; }
        public string TileImageUrl { get; set; }
        public string BackgroundImageUrl { get; set; }
        public bool IsTitleShownOnTile { get; set; }
        public int PointsRequired { get; set; }
        /// <summary>The link in the vendor's QR code that adds a point.</summary>
        public string ScanCode { get; set; }
    }

    public class Message
    {
        public Guid UniqueID { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public bool IsAnnouncement { get; set; }
    }
}
