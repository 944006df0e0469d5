/*
 * Holds five sign-in and data-loading event strings whose values equal GooglePlayServicesEvents'
 * exactly, so events from either set share type strings.
 */
namespace EventSystem
{
    public class GameCenterEvents
    {
        public const string DATA_LOADED = "DataLoaded";

        public const string FAIL_DATA_LOADING = "FailDataLoading";

        public const string SIGNED_IN = "SignedIn";

        public const string FAIL_SIGN_IN = "FailSignIn";

        public const string SIGNED_OUT = "SignedOut";
    }
}
