using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


namespace GooglePlayGames {
    /// <summary>
    /// Factory class to hand out game services client instances.
    /// </summary>
    internal class PlayGamesClientFactory {
        public PlayGamesClientFactory() {
        }

        /// <summary>
        /// Always builds the Android client; no other platform client is chosen here.
        /// </summary>
        internal static GooglePlayGames.BasicApi.IPlayGamesClient
            GetPlatformPlayGamesClient() {
                return new GooglePlayGames.Android.AndroidClient();
        }
    } // class PlayGamesClientFactory

    /// <summary>
    /// VersionInt and VersionString describe the same release and are read as constants, so callers
    /// see the value fixed at build time.
    /// </summary>
    public class PluginVersion {
        /// <summary>
        /// The version in integer format as an increasing number.  Used for the client library compilation
        /// checks to ensure code and native library match.
        /// </summary>
        public const int VersionInt = 2048;


        /// <summary>
        /// The version code in a human readable format.  Given as A.B.C, where A is a single digit, B is 
        /// two digits, and C is two digits.  A represents backward compatabiliy breaks, B represents new
        /// features, and C represents bug fixes.
        /// </summary>
        public const string VersionString = "0.8.00";
    }
}
