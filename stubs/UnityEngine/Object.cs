// Stand-in for the Unity 4 engine (not Unity itself): the object model the game's scripts use,
// and the level's object list that the frame loop in Application walks.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Like Unity, a destroyed object compares equal to null and tests false.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        // Destruction happens at the end of the frame, as in Unity.
        public static void Destroy(Object obj) {
            if (obj) GameObject.pendingDestroy.Add(obj);
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        // The loaded level's active objects of a type, in creation order.
        public static Object[] FindObjectsOfType(Type type) {
            var found = new List<Object>();
            foreach (var go in GameObject.scene) {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components) {
                    if (type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        // Clones a prefab or scene object with its children and its components' field values;
        // Awake runs at once on the clone.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            // Only a GameObject or a Component can be cloned here; any other Object fails the
            // cast, while Unity's Instantiate also copies other assets such as materials.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            foreach (var pair in map) {
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.name = src.name + "(Clone)";
            Application.AwakeTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.active = src.active;
            if (parent != null) go.transform.parent = parent;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components) {
                if (c is Transform) continue;
                map[c] = go.AddComponent(c.GetType());
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        // Scripts keep their serialized (public) fields; engine components copy all.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!engine && !Serialized(f)) continue;
                    if (TryCopy(f.GetValue(src), map, out object value)) f.SetValue(dst, value);
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        static bool Serialized(FieldInfo f) {
            return !f.IsNotSerialized && f.IsPublic;
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, out object result) {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) {
                if (map.TryGetValue(o, out Object mapped)) result = mapped;
                return true;
            }
            if (v is Array a) {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) {
                    if (TryCopy(a.GetValue(i), map, out object e)) copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            Type t = v.GetType();
            if (!t.IsSerializable) return false;
            bool engine = t.Assembly == typeof(Object).Assembly;
            object clone = Activator.CreateInstance(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (!engine && !Serialized(f)) continue;
                if (TryCopy(f.GetValue(v), map, out object fv)) f.SetValue(clone, fv);
            }
            result = clone;
            return true;
        }
    }

    public sealed class GameObject : Object {
        // The objects of the loaded level, in creation order.
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) {
        }

        GameObject(string name, bool inLevel) {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (inLevel) scene.Add(this);
        }

        // The host's: an asset outside the level (a prefab) for Instantiate to copy.
        public static GameObject Prefab(string name) {
            return new GameObject(name, false);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            // Only stores the flag; Unity's SetActive also runs OnEnable or OnDisable on the
            // object's scripts when the state changes, which nothing here does.
            active = value;
        }

        void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (var c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(string type) {
            foreach (var c in components) {
                if (!c.destroyed && c.GetType().Name == type) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component {
            if (!activeInHierarchy) return null;
            T own = GetComponent<T>();
            if (own) return own;
            foreach (var child in transform.children) {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found) return found;
            }
            return null;
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        /// <summary>
        /// Matches the whole name only; Unity's GameObject.Find also reads a name with slashes as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) {
            foreach (var go in scene) {
                if (!go.destroyed && go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, as an unused tag does, unlike Unity, which
        /// throws for a tag missing from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            foreach (var go in scene) {
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return scene.FindAll(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }

        internal static void DestroyNow(Object obj) {
            if (obj is Component c) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.destroyed = true;
            foreach (var comp in go.components) comp.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            scene.Remove(go);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

        public AudioSource audio { get { return gameObject.audio; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public GUITexture guiTexture { get { return gameObject.guiTexture; } }
        public GUIText guiText { get { return gameObject.guiText; } }
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field, so setting it runs no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Keeps world position and rotation across the change but leaves localScale as it was,
        /// while Unity's parent setter also keeps the world scale.
        /// </summary>
        public Transform parent {
            get { return parentT; }
            set {
                Vector3 pos = position;
                Quaternion rot = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                parentT?.children.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        public Transform root { get { return parentT == null ? this : parentT.root; } }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 position {
            // World position here leaves out the parents' scale, which Unity applies, so under a
            // scaled parent the two differ.
            get { return parentT == null ? localPos : parentT.rotation * localPos + parentT.position; }
            set { localPos = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
        }

        public Quaternion rotation {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public void LookAt(Vector3 worldPosition) {
            Vector3 forward = worldPosition - position;
            if (forward.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(forward, Vector3.up);
        }

        /// <summary>
        /// Looks only at direct children by exact name; Unity's Transform.Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) {
            foreach (var child in children) {
                if (child.name == name) return child;
            }
            return null;
        }
    }
}
