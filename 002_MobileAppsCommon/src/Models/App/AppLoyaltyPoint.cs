/*
 * Holds display state for one numbered loyalty card point: stamp, reward and animation flags.
 */
namespace MobileApps.Common.Models.App
{
	public class AppLoyaltyPoint
	{
		public int PointNumber { get; set; }
		public bool IsStamped { get; set; }
		public bool IsReward { get; set; }
		public string Reward  { get; set; }
		public bool ShouldAnimate { get; set; }
	}
}
