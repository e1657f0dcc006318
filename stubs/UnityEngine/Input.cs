// Stand-in for the Unity 4 engine (not Unity itself): input read by the scripts and fed by the host.
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode { None, A, D, S, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        // The host sets these; screen pixels with the origin at the bottom left, as in Unity.
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static float GetAxis(string axisName) {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        // Read by the scripts; the host's setter tilts the device.
        public static Vector3 acceleration { get; set; }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        // The host's: hold or release a key, set an axis (kept until changed), or touch for the next frame.
        public static void SetKey(KeyCode key, bool pressed) {
            if (pressed) held.Add(key); else held.Remove(key);
        }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void AddTouch(Touch touch) { touches.Add(touch); }

        internal static void BeginFrame() {
            down.Clear();
            foreach (var k in held) {
                if (!heldBefore.Contains(k)) down.Add(k);
            }
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        internal static void EndFrame() {
            touches.Clear();
        }
    }
}
