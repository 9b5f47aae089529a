// Stand-in for GameAnalytics (GameAnalyticsSDK): events go nowhere.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName) { }
    }
}
