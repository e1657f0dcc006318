/*
 * Drives the game's menu scene through a Game harness that advances frames, taps named buttons and
 * records Reports, then checks the splash, profile, daily reward, ranking, stage unlock, jump,
 * shop, equipment, score and popup rules. Each test builds a fresh Game, usually seeded with a
 * profile through Game.Today, and compares the live Profile with the Saved copy to tell memory
 * from disk.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
    /// <summary>
    /// One hour in DateTime ticks, so tests can move the profile's stored day, kept as ticks, by
    /// whole hours.
    /// </summary>
    static readonly long Hour = TimeSpan.FromHours(1).Ticks;

    /// <summary>
    /// Reads the main texture name on the tagged object, which is how tests see which helmet or
    /// suit the player wears.
    /// </summary>
    static string Texture(string tag) {
        return GameObject.FindGameObjectWithTag(tag).renderer.material.mainTexture.name;
    }

    [Fact]
    public void Splash_fades_the_logos_in_turn_types_the_loading_text_then_opens_the_menu() {
        using (var g = new Game(0)) {
            var loading = Game.Get<GUIText>("loading");
            var studio = Game.Get<GUITexture>("logo_studio");
            // After 8 frames the loading text is typed only as far as "LO" and the studio logo is
            // partway through its fade in, with alpha between 0.05 and 0.5.
            g.Frames(8);
            Assert.Equal("LO", loading.text);
            Assert.InRange(studio.color.a, 0.05f, 0.5f);
            // 60 frames later the studio logo object is gone and the engine logo has its turn,
            // still on level 0; level 1 must follow within 90 frames.
            g.Frames(60);
            Assert.Null(GameObject.Find("logo_studio"));
            Assert.True(Game.Get<logo_image>("logo_engine").active_me);
            Assert.Equal(0, Application.loadedLevel);
            g.WaitLevel(1, 90);
            Assert.Contains("level 1 loaded", g.Reports);
        }
    }

    [Fact]
    public void Profile_is_loaded_kept_across_levels_saved_on_each_score_change_and_reset_by_a_double_hash_name() {
        using (var g = new Game(1, profile: Game.Today(p => { p.user_score = 5000; p.stage_unlocked[1] = true; }))) {
            g.Frames(1);
            start_LogIn login = g.Login;
            Assert.Equal(5000, g.Profile.user_score);
            login.UpdateUserScore(300);
            Assert.Equal(5300, g.Saved.user_score);
            System.IO.File.WriteAllBytes(SaveLoad.currentFilePath, new byte[] { 0, 1, 0, 0 });  // corrupt
            // Load throws on the corrupted file, while the profile in memory keeps its 5300
            // points.
            Assert.ThrowsAny<Exception>(() => SaveLoad.Load());
            login.UpdateUserScore(0);  // the next save still writes the file
            Assert.Equal(5300, g.Saved.user_score);
            Application.LoadLevel(2);
            g.Frames(2);
            // After the move to level 2 the same start_LogIn instance is returned and exactly one
            // UnityLogo object exists, so the level load does not duplicate it.
            Assert.Same(login, g.Login);
            Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "UnityLogo");
        }
        // A user name of "##" makes the load wipe the profile, so stage 1 is locked again on disk.
        using (var g = new Game(1, profile: Game.Today(p => { p.user_name = "##"; p.user_score = 5000; p.stage_unlocked[1] = true; }))) {
            g.Frames(1);
            Assert.False(g.Saved.stage_unlocked[1]);
            Assert.Equal(2000, g.Profile.user_score); // reset, then the day's reward
        }
    }

    [Fact]
    public void Restore_app_data_on_the_first_launch_screen_resets_all_but_the_name_and_restarts() {
        // Restore then Yes restarts at level 0 with score and stages cleared, but the saved name
        // stays "N".
        using (var g = new Game(1, profile: Game.Today(p => { p.user_score = 9000; p.stage_unlocked[2] = true; }))) {
            g.Tap("icon_restore");
            g.Tap("Yes");
            Assert.Contains("level 0 loaded", g.Reports);
            Assert.Equal(0, g.Saved.user_score);
            Assert.False(g.Saved.stage_unlocked[2]);
            Assert.Equal("N", g.Saved.user_name);
        }
    }

    [Fact]
    public void Entering_the_menu_grants_the_daily_reward_and_shows_the_reached_day() {
        // With no free jumps, entering the menu shows the day 1 window, adds 2000 points, gives
        // three free jumps and saves.
        using (var g = new Game(1, profile: p => p.user_freejump = 0)) {
            g.Tap("icon_play");
            Assert.Equal("DAILY REWARD", g.WaitFor("DAILY REWARD").text);
            Assert.True(g.Shows("DAY 1\nTODAY"));
            Assert.Equal(2000, g.Saved.user_score);
            Assert.Equal(3, g.Profile.user_freejump);
            g.Tap("OK");
            g.WaitFor("icon_shop");
        }
    }

    [Fact]
    public void Daily_reward_streak_goes_on_the_next_day_and_restarts_after_a_longer_gap() {
        // The stored day starts 36 hours back with a streak of 1, so the first frame moves the
        // streak to 2 and sets the jumpsuit flag at index 0.
        using (var g = new Game(1, profile: p => { p.user_day = DateTime.Now.Ticks - 36 * Hour; p.user_reward = 1; }))
        {
            g.Frames(1);
            SaveData p = g.Profile;
            Assert.Equal(2, p.user_reward);
            Assert.True(p.dr_jumpsuit[0]);
            for (int day = 3; day <= 4; day++) {
                // Each step moves the stored day 36 hours back from where the last check stamped
                // it, so days 3 and 4 follow, each flagging index day minus 2.
                p.user_day -= 36 * Hour;
                g.Login.CheckDailyReward();
                Assert.Equal(day, p.user_reward);
                Assert.True(p.dr_jumpsuit[day - 2]);
            }
            p.user_day -= 36 * Hour;
            g.Login.CheckDailyReward();
            Assert.Equal(5, p.user_reward);
            // Day 5 leaves 100000 points; the wrap to day 1 adds 2000, giving 102000.
            Assert.Equal(100000, p.user_score);
            p.user_day -= 36 * Hour; // after day 5 the streak starts over
            g.Login.CheckDailyReward();
            Assert.Equal(1, p.user_reward);
            Assert.Equal(102000, p.user_score);
            p.user_reward = 3;
            // A gap of 80 hours, or a month below, breaks the streak, so 3 falls back to 1.
            p.user_day = DateTime.Now.Ticks - 80 * Hour;
            g.Login.CheckDailyReward();
            Assert.Equal(1, p.user_reward);
            p.user_reward = 3;
            p.user_day = DateTime.Now.Ticks - 32 * 24 * Hour;  // a month later
            g.Login.CheckDailyReward();
            Assert.Equal(1, p.user_reward);
            // Under a UTC+14 zone a 36 hour gap must still count as the next day; the finally
            // block restores the old TZ so later checks use the usual local time.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Pacific/Kiritimati");  // a device at UTC+14
            TimeZoneInfo.ClearCachedData();
            try {
                p.user_day = DateTime.Now.Ticks - 36 * Hour;
                g.Login.CheckDailyReward();
                Assert.Equal(2, p.user_reward);
            } finally {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
            // A check one hour after the last grants nothing, and a stored day an hour in the
            // future resets a streak of 3 to 1.
            p.user_day = DateTime.Now.Ticks - Hour;
            g.Login.CheckDailyReward();
            Assert.False(g.Login.newreward);
            p.user_day = DateTime.Now.Ticks + Hour;
            p.user_reward = 3;
            g.Login.CheckDailyReward();
            Assert.Equal(1, p.user_reward);
        }
    }

    [Fact]
    public void Main_menu_starts_from_the_first_launch_screen_flies_the_camera_goes_back_and_closes_the_app() {
        using (var g = new Game(1, profile: Game.Today())) {
            g.WaitFor("icon_restore");
            Assert.True(g.Shows("Created and Developed by") && g.Shows("icon_google"));
            g.ToMenu();
            Assert.True(g.Shows("Points: \nNo logged"));
            Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
            // Play flies the camera past z 30 within 60 frames, and back brings it below z 20
            // within 90 frames.
            g.Tap("icon_play");
            g.WaitFor("icon_jump");
            g.Frames(60);
            Assert.True(camera.position.z > 30, "camera at " + camera.position);
            g.Do("back");
            g.WaitFor("icon_shop");
            g.Frames(90);
            Assert.True(camera.position.z < 20, "camera at " + camera.position);
            g.Tap("icon_close");
            g.WaitFor("Close App");
            g.Tap("Yes");
            Assert.Contains("Application.Quit", g.Reports);
        }
    }

    [Fact]
    public void High_scores_keep_the_ten_best_sorted_with_their_stage_names_best_first() {
        // Slots are held lowest first with index 9 the best, so the list shows 900, 500, 300 at
        // the top after the reload, each as a two digit rank and a seven digit zero padded score.
        using (var g = new Game(1, profile: Game.Today(p => {
            p.HS_score[8] = 300; p.HS_names[8] = "Airport";
            p.HS_score[9] = 900; p.HS_names[9] = "Lighthouse";
        }))) {
            g.Frames(1);
            g.Login.AddRankingScore(500, "City Beach");
            Application.LoadLevel(1);
            g.Frames(2);
            string list = GameObject.FindGameObjectWithTag("highscores").GetComponent<TextMesh>().text;
            Assert.StartsWith("01 - 0000900 ( Lighthouse )\n02 - 0000500 ( City Beach )\n03 - 0000300 ( Airport )\n04 - 0000000", list);
        }
    }

    [Fact]
    public void Ranking_takes_scores_from_the_lowest_entry_up_and_ignores_out_of_range_ones() {
        using (var g = new Game(1, profile: Game.Today())) {
            g.Frames(1);
            // Ten scores fill the table with 100 to 1000 ascending; 50 is below the lowest entry
            // and 0 and 9999999 are refused, so the table does not change.
            for (int i = 1; i <= 10; i++) g.Login.AddRankingScore(i * 100, "S" + i);
            g.Login.AddRankingScore(50, "low");
            g.Login.AddRankingScore(0, "zero");
            g.Login.AddRankingScore(9999999, "max");
            Assert.Equal(Enumerable.Range(1, 10).Select(i => i * 100), g.Profile.HS_score);
            // A tie with the lowest entry replaces it, name included; 650 then drops the lowest
            // 100 and slides 200 to 600 down one place, landing at index 5.
            g.Login.AddRankingScore(100, "tie");
            Assert.Equal("tie", g.Profile.HS_names[0]);
            g.Login.AddRankingScore(650, "mid");
            Assert.Equal(new[] { 200, 300, 400, 500, 600, 650, 700, 800, 900, 1000 }, g.Profile.HS_score);
            Assert.Equal("mid", g.Profile.HS_names[5]);
        }
    }

    [Fact]
    public void Locked_stage_shows_its_price_asks_for_more_points_then_unlocks_and_shows_its_best_score() {
        // Stage 2 costs 15,000: at 2000 points the unlock asks for more, and at 20000 it unlocks
        // and saves 20000 minus 15000, which is 5000.
        using (var g = new Game(1, profile: Game.Today(p => p.user_score = 2000))) {
            g.ToMenu();
            g.Tap("icon_play");
            g.Tap("icon_right");
            g.WaitFor("STAGE LOCKED");
            Assert.True(g.Shows("15,000"));
            g.Tap("icon_unlock");
            g.WaitFor("You need more points");
            Assert.False(g.Profile.stage_unlocked[2]);
            g.Profile.user_score = 20000;
            g.Tap("icon_unlock");
            Assert.True(g.Profile.stage_unlocked[2]);
            Assert.Equal(5000, g.Saved.user_score);
            Assert.Contains("sound unlock on stage_lighthouse", g.Reports);
            Assert.True(GameObject.Find("bestscore_lighthouse").renderer.enabled);
            Assert.Equal("Free x3", g.WaitFor("icon_jump").text);
        }
    }

    [Fact]
    public void A_free_jump_is_used_first_and_the_stage_loads_after_the_fade() {
        // A free jump takes one of three and leaves points alone; level 1 stays until the fade
        // ends, with level 2 due within 60 frames.
        using (var g = new Game(1, profile: Game.Today(p => p.user_score = 2000))) {
            g.ToMenu();
            g.Tap("icon_play");
            Assert.Equal("Free x3", g.WaitFor("icon_jump").text);
            g.Tap("icon_jump");
            Assert.Equal(2, g.Profile.user_freejump);
            Assert.Equal(2000, g.Profile.user_score);
            Assert.Equal(1, Application.loadedLevel);
            g.WaitLevel(2, 60);
        }
    }

    [Fact]
    public void Without_free_jumps_the_price_is_paid_and_without_points_nothing_starts() {
        // Without free jumps the button shows the 500 price and 600 points leave 100; with 400 it
        // reads "WAIT" and nothing starts.
        using (var g = new Game(1, profile: Game.Today(p => { p.user_freejump = 0; p.user_score = 600; }))) {
            g.ToMenu();
            g.Tap("icon_play");
            Assert.Equal("500", g.WaitFor("icon_jump").text);
            g.Tap("icon_jump");
            Assert.Equal(100, g.Saved.user_score);
            g.WaitLevel(2, 60);
        }
        using (var g = new Game(1, profile: Game.Today(p => { p.user_freejump = 0; p.user_score = 400; }))) {
            g.ToMenu();
            g.Tap("icon_play");
            Assert.Equal("WAIT", g.WaitFor("icon_jump").text);
            g.Tap("icon_jump");
            g.Frames(60);
            Assert.Equal(1, Application.loadedLevel);
            Assert.Equal(400, g.Profile.user_score);
            Assert.True(g.Shows("icon_jump"));
        }
    }

    [Fact]
    public void Shop_previews_an_item_shows_its_details_buys_it_and_marks_it_rented() {
        // Item 1002 costs 5,000; previewing it puts its helmet on the player and cancel puts the
        // default back.
        using (var g = new Game(1, profile: Game.Today(p => { p.user_score = 6000; p.dr_jumpsuit[1] = true; }))) {
            g.ToMenu();
            g.Tap("icon_shop");
            Assert.Equal("5,000", g.WaitFor("item_1002").text);
            Assert.Equal("Reward", g.Drawn("item_1001").Value.text);
            g.Tap("item_1002");
            Assert.Equal("helmet_pro", Texture("player_helmet"));
            Assert.Equal("Pro Helmet\nref: #1002\n5 usages\n", g.WaitFor("Pro Helmet").text);
            Assert.True(g.Shows("Description:\nA light helmet for deep dives.\n\nPower up:\nNosedive +25 points"));
            g.Tap("shop_cancel");
            Assert.Equal("helmet_default", Texture("player_helmet"));
            g.Tap("item_1002");
            // Buying stores the item id and its 5 uses as the first equipment pair, leaves 1000
            // points, sets the +25 nosedive bonus in trick_add[1] and relabels the item "Rented".
            g.Tap("shop_buy");
            Assert.Equal(new[] { 1002, 5 }, g.Saved.equipment.Take(2));
            Assert.Equal(1000, g.Saved.user_score);
            Assert.Equal(25, g.Login.trick_add[1]);
            Assert.Contains("sound buy on shop", g.Reports);
            Assert.Equal("Rented", g.WaitFor("item_1002", button: true).text);

            g.Tap("shop_jumpsuit");
            g.Tap("item_2002"); // 8,000 points: no buy button
            g.WaitFor("Wing Suit");
            Assert.False(g.Shows("shop_buy"));
            g.Tap("shop_cancel");
            g.Tap("item_2001"); // the free reward, once its flag is set
            g.Tap("shop_buy");
            // The free buy clears the reward flag, fills the second pair with 2001 and 3 uses and
            // sets ring_multy[3] to 1.5.
            Assert.False(g.Profile.dr_jumpsuit[1]);
            Assert.Equal(new[] { 2001, 3 }, g.Profile.equipment.Skip(2).Take(2));
            Assert.Equal(1.5f, g.Login.ring_multy[3], 3);
            g.Tap("shop_helmet");
            g.Tap("item_1001");
            Assert.Equal("helmet_rookie", Texture("player_helmet"));
            g.Tap("icon_right"); // leaving restores the bought look
            g.WaitFor("icon_shop");
            Assert.Equal("helmet_pro", Texture("player_helmet"));
            Assert.Equal("suit_rookie", Texture("player_model"));
        }
    }

    [Fact]
    public void Equipment_is_reapplied_on_load_uses_a_count_per_jump_and_is_removed_when_spent() {
        // Item 1002 with one use left is applied on the first frame and still worn in level 2.
        using (var g = new Game(1, profile: Game.Today(p => { p.tutorial_completed = true; p.equipment[0] = 1002; p.equipment[1] = 1; }))) {
            g.Frames(1);
            Assert.Equal(25, g.Login.trick_add[1]);
            Assert.Equal("helmet_pro", Texture("player_helmet"));
            g.ToMenu();
            g.Tap("icon_play");
            g.Tap("icon_jump");
            g.WaitLevel(2);
            g.Frames(1);
            Assert.Equal("helmet_pro", Texture("player_helmet"));
            // Exiting the stage spends that last use: back on level 1 the slot, the bonus and the
            // helmet texture are all reset.
            g.Tap("icon_pause");
            g.Tap("icon_exit");
            g.Tap("Yes");
            g.WaitLevel(1);
            g.Frames(1);
            Assert.Equal(0, g.Profile.equipment[0]);
            Assert.Equal(0, g.Login.trick_add[1]);
            Assert.Equal("helmet_default", Texture("player_helmet"));
        }
    }

    [Fact]
    public void Equipment_bonuses_of_every_kind_add_up_and_are_taken_back() {
        using (var g = new Game(1, profile: Game.Today())) {
            g.Frames(1);
            start_LogIn l = g.Login;
            // Six SetEquipment calls over three pairs must combine into the asserted values, with
            // trick_add[1] at 35, above the 25 passed in one call.
            l.profile_data.equipment = new[] { 1001, 3, 2002, 5, 3002, 5 };
            l.SetEquipment(0, 4, 0.5f);  // Rookie Helmet
            l.SetEquipment(4, 0, 1.2f);  // Wing Suit
            l.SetEquipment(3, 1, 2f);    // Sport Bag
            l.SetEquipment(1, 1, 25f);
            l.SetEquipment(2, 3, 1.5f);
            l.SetEquipment(5, 0, 10f);
            Assert.Equal(0.7f, l.trick_multy[4], 3);
            Assert.Equal(1.2f, l.trick_multy[1], 3);
            Assert.Equal(2f, l.finish_multy[1], 3);
            Assert.Equal(35, l.trick_add[1]);
            Assert.Equal(10, l.trick_add[0]);
            Assert.Equal(1.5f, l.ring_multy[3], 3);
            // Unsetting slots 0, 2 and 4 must bring every trick and finish multiplier back to 1
            // and zero all six entries.
            l.UnSetEquipment(0);
            l.UnSetEquipment(2);
            l.UnSetEquipment(4);
            Assert.All(l.trick_multy, m => Assert.Equal(1f, m, 3));
            Assert.All(l.finish_multy, m => Assert.Equal(1f, m, 3));
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, l.profile_data.equipment);
        }
    }

    [Fact]
    public void Score_is_clamped_and_saved_and_a_stage_best_only_rises() {
        using (var g = new Game(1, profile: Game.Today(p => p.user_score = 100))) {
            g.Frames(1);
            // From 100 points, minus 500 clamps at 0 and plus 20000000 clamps at 9999999, which is
            // what gets saved.
            Assert.Equal(0, g.Login.UpdateUserScore(-500));
            Assert.Equal(9999999, g.Login.UpdateUserScore(20000000));
            Assert.Equal(9999999, g.Saved.user_score);
            // The best of 700 ignores 500 after it, and 9999999 leaves it at 700 as well.
            g.Login.UpdateStageScore(700, 1);
            g.Login.UpdateStageScore(500, 1);
            g.Login.UpdateStageScore(9999999, 1);
            Assert.Equal(700, g.Profile.stage_score[1]);
        }
    }

    [Fact]
    public void Popup_answers_are_its_number_plus_one_hundreds_with_two_for_yes_and_one_for_no() {
        using (var g = new Game(1)) {
            // A popup's number is its third constructor argument, or 0 with only a title; a
            // yes-like button returns (number + 1) times 100 plus 2 and a no-like one plus 1, so 1
            // with Yes gives 202 and 3 with Cancel gives 401.
            Assert.Equal(202, Answer(new modUtilities.modWIN(400, "Restore App data", 1), "Yes"));
            Assert.Equal(101, Answer(new modUtilities.modWIN("Back to main menu"), "No"));
            Assert.Equal(402, Answer(new modUtilities.modWIN(500, "Google+ Sign In", 3, new GUIStyle(), "Sign In"), "Sign In"));
            Assert.Equal(401, Answer(new modUtilities.modWIN(500, "Google+ Sign In", 3, new GUIStyle(), "Sign In"), "Cancel"));
            Assert.Equal(302, Answer(new modUtilities.modWIN(800, "DAILY REWARD", 2, 4, new GUIStyle[5]), "OK"));
        }
    }

    /// <summary>
    /// Draws once with no tap, expecting 0, then taps one pixel inside the named button's rectangle
    /// and returns the second draw's result. Clearing GUI.drawn first keeps First from finding a
    /// button left by an earlier popup.
    /// </summary>
    static int Answer(modUtilities.modWIN popup, string button) {
        GUI.drawn.Clear();
        Assert.Equal(0, popup.drawWIN());
        Rect r = GUI.drawn.First(d => d.text == button).rect;
        GUI.tap = new Vector2(r.x + 1, r.y + 1);
        return popup.drawWIN();
    }
}
