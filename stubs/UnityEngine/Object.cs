// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): only what the game's scripts call. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// This stub marks the object destroyed at once, so it compares equal to null straight
        /// away. Unity delays the actual destruction until after the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object obj) {
            obj.destroyed = true;
            if (obj is GameObject g) {
                foreach (var c in g.components) c.destroyed = true;
                foreach (var child in g.transform.children) Destroy(child.gameObject);
            }
        }

        /// <summary>Copies a GameObject with its children and components; references inside the
        /// original point at the copy's own parts.</summary>
        public static T Instantiate<T>(T original) where T : Object {
            var map = new Dictionary<Object, Object>();
            // This stub copies only GameObjects and keeps the original name. Unity also clones
            // components and appends "(Clone)" to the name.
            var copy = ((GameObject)(Object)original).Copy(null, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mine)) f.SetValue(c, mine);
            return (T)(Object)copy;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal bool asset;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name = "GameObject") {
            this.name = name;
            Add(transform = new Transform());
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            Add(c);
            if (c is Transform t) transform = t;
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named method on every behaviour of this object, with the value as its
        /// argument when it takes one.</summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
        }

        void Add(Component c) {
            c.gameObject = this;
            components.Add(c);
            Engine.all.Add(c);
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map) {
            var g = new GameObject(name) { tag = tag, layer = layer, active = active };
            map[this] = g;
            map[transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = transform.localPosition;
            foreach (var c in components.Where(c => c != transform)) {
                var mine = (Component)c.Clone();
                map[c] = mine;
                g.Add(mine);
            }
            foreach (var child in transform.children) child.gameObject.Copy(g.transform, map);
            return g;
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component {
        public Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position {
            // Parents' rotation and scale are ignored here, unlike Unity, which applies them to
            // world position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class RectTransform : Transform {}

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
        public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Routine { owner = this, method = methodName, at = Time.realtimeSinceStartup + time });
        public static void print(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
