/*
 * Checks Google sign-in, leaderboards, cloud save and ads through the Game harness, with android:
 * true enabling the platform paths and the "offline" and "online" actions switching the network.
 * Sign-in and sign-out are followed through the saved user name, the points line and level 0
 * restarts in Reports.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests {
    [Fact]
    public void Google_plus_signs_in_from_a_stage_view_shows_the_boards_and_signing_out_resets_and_restarts() {
        // Unsigned, the stage view's leaderboard icon asks for sign-in first; afterwards the saved
        // name is "Y" and the points line shows the cloud.
        using (var g = new Game(1, android: true, profile: Game.Today())) {
            g.ToMenu();
            Assert.True(g.Shows("Points: \nNo logged"));
            g.Tap("icon_play");
            g.Tap("icon_leaderboard"); // not signed in: asks to sign in
            g.WaitFor("Google+ Sign In");
            g.Tap("Sign In");
            g.WaitFor("icon_jump");
            Assert.True(Social.localUser.authenticated);
            Assert.Equal("Y", g.Saved.user_name);
            Assert.True(g.Shows("Points: \nCloud: "));
            // The score then reaches the stage board from a stage view and the world board from
            // the high scores view.
            g.Login.AddRankingScore(800, "Airport"); // a finished jump's score
            g.Tap("icon_leaderboard");
            Assert.Contains("leaderboard LEADERBOARD_ID_STAGE1: 800", g.Reports);
            g.Do("back");
            g.Tap("icon_highscores");
            g.Tap("icon_leaderboard");
            Assert.Contains("leaderboard LEADERBOARD_ID_WORLD: 800", g.Reports);
            modUtilities.modSocial.ShowAchievements();
            Assert.Contains("achievements shown", g.Reports);
            g.Do("back");
            g.WaitFor("icon_shop");
            g.Tap("icon_google");
            g.WaitFor("Google+ Sign Out");
            g.Tap("Sign Out");
            Assert.False(Social.localUser.authenticated);
            Assert.Contains("level 0 loaded", g.Reports);
            Assert.Equal("N", g.Saved.user_name);
        }
    }

    [Fact]
    public void Offline_the_profile_line_says_no_sync_and_sign_in_reports_a_connection_error() {
        using (var g = new Game(1, android: true, profile: Game.Today())) {
            // Offline, the points line reads "No sync." and sign-in leaves only a connection
            // error.
            g.Do("offline");
            g.ToMenu();
            Assert.True(g.Shows("Points: \nNo sync."));
            g.Tap("icon_google");
            g.Tap("Sign In");
            g.Frames(1);
            Assert.Contains("Connection error", modUtilities.modSocial.SystemMsg);
            Assert.False(Social.localUser.authenticated);
        }
    }

    [Fact]
    public void A_failed_sign_in_ends_its_loading_window_and_its_error_does_not_end_a_later_one() {
        using (var g = new Game(1, android: true, profile: Game.Today())) {
            g.ToMenu();
            g.Tap("icon_google");
            g.Do("offline");  // after the window checked the network
            g.Tap("Sign In");
            // The failed sign-in still closes its window within 10 frames and ads come back.
            g.WaitFor("icon_shop", 10);
            Assert.True(g.Shows("Points: \nNo logged"));
            Assert.Equal("ads shown", Ads(g).Last());
            g.Do("online");
            g.Tap("icon_google");
            g.Tap("Sign In");
            g.WaitFor("icon_shop");
            Assert.True(g.Shows("Points: \nCloud: "));
            g.Login.UpdateUserScore(300);  // sent to the cloud
            g.Do("offline");
            // Relaunching offline makes the automatic sign-in fail; the later manual sign-in must
            // still finish and take the cloud data.
            Application.Boot(1);  // launched again: the automatic sign-in fails
            g.WaitFor("icon_restore");
            g.Do("online");
            g.Tap("icon_google");
            g.Tap("Sign In");
            g.Frames(2);
            Assert.Contains("level 0 loaded", g.Reports);  // the cloud data taken, the game restarts
        }
    }

    [Fact]
    public void Cloud_save_follows_each_save_while_signed_in_and_brings_the_profile_back_after_signing_in_again() {
        using (var g = new Game(1, android: true, profile: Game.Today(p => p.user_score = 700))) {
            g.ToMenu();
            g.Tap("icon_google");
            g.Tap("Sign In");
            g.WaitFor("icon_shop");
            g.Login.UpdateUserScore(300);
            // The stored cloud string starts with the key, name and score, 700 plus 300, and each
            // later save makes a larger key.
            string key = g.Profile.CLOUD_KEY;
            Assert.NotEqual(string.Empty, key);
            var cloud = (CloudManager)Game.Field(g.Login, "cloud_manager");
            cloud.LoadState();
            Assert.StartsWith(key + ":Y:1000:", cloud.HJ_GameData);
            g.Login.UpdateUserScore(1);
            Assert.True(long.Parse(g.Profile.CLOUD_KEY) > long.Parse(key));

            g.Tap("icon_google");
            g.Tap("Sign Out");
            g.WaitLevel(1);
            g.ToMenu();
            Assert.Equal(2000, g.Profile.user_score); // a reset profile, with the day's reward
            g.Tap("icon_google");
            g.Tap("Sign In");
            // Signing in on the reset profile restores 1001 from the cloud with a second level 0
            // restart.
            g.Frames(2);
            Assert.Equal(2, g.Reports.Count(r => r == "level 0 loaded"));
            Assert.Equal(1001, g.Saved.user_score);
            g.WaitLevel(1);
            g.WaitFor("icon_restore"); // the same cloud key on first launch: kept, no restart
            Assert.Equal(1001, g.Profile.user_score);
            Assert.Equal(2, g.Reports.Count(r => r == "level 0 loaded"));
        }
    }

    [Fact]
    public void Cloud_data_with_missing_fields_or_values_out_of_range_is_refused_and_only_a_newer_key_wins() {
        using (var g = new Game(1, profile: Game.Today(p => { p.user_score = 50; p.CLOUD_KEY = "500"; }))) {
            g.Frames(1);
            start_LogIn l = g.Login;
            // Fields are colon separated, starting with key, name and score and ending with three
            // stage scores; the stored key is 500.
            string good = "600:Y:1234:True:True:False:1002:3:0:0:0:0:0:2:3:False:False:False:10:20:30";
            // Refused: empty or short data, another name, a score above 9999999, 6 or 4 in place
            // of the 2 and 3, and keys 400 or 500, not newer than 500; the score stays 50.
            Assert.False(l.DeSerializeGameData(string.Empty, true));
            Assert.False(l.DeSerializeGameData("600:Y:1234", true));
            Assert.False(l.DeSerializeGameData(good.Replace(":Y:", ":YY:"), true));
            Assert.False(l.DeSerializeGameData(good.Replace(":1234:", ":10000000:"), true));
            Assert.False(l.DeSerializeGameData(good.Replace(":2:3:False", ":6:3:False"), true));
            Assert.False(l.DeSerializeGameData(good.Replace(":2:3:False", ":2:4:False"), true));
            Assert.False(l.DeSerializeGameData(good.Replace("600:", "400:"), true));
            Assert.False(l.DeSerializeGameData(good.Replace("600:", "500:"), true));
            Assert.Equal(50, l.profile_data.user_score);
            Assert.True(l.DeSerializeGameData(good, true));
            Assert.Equal(1234, l.profile_data.user_score);
            Assert.Equal(new[] { 10, 20, 30 }, l.profile_data.stage_score);
            Assert.True(l.DeSerializeGameData(good.Replace("600:", "100:"), false)); // right after sign-in: always
        }
    }

    [Fact]
    public void Ads_show_on_the_menu_hide_for_sign_in_and_restart_and_show_again_when_a_window_closes() {
        // On android the first frame shows ads, cancelling the Google window shows them again,
        // sign-in hides and then shows them, and sign-out leaves them hidden; without android no
        // ad report appears.
        using (var g = new Game(1, android: true, profile: Game.Today())) {
            g.Frames(1);
            Assert.Equal(new[] { "ads shown" }, Ads(g));
            g.ToMenu();
            g.Tap("icon_google");
            g.Tap("Cancel");
            Assert.Equal(new[] { "ads shown", "ads shown" }, Ads(g));
            g.Tap("icon_google");
            g.Tap("Sign In");
            g.WaitFor("icon_shop");
            Assert.Equal(new[] { "ads shown", "ads shown", "ads hidden", "ads shown" }, Ads(g));
            g.Tap("icon_google");
            g.Tap("Sign Out");
            Assert.Equal("ads hidden", Ads(g).Last());
            Assert.False(AdvertisementHandler.Shown);
        }
        using (var g = new Game(1, profile: Game.Today())) {
            g.ToMenu();
            Assert.Empty(Ads(g));
        }
    }

    /// <summary>
    /// Keeps only the ad reports, in order, so tests can compare the show and hide sequence.
    /// </summary>
    static string[] Ads(Game g) { return g.Reports.Where(r => r.StartsWith("ads")).ToArray(); }
}
