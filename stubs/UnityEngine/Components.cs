// Stand-in for the Unity 4 engine (not Unity itself): renderers, text, sound and the legacy
// animation. Art, meshes, materials, sounds and clips are blank placeholders with a name.
using System.Collections.Generic;

namespace UnityEngine {
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Texture : Object {
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
        }
    }

    public class Mesh : Object {
    }

    public class Material : Object {
        public Texture mainTexture;

        // A blank material with a name.
        public Material(string name) { this.name = name; }

        // A blank texture looks the same at any offset.
        public void SetTextureOffset(string propertyName, Vector2 offset) { }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material material;
    }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    public class TextMesh : Component {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class GUITexture : Behaviour {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class GUIText : Behaviour {
        public string text = string.Empty;
        public int fontSize;
    }

    public class AudioClip : Object {
        public float length { get; private set; }

        // The host's: a silent clip with a name and a length in seconds.
        public AudioClip(string name, float length) {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        float playedAt = -1f;

        // Plays on real time, as Unity's audio does whatever the time scale.
        public bool isPlaying {
            get { return playedAt >= 0f && Time.realtimeSinceStartup - playedAt < (clip ? clip.length : 0f); }
        }

        public void Play() {
            playedAt = Time.realtimeSinceStartup;
            Application.onReport("sound " + (clip ? clip.name : "(none)") + " on " + name);
        }

        public void Stop() { playedAt = -1f; }
    }

    public class Animator : Behaviour {
    }

    public class AnimationClip : Object {
        public float length { get; private set; }

        // The host's: a blank clip with a name and a length in seconds.
        public AnimationClip(string name, float length) {
            this.name = name;
            this.length = length;
        }
    }

    public class AnimationState {
        public string name;
        public float time;
        public float length;
        public float speed = 1f;
        public WrapMode wrapMode;
        public bool enabled;
        public float weight;
    }

    // The legacy Animation: holds the clips' states; it does not advance them by itself here,
    // since the game runs with Time.timeScale 0 and plays them through NRS_animation.
    public class Animation : Behaviour {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] {
            get { return states.TryGetValue(name, out AnimationState s) ? s : null; }
        }

        public void AddClip(AnimationClip clip, string newName) {
            states[newName] = new AnimationState { name = newName, length = clip.length };
        }

        // Poses the object at the states' times; blank clips have no pose to apply.
        public void Sample() {
        }

        // Stops every clip and rewinds it, as in Unity.
        public void Stop() {
            foreach (var s in states.Values) {
                s.enabled = false;
                s.time = 0f;
            }
        }
    }
}
