/*
 * Wraps Google Play Games sign-in, cloud loading and leaderboards behind Unity's Social API.
 * ActiveSocial must run first: it finds the UnityLogo object, whose start_LogIn component stores
 * the sign-in flag and loads cloud data, and records network state. On Android it also activates
 * the platform and signs in again when the stored flag is "Y". SocialActived and NetworkStatus
 * gate the other calls, and SystemSelectText keeps the current status text in SystemMsg.
 */
using UnityEngine;
using GooglePlayGames;
using modUtilities;

namespace modUtilities {
    static class modSocial {
        static GameObject Logo;
        /// <summary>
        /// Status text, rebuilt whole by SystemSelectText rather than appended to.
        /// </summary>
        public static string SystemMsg = string.Empty;
        public static bool NetworkStatus = true;
        public static bool SocialActived;
        public static bool SocialError;

        /// <summary>
        /// Ids 0 to 3 pick a status line, and any other id leaves only the header and footer. Only
        /// ids 0 and 3 change SocialError.
        /// </summary>
        private static void SystemSelectText(int id) {
            string tm = "Google Play Game Service\n\n";

            switch (id) {
                case (0):
                    tm += "Authenticating...";
                    SocialError = false;
                    break;
                case (1):
                    tm += "Authentication successful";
                    break;
                case (2):
                    tm += "Loading cloud data...";
                    break;
                case (3):
                    tm += "Connection error";
                    SocialError = true;
                    break;
            }
            tm += "\n\nPlease wait.";

            SystemMsg = tm;
        }

        public static void ActiveSocial() {
            Logo = GameObject.Find("UnityLogo");
            // Read once here; SignedStatus, WaitLoadingData and SigningSocial use this value until
            // IsSignedIn refreshes it.
            NetworkStatus = modNET.NetworkActive();

            if (Application.platform == RuntimePlatform.Android) {
                PlayGamesPlatform.Activate();
                // Set only on Android; on other platforms the gated calls below skip all Social
                // work.
                SocialActived = true;

                if (Logo.GetComponent<start_LogIn>().profile_data.user_name == "Y")
                    PlayService_LogIn();
            }
        }

        /// <summary>
        /// Returns empty when signed in, "No sync." when offline, and "No logged" otherwise,
        /// including when the platform was never activated.
        /// </summary>
        public static string SignedStatus() {
            if (SocialActived && NetworkStatus) {
                if (Social.localUser.authenticated) {
                    return string.Empty;
                }
            } else if (!NetworkStatus)
                return "No sync.";

            return "No logged";
        }

        public static bool IsSignedIn() {
            NetworkStatus = modNET.NetworkActive();

            if (SocialActived && NetworkStatus)
                return Social.localUser.authenticated;

            return false;
        }

        static void PlayService_LogIn() {
            SystemSelectText(0);

            // The callback receives the result when sign-in finishes and replaces the
            // authenticating text.
            Social.localUser.Authenticate((bool success) => {
                if (success) {
                    SystemSelectText(1);
                    // Persists "Y" so the next ActiveSocial signs in automatically.
                    Logo.GetComponent<start_LogIn>().UpdateUserName("Y");
                } else {
                    SystemSelectText(3);
                }

                return;
            });
        }

        /// <summary>
        /// Returns true when there is nothing to wait for (not active or offline, with the error
        /// text set), false while not yet signed in, and otherwise whatever LoadCloudData returns.
        /// </summary>
        public static bool WaitLoadingData() {
            if (SocialActived && NetworkStatus) {
                if (Social.localUser.authenticated) {
                    SystemSelectText(2);
                    return (Logo.GetComponent<start_LogIn>().LoadCloudData());
                } else return false;
            } else SystemSelectText(3);

            return true;
        }

        /// <summary>
        /// Toggles sign-in: starts sign-in when signed out, or signs out and stores "N" so the next
        /// start skips automatic sign-in.
        /// </summary>
        public static void SigningSocial() {
            if (SocialActived && NetworkStatus) {
                if (!Social.localUser.authenticated) {
                    PlayService_LogIn();
                } else {
                    ((PlayGamesPlatform)Social.Active).SignOut();
                    Logo.GetComponent<start_LogIn>().UpdateUserName("N");
                }
            }
        }

        /// <summary>
        /// Maps the stage name to a leaderboard id; an unmatched name leaves idstr empty and
        /// nothing is reported.
        /// </summary>
        public static void UploadHighScore(int value, string stage) {
            if (SocialActived) {
                string idstr = string.Empty;

                switch (stage) {
                    case ("world"):
                        idstr = "LEADERBOARD_ID_WORLD";
                        break;
                    case ("Airport"):
                        idstr = "LEADERBOARD_ID_STAGE1";
                        break;
                    case ("City Beach"):
                        idstr = "LEADERBOARD_ID_STAGE2";
                        break;
                    case ("Lighthouse"):
                        idstr = "LEADERBOARD_ID_STAGE3";
                        break;
                }

                if (Social.localUser.authenticated && idstr != string.Empty) {
                    // The report result is ignored.
                    Social.ReportScore(value, idstr, (bool success) => {
                    });
                }
            }
        }

        public static void ShowAllHighScores() {
            if (SocialActived && Social.localUser.authenticated) {
                Social.ShowLeaderboardUI();
            }
        }

        /// <summary>
        /// Only stages 1 to 3 open a leaderboard here; there is no case for the world board, and
        /// any other number does nothing.
        /// </summary>
        public static void ShowHighScores(int stage) {
            if (SocialActived) {
                string idstr = string.Empty;

                switch (stage) {
                    case (1):
                        idstr = "LEADERBOARD_ID_STAGE1";
                        break;
                    case (2):
                        idstr = "LEADERBOARD_ID_STAGE2";
                        break;
                    case (3):
                        idstr = "LEADERBOARD_ID_STAGE3";
                        break;
                }

                if (Social.localUser.authenticated && idstr != string.Empty) {
                    ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(idstr);
                }
            }
        }

        public static void ShowAchievements() {
            if (SocialActived && Social.localUser.authenticated) {
                Social.ShowAchievementsUI();
            }
        }
    }
}
