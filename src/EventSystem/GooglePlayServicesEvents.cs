/*
 * Holds five sign-in and data-loading event strings, each equal to GameCenterEvents' counterpart,
 * so the type alone cannot tell the sources apart.
 */
namespace EventSystem
{
    public class GooglePlayServicesEvents
    {
        public const string DATA_LOADED = "DataLoaded";

        public const string FAIL_DATA_LOADING = "FailDataLoading";

        public const string SIGNED_IN = "SignedIn";

        public const string FAIL_SIGN_IN = "FailSignIn";

        public const string SIGNED_OUT = "SignedOut";
    }
}
