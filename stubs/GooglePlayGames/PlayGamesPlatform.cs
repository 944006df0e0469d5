// Stand-in for Google Play Games (GooglePlayGames): the platform that is activated and its saved games.
namespace GooglePlayGames
{
    /// <summary>
    /// The sign-in itself is Social.localUser's.
    /// </summary>
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public SavedGameClient SavedGame { get; } = new SavedGameClient();

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            return Instance;
        }
    }
}
