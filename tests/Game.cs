using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, with its own save file, and plays it through the
// example's typed commands. Every script error fails the test.
public sealed class Game : IDisposable {
    public readonly List<string> Reports = new List<string>();
    readonly string dir = Path.Combine(Path.GetTempPath(), "skydive-test-" + Guid.NewGuid().ToString("N"));

    public Game(int level = 0, bool android = false, Action<SaveData> profile = null) {
        Directory.CreateDirectory(dir);
        ResetRun();
        Host.Configure(dir, android);
        SaveLoad.currentFilePath = Path.Combine(dir, "SaveData.cjc");
        if (profile != null) {
            var data = new SaveData();
            profile(data);
            SaveLoad.Save(data);
        }
        Application.onReport = Reports.Add;
        Application.Boot(level);
    }

    // A profile that got today's reward already, so the menu opens without the reward window.
    public static Action<SaveData> Today(Action<SaveData> more = null) {
        return p => { p.user_day = DateTime.Now.Ticks; p.user_reward = 1; more?.Invoke(p); };
    }

    public void Do(params string[] commands) {
        foreach (var c in commands) Host.Run(c);
    }

    public void Frames(int n) { Do("frames " + n); }

    public start_LogIn Login { get { return GameObject.Find("UnityLogo").GetComponent<start_LogIn>(); } }
    public SaveData Profile { get { return Login.profile_data; } }
    public SaveData Saved { get { return SaveLoad.Load(); } }

    // What the last frame drew, by icon name or text; buttons only if asked.
    public GUI.Drawn? Drawn(string what, bool button = false) {
        foreach (var d in GUI.drawn) {
            if ((d.icon == what || d.text.StartsWith(what)) && (!button || d.kind == "button")) return d;
        }
        return null;
    }

    public bool Shows(string what) { return Drawn(what) != null; }

    // Runs frames until the thing is drawn.
    public GUI.Drawn WaitFor(string what, int max = 900, bool button = false) {
        for (int i = 0; i < max && Drawn(what, button) == null; i++) Frames(1);
        Assert.True(Drawn(what, button) != null, "never drawn: " + what + " in " + string.Join(" | ", GUI.drawn));
        return Drawn(what, button).Value;
    }

    public void Tap(string what) {
        Rect r = WaitFor(what, button: true).rect;
        Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", r.x + r.width / 2, r.y + r.height / 2));
    }

    public void WaitLevel(int level, int max = 900) {
        for (int i = 0; i < max && Application.loadedLevel != level; i++) Frames(1);
        Assert.Equal(level, Application.loadedLevel);
    }

    // From the first-launch screen: start, the daily reward closed if it shows, the menu shown.
    public void ToMenu() {
        Tap("icon_play");
        for (int i = 0; i < 300 && !Shows("icon_shop"); i++) {
            if (Shows("OK")) Tap("OK"); else Frames(1);
        }
        WaitFor("icon_shop");
    }

    public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    public static object Field(object target, string name) {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    // A new run of the app: what the game and the stand-ins keep in statics goes back to its start.
    static void ResetRun() {
        var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        Type social = typeof(modUtilities.modSocial), math = typeof(modUtilities.modMath);
        social.GetField("SocialActived", flags).SetValue(null, false);
        social.GetField("SocialError", flags).SetValue(null, false);
        social.GetField("NetworkStatus", flags).SetValue(null, true);
        social.GetField("SystemMsg", flags).SetValue(null, string.Empty);
        math.GetField("back_pressed", flags).SetValue(null, false);
        typeof(GooglePlayGames.PlayGamesPlatform).GetField("instance", flags).SetValue(null, null);
        Type client = typeof(GooglePlayGames.Android.AndroidClient);
        client.GetField("signed_in", flags).SetValue(null, false);
        ((System.Collections.IDictionary)client.GetField("best_scores", flags).GetValue(null)).Clear();
        ((System.Collections.IDictionary)client.GetField("cloud_slots", flags).GetValue(null)).Clear();
        Social.Active = null;
        GUI.drawn.Clear();
        AdvertisementHandler.Shown = false;
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Input.acceleration = Vector3.zero;
    }

    public void Dispose() {
        Application.onReport = delegate { };
        Directory.Delete(dir, true);
        Assert.DoesNotContain(Reports, r => r.StartsWith("error"));
    }
}
