/*
 * Holds three analytics event-type string constants; unlike the other event sets, their values
 * contain spaces.
 */
namespace EventSystem
{
    public class AnalyticsEvents
    {
        public const string END_SESSION = "End Session";

        public const string BOOSTER_USED = "Booster Used";

        public const string STORE_WINDOW_OPENED = "Store Window Opened";
    }
}
