// Stand-in for the Unity 4 engine (not Unity itself): immediate-mode GUI that records what each
// frame draws and answers buttons from the host's taps.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextClipping { Overflow, Clip }

    [Serializable]
    public class GUIStyleState {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset();
        public Vector2 contentOffset;
        public TextClipping clipping;
        public bool wordWrap;
    }

    public class GUISkin {
        public GUIStyle window = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI {
        // The host's: one thing a frame drew.
        public struct Drawn {
            public string kind, text, icon;
            public Rect rect;
            public override string ToString() {
                return kind + " " + rect + (icon != null ? " [" + icon + "]" : "") + " \"" + text.Replace("\n", "\\n") + "\"";
            }
        }

        // The host's: what the current (or last) frame drew, and a tap waiting for a button.
        public static readonly List<Drawn> drawn = new List<Drawn>();
        public static Vector2? tap;

        // Changes to the default skin's styles stay, as in Unity.
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text, GUIStyle style) {
            Record("label", position, text, style);
        }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

        public static bool Button(Rect position, string text, GUIStyle style) {
            Record("button", position, text, style);
            if (tap.HasValue && position.Contains(tap.Value)) {
                tap = null;
                return true;
            }
            return false;
        }

        static void Record(string kind, Rect position, string text, GUIStyle style) {
            drawn.Add(new Drawn { kind = kind, rect = position, text = text ?? string.Empty, icon = style?.normal.background?.name });
        }
    }
}
