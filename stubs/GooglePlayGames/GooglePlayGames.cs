// Stand-in for the Google Play Games plug-in for Unity (GooglePlayGames.PlayGamesPlatform and
// GooglePlayGames.BasicApi.PlayGamesClientConfiguration): calls are logged; no network.
// Sign-in itself goes through UnityEngine.Social.localUser (the engine stand-in's local user).
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private static bool debugLogEnabled;

        public static PlayGamesPlatform Instance
        {
            get { if (instance == null) instance = new PlayGamesPlatform(); return instance; }
        }

        public static bool DebugLogEnabled
        {
            get { return debugLogEnabled; }
            set { debugLogEnabled = value; Record("DebugLogEnabled = " + value); }
        }

        /// <summary>
        /// The configuration is ignored here, whereas the plug-in keeps it for the client it
        /// creates.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
            Record("InitializeInstance");
        }

        /// <summary>
        /// Unlike the plug-in, Activate does not set Social.Active to this platform.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Record("Activate");
            return Instance;
        }

        public void SignOut() { Record("SignOut"); }

        private static void Record(string entry)
        {
            Debug.Log("GooglePlayGames: " + entry);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
