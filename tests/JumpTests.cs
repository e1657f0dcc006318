/*
 * Drives the skydiving stage through typed commands and checks what the jumper, rings, flags,
 * balloons, camera, pause screens and menus do frame by frame, then checks the scoring and fade
 * rules directly on a running stage. Each test builds its own Game, which boots a given level with
 * a prepared save profile and, when disposed, fails on any reported script error. Input goes in as
 * commands such as mouse, tilt, key, swipe, tap, back, pause, resume and frames. Results are read
 * back from transforms, TextMesh texts, private fields read by reflection, sound reports and what
 * GUI drew in the last frame. Waiting steps one frame at a time until a condition holds, under a
 * frame cap that fails the test.
 */
using System;
using System.Linq;
using modUtilities;
using UnityEngine;
using Xunit;

// The jump (levels 2-4): played through the example's typed commands, one game a test.
public class JumpTests {
    /// <summary>
    /// A profile past the tutorial that already took today's reward, so a level starts without the
    /// tutorial or the reward window.
    /// </summary>
    static void Done(SaveData p) { p.tutorial_completed = true; p.user_day = DateTime.Now.Ticks; p.user_reward = 1; }

    /// <summary>
    /// Checks done before each frame and fails if it still does not hold after max frames; a
    /// condition already true costs no frame.
    /// </summary>
    internal static void Until(Game g, Func<bool> done, int max = 600) {
        for (int i = 0; i < max && !done(); i++) g.Frames(1);
        Assert.True(done(), "condition not reached");
    }

    /// <summary>
    /// Runs one frame, then allows up to 40 more for the opening fade to report finished; the
    /// collision test shows that while fading the jumper neither falls nor shows readouts.
    /// </summary>
    internal static void Clear(Game g) { g.Frames(1); Until(g, () => modMath.FADE_FINISH, 40); }
    static string Text(string name) { return Game.Get<TextMesh>(name).text; }
    /// <summary>
    /// Reads a private field of the jumper by reflection and unboxes it as int, so it only fits int
    /// fields.
    /// </summary>
    static int Field(jumper j, string name) { return (int)Game.Field(j, name); }
    /// <summary>
    /// Visible means the named object's Renderer is enabled; the object itself may still be active,
    /// as the side ring shows.
    /// </summary>
    static bool Shown(string mesh) { return GameObject.Find(mesh).GetComponent<Renderer>().enabled; }
    /// <summary>
    /// Both overloads pass when actual lies within tolerance of expected; the vector one measures
    /// the length of the difference.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.05f) { Assert.InRange(actual, expected - tolerance, expected + tolerance); }
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) { Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual); }

    /// <summary>
    /// Runs once with mouse and keys and once with tilt and swipes; each pair of inputs must give
    /// the same positions, states and texts.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Jump_falls_steers_inside_the_limits_does_timed_tricks_opens_the_parachute_at_104_and_ends_at_100(bool android) {
        using (var g = new Game(2, android, Done)) {
            var j = Game.Get<jumper>("jumper");
            Clear(g);
            // The readout is ten times the height: the stage starts at 130, shown as 1300m.
            Assert.Equal("1300m", Text("3DT_altura"));
            Assert.Equal("score: 0000000", Text("3DT_score"));
            // Thirty frames of steering at 0.8 sideways and 0.6 forward: x moves 8, and z moves
            // 0.6 / 0.8 × 8 × 2.5 = 15.
            g.Do(android ? "tilt 0.8 0.6" : "mouse 0.8 0.6", "frames 30");
            Vector3 p = j.transform.position;
            Near(8, p.x, 0.3f);
            Near(15, p.z, 0.5f);  // forward at 2.5 times the sideways rate
            // The next 30 frames double x to 16, while z, which would reach 30, is held at 20.
            g.Do("frames 30", android ? "tilt 0 0" : "mouse 0 0");
            p = j.transform.position;
            Near(16, p.x, 0.3f);
            Near(20, p.z, 0.001f);  // up to the limit
            // After 60 frames the expected height is 130 − 3 × 2 = 124, a fall of three for each
            // 30 frames.
            Near(130 - 3 * 2, p.y, 0.2f);
            // The cast to int comes before the multiply: y = 124.1 gives 124 × 10 = 1240, padded
            // to four digits as 1240m.
            Assert.Equal(((int)p.y * 10).ToString("0000") + "m", Text("3DT_altura"));

            // Right, as the D key or a swipe of +200 in x, starts state 3, the right roll, within
            // the command itself and reports the trick sound.
            g.Do(android ? "swipe 200 0" : "key D 1");
            Assert.Equal(3, j.IA_trick_state);
            Assert.Contains("sound trick on jumper", g.Reports);
            Until(g, () => j.IA_trick_state == 0, 40);
            // The roll carries x from 16 to the limit of 20 and stops there.
            Near(20, j.transform.position.x, 0.001f);  // rolled right, up to the limit
            // Left, as S or a swipe of −200, gives state 2; it still runs after 25 frames and ends
            // within 10 more.
            g.Do(android ? "swipe -200 0" : "key S 1");
            Assert.Equal(2, j.IA_trick_state);
            g.Frames(25);
            Assert.Equal(2, j.IA_trick_state);
            Until(g, () => j.IA_trick_state == 0, 10);
            Near(10, j.transform.position.x, 0.5f);  // rolled left
            // Up, as A or a swipe of +100 in y, gives state 1, the nosedive.
            g.Do(android ? "swipe 0 100" : "key A 1");
            Assert.Equal(1, j.IA_trick_state);
            float y = j.transform.position.y;
            // Measured from the height at the start of the dive: 6 in 30 frames is twice the 3 per
            // 30 frames of the plain fall above.
            g.Frames(30);
            Near(y - 6, j.transform.position.y, 0.3f);  // the nosedive falls twice as fast
            g.Frames(40);
            // The dive is still on after 70 frames and ends within 10 more.
            Assert.Equal(1, j.IA_trick_state);
            Until(g, () => j.IA_trick_state == 0, 10);
            g.Frames(20);
            // The score readout pads the points to seven digits.
            Assert.Equal("score: 0000100", Text("3DT_score"));

            // No parachute before the opening height; state 6, the open parachute, comes between
            // 103.5 and 104 and reports its sound.
            Assert.DoesNotContain("sound parachute on jumper", g.Reports);
            Until(g, () => j.IA_trick_state == 6);
            Assert.InRange(j.transform.position.y, 103.5f, 104f);
            Assert.True(j.PARACHUTE.activeSelf);
            Assert.Contains("sound parachute on jumper", g.Reports);
            // back_pressed at 2 marks the end of the jump; 30 frames later the jumper rests at
            // exactly 100, the finish text is active, the score readout hidden and continue drawn.
            Until(g, () => j.back_pressed == 2);
            g.Frames(30);
            Assert.Equal(100f, j.transform.position.y);
            Assert.Equal(new Vector4(100, 0, 100, 0), j.plPoints);
            Assert.True(GameObject.Find("3DT_finish").activeSelf);
            Assert.False(GameObject.Find("3DT_score").renderer.enabled);
            Assert.True(g.Shows("icon_continue"));
        }
    }

    [Fact]
    public void Rings_show_in_range_spin_score_once_grow_and_vanish_and_switch_off_far_above() {
        using (var g = new Game(2, false, Done)) {
            GameObject red = GameObject.Find("ring_red"), blue = GameObject.Find("ring_blue"), side = GameObject.Find("ring_side");
            // At 131 against a start of 130 the jumper only falls away from this ring, which shows
            // the hide and switch-off distances below.
            side.transform.position = new Vector3(6, 131, 0);  // placed just above the start
            var j = Game.Get<jumper>("jumper");
            g.Frames(2);
            // Two frames in, all three ring meshes are shown, the side ring included since it is
            // within 10 of the jumper.
            Assert.True(Shown("ring_red_mesh") && Shown("ring_blue_mesh") && Shown("ring_side_mesh"));
            Quaternion r0 = red.transform.rotation, b0 = blue.transform.rotation;
            g.Frames(1);
            // Each frame turns the red ring about y and the blue ring about z.
            Assert.NotEqual(r0.y, red.transform.rotation.y);
            Assert.NotEqual(b0.z, blue.transform.rotation.z);

            // Passing the red ring scores 100 once: three frames later it has grown past 1.2 in
            // scale with the points unchanged, within 15 frames it is deactivated, and its sound
            // is reported a single time.
            Until(g, () => g.Reports.Contains("sound ring on ring_red"));
            Assert.Equal(100, Field(j, "puntos"));
            g.Frames(3);
            Assert.True(red.transform.localScale.x > 1.2f);
            Assert.Equal(100, Field(j, "puntos"));
            Until(g, () => !red.activeSelf, 15);
            Assert.Single(g.Reports, r => r == "sound ring on ring_red");

            Until(g, () => g.Reports.Contains("sound ring on ring_blue"));
            g.Frames(20);
            // Two rings at 100 each give 200 ring points.
            Assert.Equal(200, Field(j, "puntos_anillos"));
            Assert.False(blue.activeSelf);
            Assert.False(Shown("ring_side_mesh"));  // more than 10 above: hidden
            Assert.True(side.activeSelf);
            // The side ring at 131 switches off only once the jumper is below 101, a gap of more
            // than 30.
            Until(g, () => !side.activeSelf);
            Assert.True(j.transform.position.y < 101);  // more than 30 above: switched off
        }
    }

    [Fact]
    public void Flags_and_balloons_show_bob_push_the_player_to_their_edge_and_cost_points_with_a_sound() {
        using (var g = new Game(2, false, Done)) {
            var j = Game.Get<jumper>("jumper");
            GameObject balloon = GameObject.Find("balloon");
            Clear(g);
            Assert.True(Shown("flag_cloth") && Shown("globo_mesh"));
            // Over 5 frames the balloon bobs around 110 within 0.1 and its scale changes.
            Vector3 b0 = balloon.transform.position, s0 = balloon.transform.localScale;
            g.Frames(5);
            Assert.NotEqual(b0.y, balloon.transform.position.y);
            Assert.InRange(balloon.transform.position.y, 109.9f, 110.1f);
            Assert.NotEqual(s0.x, balloon.transform.localScale.x);

            // 0.45 sideways for 30 frames moves x by 4.5, by the 0.8-to-8 rate of the first test,
            // into the flag's path; the nosedive then scores 50 at once.
            g.Do("mouse 0.45 0", "frames 30", "mouse 0 0", "key A 1");
            Assert.Equal(50, Field(j, "puntos"));
            // Hitting the flag sets state 4, takes the 50 points and adds them to the error
            // points.
            Until(g, () => g.Reports.Contains("sound flag_hit on flag"));
            Assert.Equal(4, j.IA_trick_state);
            Assert.Equal(0, Field(j, "puntos"));
            Assert.Equal(50, Field(j, "puntos_errores"));
            g.Frames(1);
            // One frame later the jumper stands at the flag's edge, x 5 and z 0, and the impact
            // sound is reported.
            Near(5, j.transform.position.x);
            Near(0, j.transform.position.z);
            Assert.Contains("sound impact on jumper", g.Reports);
            Until(g, () => j.IA_trick_state == 0, 40);
            Until(g, () => j.transform.position.y < 114);  // below the flag

            // The left roll scores 25; steering left at full rate for 6 frames then meets the
            // balloon, which again moves all 25 points to the errors, 50 + 25 = 75, and puts the
            // jumper at x −5.
            g.Do("key S 1");
            Until(g, () => j.IA_trick_state == 0, 40);
            Assert.Equal(25, Field(j, "puntos"));
            g.Do("mouse -1 0", "frames 6", "mouse 0 0");
            Until(g, () => g.Reports.Contains("sound balloon_hit on balloon"));
            Assert.Equal(4, j.IA_trick_state);
            Assert.Equal(0, Field(j, "puntos"));
            Assert.Equal(75, Field(j, "puntos_errores"));
            g.Frames(1);
            Near(-5, j.transform.position.x);
            Until(g, () => j.transform.position.y < 106);
            Assert.False(Shown("flag_cloth"));  // more than 6 below the flag
        }
    }

    [Fact]
    public void Pause_by_button_back_key_or_leaving_the_app_continue_resumes_and_exit_goes_to_the_menu_without_a_score() {
        // Starts at the menu, level 1, with 1000 points and equipment[1] at 3, which the pause
        // screen later shows as Helmet: 3.
        using (var g = new Game(1, false, p => { Done(p); p.user_score = 1000; p.equipment = new[] { 1001, 3, 0, 0, 0, 0 }; })) {
            g.ToMenu();
            g.Tap("icon_play");
            g.Tap("icon_jump");
            g.WaitLevel(2);
            var j = Game.Get<jumper>("jumper");
            var cam = Game.Get<camera_player>("Main Camera");
            g.Frames(40);
            // Each way of pausing, the on-screen button, the back key and leaving the app, must
            // set back_pressed to 1 on both the jumper and the camera; back again or continue
            // unpauses, and the fall goes on.
            foreach (string how in new[] { "button", "back", "pause" }) {
                if (how == "button") g.Tap("icon_pause"); else g.Do(how);
                Assert.Equal(1, j.back_pressed);
                Assert.Equal(1, cam.back_pressed);
                float y = j.transform.position.y;
                // resume returns to the app but keeps the pause: the height stays the same through
                // 20 frames.
                g.Do("resume", "frames 20");
                Assert.Equal(y, j.transform.position.y);
                Assert.True(g.Shows("Stage: Airport") && g.Shows("Helmet: 3") && g.Shows("icon_exit"));
                if (how == "back") g.Do("back"); else g.Tap("icon_continue");
                Assert.Equal(0, j.back_pressed);
                g.Frames(60);
                Assert.True(j.transform.position.y < y - 1);
            }
            Assert.Equal(200, Field(j, "puntos"));  // both rings passed
            g.Tap("icon_pause");
            g.Tap("icon_exit");
            g.WaitFor("Back to main menu");
            g.Tap("Yes");
            g.WaitLevel(1, 40);
            // Exiting saves nothing of the jump: total, stage score and high scores stay as they
            // were, but equipment[1] drops from 3 to 2.
            SaveData saved = g.Saved;
            Assert.Equal(1000, saved.user_score);
            Assert.Equal(0, saved.stage_score[0]);
            Assert.Equal(0, saved.HS_score.Max());
            Assert.Equal(2, saved.equipment[1]);
        }
    }

    [Fact]
    public void A_back_press_that_no_screen_reads_in_its_frame_is_lost() {
        using (var g = new Game(2, false, Done)) {
            var j = Game.Get<jumper>("jumper");
            g.Do("back");  // the opening fade
            Clear(g);
            g.Frames(5);
            // The back sent during the fade was not kept for later: no pause follows the fade.
            Assert.Equal(0, j.back_pressed);
            g.Tap("icon_pause");
            g.Tap("icon_exit");
            g.WaitFor("Back to main menu");
            // While the exit question shows, back does nothing; No returns to the pause screen
            // with back_pressed still 1.
            g.Do("back");
            g.Tap("No");
            g.Frames(5);
            Assert.Equal(1, j.back_pressed);
            g.Tap("icon_continue");
            Until(g, () => j.IA_trick_state == 6);
            g.Do("back");  // the parachute blocks pausing
            // The jump ends on its own, so the back sent with the parachute open did not pause it.
            Until(g, () => j.back_pressed == 2);
            g.Frames(10);
            Assert.True(g.Shows("icon_continue"));
            g.Tap("icon_continue");
            g.Do("back");  // the fade to the menu
            g.WaitLevel(1, 40);
            // The back sent during the fade to the menu is lost as well: five frames after the
            // menu shows, its close dialog has not opened.
            g.WaitFor("icon_restore");
            g.Frames(5);
            Assert.False(g.Shows("Close App"));
        }
    }

    [Fact]
    public void Finish_plays_its_sound_counts_the_points_up_and_continue_saves_them_and_fades_to_the_menu() {
        using (var g = new Game(2, false, Done)) {
            var j = Game.Get<jumper>("jumper");
            Clear(g);
            // Builds a known score: the left roll 25, a flag hit −25, the nosedive 50 and 100 ring
            // points, so tricks are 25 + 50 = 75.
            g.Do("key S 1");
            Until(g, () => j.IA_trick_state == 0, 40);
            g.Do("mouse 1 0");
            // Steering right until x reaches 3.4 puts the jumper on the flag's line.
            Until(g, () => j.transform.position.x >= 3.4f, 60);
            g.Do("mouse 0 0");
            Until(g, () => j.IA_trick_state == 4);  // the flag: -25
            Until(g, () => j.IA_trick_state == 0, 40);
            g.Do("key A 1", "mouse -1 0");
            Until(g, () => j.transform.position.x <= 0.2f, 30);
            g.Do("mouse 0 0");
            // The finish sound is reported between heights 102.2 and 102, and only once.
            Until(g, () => j.transform.position.y <= 102.2f);
            Assert.DoesNotContain("sound finish on finish", g.Reports);
            Until(g, () => j.transform.position.y <= 102f, 10);
            g.Frames(1);
            Assert.Single(g.Reports, r => r == "sound finish on finish");

            Until(g, () => j.back_pressed == 2);
            g.Frames(3);
            // Three frames after the end the text is still counting up: it starts with 00000 but
            // is not yet the final 150.
            string counting = Text("3DT_finish");
            Assert.StartsWith("\nscore: 00000", counting);
            Assert.NotEqual("\nscore: 0000150", counting.Substring(0, 15));
            // The final text: 150 = 100 rings + 75 tricks − 25 errors; the shadow text must match
            // it.
            Until(g, () => Text("3DT_finish") == "\nscore: 0000150\n\nRings: 100\nTricks: 75\nErrors: -25", 90);
            Assert.Equal(Text("3DT_finish"), Text("3DT_finish_shadow"));

            // Continue first fades, still on level 2 after 10 frames with the fade above 0.2
            // alpha, then loads the menu.
            g.Tap("icon_continue");
            g.Frames(10);
            Assert.Equal(2, Application.loadedLevel);
            Assert.True(Game.Get<GUITexture>("fade").color.a > 0.2f);
            g.WaitLevel(1, 30);
            // The 150 goes to the total, to the first stage's score and to high-score slot 9 with
            // the stage name Airport.
            SaveData saved = g.Saved;
            Assert.Equal(150, saved.user_score);
            Assert.Equal(150, saved.stage_score[0]);
            Assert.Equal(150, saved.HS_score[9]);
            Assert.Equal("Airport", saved.HS_names[9]);
        }
    }

    [Fact]
    public void Tutorial_starts_25_higher_without_gravity_or_trick_points_asks_three_tricks_in_turn_and_completes() {
        // A profile with today's reward but tutorial_completed left false, so the stage runs the
        // tutorial.
        using (var g = new Game(2, false, p => { p.user_day = DateTime.Now.Ticks; p.user_reward = 1; })) {
            var j = Game.Get<jumper>("jumper");
            GameObject finger = GameObject.Find("finger"), arrow = GameObject.Find("arrow"), arrowUp = GameObject.Find("arrowUp"), go = GameObject.Find("GO");
            g.WaitFor("TUTORIAL: ROLL LEFT TRICK");
            g.Frames(30);
            // Held at 155, 25 above the usual 130, with no fall while a step waits.
            Assert.Equal(155f, j.transform.position.y);
            Assert.True(finger.activeSelf && arrow.activeSelf && !arrowUp.activeSelf && !go.activeSelf);

            // Each asked trick moves to the next step in the same frame and plays the step sound;
            // the roll steps show the finger and arrow, the nosedive step the finger and up arrow.
            g.Do("key S 1", "frames 1");
            Assert.True(g.Shows("TUTORIAL: ROLL RIGHT TRICK"));
            Assert.Contains("sound tutorial_step on tutorial", g.Reports);
            Until(g, () => j.IA_trick_state == 0, 40);
            g.Do("key D 1", "frames 1");
            Assert.True(g.Shows("TUTORIAL: NOSEDIVE TRICK"));
            Assert.True(finger.activeSelf && !arrow.activeSelf && arrowUp.activeSelf);
            Until(g, () => j.IA_trick_state == 0, 40);

            // Pausing hides the step text and its guides; continue brings them back with the
            // height still 155 and no points.
            g.Tap("icon_pause");
            g.Frames(1);
            Assert.False(g.Shows("TUTORIAL"));
            Assert.False(finger.activeSelf || arrowUp.activeSelf);
            g.Tap("icon_continue");
            g.Frames(1);
            Assert.True(g.Shows("TUTORIAL: NOSEDIVE TRICK"));
            Assert.True(finger.activeSelf && arrowUp.activeSelf);
            Assert.Equal(155f, j.transform.position.y);
            Assert.Equal(0, Field(j, "puntos"));

            // The third trick completes the tutorial in the profile, shows GO and lets the jumper
            // fall, still with no trick points.
            g.Do("key A 1", "frames 1");
            Assert.True(g.Profile.tutorial_completed);
            Assert.True(go.activeSelf && !finger.activeSelf && !arrowUp.activeSelf);
            Assert.False(g.Shows("TUTORIAL"));
            g.Frames(10);
            Assert.True(j.transform.position.y < 154);
            Assert.Equal(0, Field(j, "puntos"));
            // Find returns null once the tutorial object is destroyed, within 150 frames; three
            // step sounds in all.
            Until(g, () => GameObject.Find("tutorial") == null, 150);
            Assert.Equal(3, g.Reports.Count(r => r == "sound tutorial_step on tutorial"));
        }
    }

    [Fact]
    public void Scenery_moves_the_plane_circles_propeller_and_beam_spin_camera_follows_orbits_and_frames_and_the_title_sways() {
        using (var g = new Game(4, false, Done)) {
            Transform plane = GameObject.Find("avion").transform, prop = GameObject.Find("helice").transform;
            Transform beam = GameObject.Find("farolight").transform, cam = GameObject.Find("Main Camera").transform;
            Transform player = GameObject.Find("jumper").transform;
            prop.localRotation = Quaternion.Euler(20, 0, 0);  // placed tilted: keeps its tilt
            g.Frames(40);
            // After 40 frames of spinning, the x tilt is still 20 degrees.
            Near(20, prop.localRotation.eulerAngles.x);
            Vector3 p0 = plane.position;
            Quaternion h0 = prop.localRotation, f0 = beam.localRotation;
            g.Frames(1);
            Assert.NotEqual(h0, prop.localRotation);
            Assert.NotEqual(f0, beam.localRotation);
            g.Frames(29);
            Vector3 p1 = plane.position;
            Assert.True((p1 - p0).magnitude > 10);
            // Both sampled positions lie 40 from (30, 30) in the xz plane at height 140: a circle,
            // with over 10 travelled in 30 frames.
            foreach (Vector3 p in new[] { p0, p1 }) {
                Near(40, new Vector3(p.x - 30, 0, p.z - 30).magnitude, 0.01f);
                Assert.InRange(p.y, 139.9f, 140.1f);
            }
            // The camera sits 4 above and 0.05 behind the player in z, looking nearly straight
            // down.
            Near(player.position.y + 4, cam.position.y);
            Near(player.position.z - 0.05f, cam.position.z, 0.001f);
            Assert.True((cam.rotation * Vector3.forward).y < -0.9f);  // looks down on the player

            g.Tap("icon_pause");
            g.Frames(90);
            // Paused, the camera reaches an offset of (2.1, 1.5, −2.25) from the player within 90
            // frames; after the jump ends it reaches (−1.5, −0.25, 3.5).
            Near(player.position + new Vector3(2.1f, 1.5f, -2.25f), cam.position, 0.1f);
            g.Tap("icon_continue");
            Until(g, () => Game.Get<jumper>("jumper").back_pressed == 2);
            g.Frames(90);
            Near(player.position + new Vector3(-1.5f, -0.25f, 3.5f), cam.position, 0.1f);

            g.Tap("icon_continue");
            g.WaitLevel(1);
            Transform title = GameObject.Find("title").transform;
            g.Frames(1);
            Quaternion rest = Quaternion.Euler(270, 180, 0), t0 = title.localRotation;
            g.Frames(20);
            Assert.NotEqual(t0, title.localRotation);
            // The angle between two unit quaternions is 2·acos(|dot|), and Math.Min keeps a
            // rounded dot above 1 from giving NaN; |dot| = 0.99997 gives about 0.0155 rad, 0.89
            // degrees, inside 0.3 to 1.01.
            float dot = Mathf.Abs(rest.x * title.localRotation.x + rest.y * title.localRotation.y + rest.z * title.localRotation.z + rest.w * title.localRotation.w);
            Assert.InRange(2 * Math.Acos(Math.Min(1, dot)) * Mathf.Rad2Deg, 0.3, 1.01);  // sways about a degree
        }
    }
}

// The rules the jump rests on, checked on a running stage.
public class JumpRuleTests {
    static int Field(jumper j, string name) { return (int)Game.Field(j, name); }

    [Fact]
    public void Ring_multipliers_impact_cost_and_the_final_score_rebuild_follow_the_equipment() {
        using (var g = new Game(2, false, p => p.tutorial_completed = true)) {
            var j = Game.Get<jumper>("jumper");
            JumpTests.Clear(g);
            start_LogIn l = g.Login;
            // By the expected values, ring_multy gives 2 for the red ring, 7 for blue, 3 while
            // rolling left and 5 while rolling right: 100 × 2 = 200, 100 × 7 = 700, 100 × 7 × 3 =
            // 2100, 100 × 7 × 5 = 3500, 6500 in all.
            l.ring_multy = new[] { 2f, 3f, 5f, 7f };
            int before = Field(j, "puntos");
            int[] expected = { 200, 700, 2100, 3500 };  // red x2; blue x7, sliding left x3, right x5
            int[] states = { 0, 0, 2, 3 };
            for (int i = 0; i < 4; i++) {
                j.IA_trick_state = states[i];
                j.jumper_ring(100, i == 0);
                Assert.Equal(before += expected[i], Field(j, "puntos"));
            }
            j.IA_trick_state = 0;
            Assert.Equal(6500, Field(j, "puntos_anillos"));

            // With trick_multy[4] at 0.5 an impact costs half the points, 6500 to 3250, and the
            // cost goes to the error points.
            l.trick_multy[4] = 0.5f;
            float y = j.transform.position.y;
            j.jumper_impact(100, new Vector3(10, y, 10));
            Assert.Equal(3250, Field(j, "puntos"));
            Assert.Equal(3250, Field(j, "puntos_errores"));
            Assert.Equal(4, j.IA_trick_state);
            j.jumper_impact(100, new Vector3(12, y, 12));  // again during state 4: moved, no cost
            Assert.Equal(3250, Field(j, "puntos"));
            // The position set by the second impact is applied on the next frame.
            g.Frames(1);
            Assert.Equal(12f, j.transform.position.x);
            Assert.Equal(12f, j.transform.position.z);

            JumpTests.Until(g, () => j.IA_trick_state == 0, 60);
            // A nosedive adds 50: 3300.
            g.Do("key A 1");
            Assert.Equal(3300, Field(j, "puntos"));
            // At the parachute the finish multipliers rebuild the score: rings 6500 × 3 = 19500,
            // tricks 50 × 5 = 250, and (19500 + 250 − 3250) × 2 = 33000 points.
            l.finish_multy = new[] { 2f, 3f, 5f };
            JumpTests.Until(g, () => j.IA_trick_state == 6);
            Assert.Equal(6500 * 3, Field(j, "puntos_anillos"));
            Assert.Equal(50 * 5, Field(j, "puntos_tricks"));
            Assert.Equal((19500 + 250 - 3250) * 2, Field(j, "puntos"));
            j.jumper_impact(100, j.transform.position);  // parachute open: no cost, no second rebuild
            // Forcing trick 5 with the parachute open leaves state 6 and the score alone.
            j.jumper_forcetrick(5);
            g.Frames(1);
            Assert.Equal(6, j.IA_trick_state);
            Assert.Equal((19500 + 250 - 3250) * 2, Field(j, "puntos"));
        }
    }

    [Fact]
    public void Trick_and_parachute_clips_play_on_real_time_while_the_game_time_is_stopped() {
        using (var g = new Game(2, false, p => p.tutorial_completed = true)) {
            var j = Game.Get<jumper>("jumper");
            JumpTests.Clear(g);
            AnimationState dive = GameObject.Find("jumper_model").GetComponent<Animation>()["anim_picado"];
            g.Do("key A 1");
            Assert.True(dive.enabled);
            g.Frames(30);
            // The nosedive stops game time, so the clip advances on real time.
            Assert.Equal(0f, Time.timeScale);
            Assert.InRange(dive.time, 0.5f, 0.52f);  // PingPong at half speed: a second gives half the clip
            // 75 frames are 2.5 seconds, 1.25 clip lengths at half speed; PingPong folds that back
            // to 0.75.
            g.Frames(45);
            Assert.InRange(dive.time, 0.72f, 0.75f);  // past the end and back
            AnimationState open = j.PARACHUTE.GetComponent<Animation>()["open"];
            JumpTests.Until(g, () => j.IA_trick_state == 6);
            // Opening the parachute stops the dive clip.
            Assert.False(dive.enabled);
            g.Frames(60);
            Assert.Equal(1f, open.time);  // Once: held at the end
        }
    }

    [Fact]
    public void Collision_edges_and_the_fade_order() {
        // collision2player takes a horizontal radius of 1 and a height of 0.5, both with open
        // bounds: 0.99 across and 0.49 up hit, exactly 1 across or 0.5 down miss; (0.6, −0.6) lies
        // 0.85 away and hits, while (0.75, 0.75) lies 1.06 away and misses.
        Vector3 o = new Vector3(4, 118, 0);
        Assert.True(modMath.collision2player(o, o + new Vector3(0.99f, 0.49f, 0), 1, 0.5f));
        Assert.True(modMath.collision2player(o, o + new Vector3(0.6f, 0, -0.6f), 1, 0.5f));
        Assert.False(modMath.collision2player(o, o + new Vector3(1, 0, 0), 1, 0.5f));
        Assert.False(modMath.collision2player(o, o + new Vector3(0.75f, 0, 0.75f), 1, 0.5f));  // the width is a radius
        Assert.False(modMath.collision2player(o, o + new Vector3(0, -0.5f, 0), 1, 0.5f));

        using (var g = new Game(2, false, p => p.tutorial_completed = true)) {
            var j = Game.Get<jumper>("jumper");
            var fade = Game.Get<GUITexture>("fade");
            // During the opening fade FADE_FINISH is false, the fade texture enabled and its alpha
            // falling, while the jumper holds 130 with an empty altitude text.
            g.Frames(1);
            Assert.False(modMath.FADE_FINISH);
            Assert.True(fade.enabled);
            float a = fade.color.a;
            g.Frames(25);
            Assert.True(fade.color.a < a && fade.color.a > 0);
            Assert.False(modMath.FADE_FINISH);
            Assert.Equal(130f, j.transform.position.y);  // no fall and no read-outs while fading
            Assert.Equal(string.Empty, Game.Get<TextMesh>("3DT_altura").text);
            // The fade ends within 36 frames, disabling the texture, and the fall starts.
            for (int i = 0; i < 10 && !modMath.FADE_FINISH; i++) g.Frames(1);
            Assert.True(modMath.FADE_FINISH);
            Assert.False(fade.enabled);
            g.Frames(2);
            Assert.True(j.transform.position.y < 130);

            // With a step of 0.4, FADE_IN raises alpha to 0.4 then 0.8 with FADE_FINISH still
            // true; the third call stops at 1 and clears FADE_FINISH.
            modMath.RDT_delta = 0.4f;
            modMath.FADE_IN();
            modMath.FADE_IN();
            Assert.True(modMath.FADE_FINISH);
            Assert.Equal(0.8f, fade.color.a, 3);
            modMath.FADE_IN();
            Assert.False(modMath.FADE_FINISH);
            Assert.Equal(1f, fade.color.a);
            // FADE_OUT keeps it cleared; FADE_CONFIG with false sets it again and disables the
            // texture.
            modMath.FADE_OUT();
            Assert.False(modMath.FADE_FINISH);
            modMath.FADE_CONFIG(fade, false);
            Assert.True(modMath.FADE_FINISH);
            Assert.False(fade.enabled);
        }
    }
}
