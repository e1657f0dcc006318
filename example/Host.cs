// The start: plays Unity's part for the game's scripts. It sets the screen, the platform and the
// data folder, builds each level in code (Levels) and turns typed commands into frames and input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host {
    // dataDir holds SaveData.cjc; Application.dataPath is dataDir/Game_Data, as in a desktop build.
    public static void Configure(string dataDir, bool android) {
        // 1280 × 720 is the size modMath's layout is designed for, so resizeW and resizeH return
        // lengths unchanged at this resolution.
        Screen.SetResolution(1280, 720, true);
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        // For dataDir "saves/", only the trailing '/' is trimmed before "/Game_Data" is appended,
        // giving ".../saves/Game_Data" with no double slash.
        Application.dataPath = Path.GetFullPath(dataDir).TrimEnd('/') + "/Game_Data";
        // Runs start online; the "offline" and "online" commands switch this, and
        // modNET.NetworkActive and the sign-in client read it.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Levels must be registered before Application.Boot, which builds a level by its index.
        Levels.Register();
    }

    public static void Main(string[] args) {
        bool android = false;
        string data = ".";
        int level = 0;
        // Flags can come in any order; an unknown argument is ignored, and a repeated flag keeps
        // its last value.
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--android") android = true;
            else if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--level") level = int.Parse(args[++i]);
        }
        // The data folder is created before Configure resolves its full path, so a new folder
        // works as well as an existing one.
        Directory.CreateDirectory(data);
        // Set before Boot so that reports made while the first level builds are printed too.
        Application.onReport = Console.WriteLine;
        Configure(data, android);
        Application.Boot(level);
        string line;
        // Reads commands until input ends or Run returns false after "quit" or a quit from the
        // game.
        while ((line = Console.ReadLine()) != null) {
            if (!Run(line)) break;
        }
    }

    // Runs one typed command; false once the game has quit.
    public static bool Run(string line) {
        // Empty entries are dropped, so extra spaces between words are ignored; a blank line runs
        // no frame and keeps the loop going.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        switch (w[0]) {
            case "frames":
                Frames(int.Parse(w[1]));
                break;
            case "tap":
                // The tap is set before the frame is run, so that frame's GUI code sees it.
                GUI.tap = new Vector2(Number(w[1]), Number(w[2]));
                Frames(1);
                break;
            case "key":
                // The key name is matched without case, so "escape" and "Escape" both work; the
                // key is held for w[2] frames, then released.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                Input.SetKey(key, true);
                Frames(int.Parse(w[2]));
                Input.SetKey(key, false);
                break;
            case "back":
                Input.SetKey(KeyCode.Escape, true);
                Frames(1);
                Input.SetKey(KeyCode.Escape, false);
                break;
            case "mouse":
                // No frame is run here; the axis values are only set.
                Input.SetAxis("Mouse X", Number(w[1]));
                Input.SetAxis("Mouse Y", Number(w[2]));
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(w[1]), Number(w[2]), 0);
                break;
            case "swipe":
                // For example, at 1280 × 720, "swipe 200 0" begins at (640, 360) and ends one
                // frame later at (840, 360).
                var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Input.AddTouch(new Touch { position = centre, phase = TouchPhase.Began });
                Frames(1);
                Input.AddTouch(new Touch { position = centre + new Vector2(Number(w[1]), Number(w[2])), phase = TouchPhase.Ended });
                Frames(1);
                break;
            case "pause":
            case "resume":
                // One frame follows so scripts run once in the new pause state.
                Application.SendPause(w[0] == "pause");
                Frames(1);
                break;
            case "offline":
            case "online":
                Application.internetReachability = w[0] == "online"
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        // Commands that run frames can set quitRequested; returning false then ends Main's loop.
        return !Application.quitRequested;
    }

    static void Frames(int count) {
        // Stops early once a frame asks to quit: with "frames 100" and a quit in frame 3, only 3
        // frames run.
        for (int i = 0; i < count && !Application.quitRequested; i++) Application.RunFrame();
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same in every locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // What the last frame drew: GUI labels and buttons, then the visible 3D texts, on-screen GUI texts and textures.
    static void Show() {
        foreach (var d in GUI.drawn) Console.WriteLine(d);
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh))) {
            // Only non-empty texts whose renderer is missing or enabled are printed; newlines are
            // written as \n so each text stays on one line.
            if (t.text != string.Empty && (!t.renderer || t.renderer.enabled)) Console.WriteLine("text " + t.name + " \"" + t.text.Replace("\n", "\\n") + "\"");
        }
        foreach (GUIText t in UnityEngine.Object.FindObjectsOfType(typeof(GUIText))) {
            float x = t.transform.position.x;
            // GUIText positions are in 0–1 screen units, so an x outside that range is off screen
            // and is skipped.
            if (t.enabled && t.text != string.Empty && x >= 0 && x <= 1) Console.WriteLine("guitext " + t.name + " \"" + t.text + "\"");
        }
        foreach (GUITexture t in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture))) {
            // Transparent textures are skipped, so a fade at alpha 0 is not printed.
            if (t.enabled && t.color.a > 0) Console.WriteLine("texture " + t.name);
        }
    }
}
