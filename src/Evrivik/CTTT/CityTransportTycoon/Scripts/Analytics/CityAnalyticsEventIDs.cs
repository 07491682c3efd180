/*
 * Holds the event names sent to the analytics service, which the recording code uses instead of
 * literals. The fields are static but not readonly, so any code can reassign them.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	public class CityAnalyticsEventIDs
	{
		public static string APP_START = "app_start";
		public static string MISSION_COMPLETE = "missionClaimed";
		public static string MISSION_SKIPPED = "missionSkipped";
		public static string ON_PLAYER_LEVELUP = "player_levelup";
		public static string CARDPACK_OPENING = "cardpackOpening";
		public static string CARD_UPGRADE = "cardUpgrade";
		public static string GAME_ERROR = "gameError";
		public static string IAP_PURCHASE = "purchase";
		public static string VIDEO_ADS_COMPLETED = "videoadsCompleted";
		public static string VIDEO_ADS_CANCELLED = "videoadsCancelled";
		public static string TUTORIAL_FUNNEL = "tutofunnel";
	}
}
