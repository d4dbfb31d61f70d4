/*
 * Describes one page or tile exchanged with the app API through Json.NET. Each property is read
 * and written under the short key in its JsonProperty attribute, so the keys, not the C# names,
 * form the wire format. A property can be renamed freely, but changing a key breaks the exchange.
 * A page can nest more pages through ChildPages, and it can carry ticker images, comments, like
 * and comment settings, and map, contact and trading-hours metadata. AppApiTickerImage is the
 * element type of TickerImages.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models
{
    public class AppApiPage
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("T")]
        public string Title { get; set; }

        [JsonProperty("ST")]
        public string SubTitle { get; set; }

        [JsonProperty("B")]
        public string Body { get; set; }

        [JsonProperty("C")]
        public string Code { get; set; }

        [JsonProperty("PTC")]
        public string PageTypeCode { get; set; }

        [JsonProperty("LU")]
        public string LinkUrl { get; set; }

        [JsonProperty("I")]
        public string TileImageUrl { get; set; }

        [JsonProperty("HI")]
        public string HeaderImageUrl { get; set; }

        [JsonProperty("LW")]
        public bool LoginWall { get; set; }

        [JsonProperty("LWT")]
        public string LoginWallText { get; set; }

        [JsonProperty("IHV")]
        public bool IsHeaderVideo { get; set; }

        [JsonProperty("CTABT")]
        public string CallToActionButtonTitle { get; set; }

        /// <summary>
        /// Nullable, so a missing or null key leaves no button type at all rather than the enum's
        /// default value.
        /// </summary>
        [JsonProperty("CTABTY")]
        public CallToActionButtonTypes? CallToActionButtonType { get; set; }

        [JsonProperty("TI")]
        public List<AppApiTickerImage> TickerImages { get; set; }

        [JsonProperty("ITSOT")]
        public bool IsTitleShownOnTile { get; set; }

        [JsonProperty("IC")]
        public bool IsContainer { get; set; }

        /// <summary>
        /// Holds the same type, so pages can nest to any depth and are read recursively; it stays
        /// null when the key is absent.
        /// </summary>
        [JsonProperty("CP")]
        public List<AppApiPage> ChildPages { get; set; }

        [JsonProperty("AL")]
        public bool AllowLikes { get; set; }

        [JsonProperty("LC")]
        public int LikeCount { get; set; }

        /// <summary>
        /// Nullable: null means no threshold was sent, which is distinct from a threshold of zero.
        /// </summary>
        [JsonProperty("LCDT")]
        public int? LikeCountDisplayThreshold { get; set; }

        [JsonProperty("HL")]
        public bool HasLiked { get; set; }

        [JsonProperty("AC")]
        public bool AllowComments { get; set; }

        [JsonProperty("CAP")]
        public bool CommentsArePrivate { get; set; }

        [JsonProperty("PC")]
        public List<AppApiPageComment> PageComments { get; set; }

        /// <summary>
        /// Nullable, so it is null when absent, unlike the alignments and Status below, which fall
        /// back to their enum default.
        /// </summary>
        [JsonProperty("TH")]
        public double? TileRatio { get; set; }

        [JsonProperty("THA")]
        public TileHAlignment TileHorizontalAlignment { get; set; }

        [JsonProperty("TVA")]
        public TileVAlignment TileVerticalAlignment { get; set; }

        [JsonProperty("S")]
        public Status Status { get; set; }

        /* Properties for Deals App */

        [JsonProperty("OUID")]
        public Guid? OfferUniqueID { get; set; }

        [JsonProperty("ODM")]
        public OfferDisplayMode OfferDisplayMode { get; set; }



        [JsonProperty("META-M")]
        public AppApiMap MapMetaData { get; set; }

        [JsonProperty("META-C")]
        public AppApiContact ContactMetaData { get; set; }

        [JsonProperty("META-TH")]
        public AppApiTradingHours TradingHoursMetaData { get; set; }

        /// <summary>
        /// Shows only the title and the container flag, e.g. "Title: News, IsContainer: True" for a
        /// container page.
        /// </summary>
        public override string ToString()
        {
            return $"Title: {Title}, IsContainer: {IsContainer}";
        }
    }

    public class AppApiTickerImage
    {
        [JsonProperty("UID")]
        public Guid UniqueID { get; set; }

        [JsonProperty("T")]
        public string Title { get; set; }

        [JsonProperty("ST")]
        public string SubTitle { get; set; }

        [JsonProperty("I")]
        public string ImageUrl { get; set; }

        [JsonProperty("ITSOT")]
        public bool IsTitleShownOnTile { get; set; }

    }
}
