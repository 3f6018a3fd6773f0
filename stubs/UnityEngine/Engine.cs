// Stand-in for the Unity engine's player loop and touch input: what the start and the tests use
// to run frames, put a finger down, move and lift it, press a key and clear the scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public float at;
        }

        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Routine> timers = new List<Routine>();
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode key;
        static GameObject pressed;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        /// <summary>In the scene, not destroyed, and active with its parents.</summary>
        internal static bool Active(Component c) => !c.destroyed && !c.gameObject.asset && c.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Live() => all.OfType<MonoBehaviour>().Where(Active).ToList();

        /// <summary>One frame: Awake, then Start for behaviours new to the scene, Update, Invoke
        /// timers and coroutines.</summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            foreach (var b in Live().Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live()) Call(b, "Update");
            foreach (var t in timers.Where(t => t.at <= Time.realtimeSinceStartup).ToList()) {
                timers.Remove(t);
                Call(t.owner, t.method);
            }
            foreach (var r in routines.Where(r => r.at < Time.realtimeSinceStartup).ToList()) Step(r);
            key = KeyCode.None;
            all.RemoveAll(c => c.destroyed);
        }

        internal static void Step(Routine r) {
            routines.Remove(r);
            if (r.owner.destroyed || !r.body.MoveNext()) return;
            r.at = Time.realtimeSinceStartup + (r.body.Current is WaitForSeconds w ? w.seconds : 0f);
            routines.Add(r);
        }

        internal static void Call(MonoBehaviour b, string method, object arg = null) {
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && !b.destroyed) {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
        }

        /// <summary>A finger down at screen pixels: OnMouseDown goes to the object whose collider
        /// is under it.</summary>
        public static void Touch(float x, float y) {
            Move(x, y);
            var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0f)), Vector2.zero, 0f, ~0);
            pressed = hit.collider == null ? null : hit.collider.gameObject;
            if (pressed != null) pressed.SendMessage("OnMouseDown");
        }

        public static void Move(float x, float y) => touches = new[] { new Touch { position = new Vector2(x, y) } };

        /// <summary>The finger is lifted: OnMouseUp goes to the object that got OnMouseDown.</summary>
        public static void Lift() {
            touches = new Touch[0];
            if (pressed != null) pressed.SendMessage("OnMouseUp");
            pressed = null;
        }

        public static void Press(KeyCode k) => key = k;

        /// <summary>Makes an object an asset (a prefab): out of the scene, and found by
        /// Resources.Load under the path when one is given.</summary>
        public static void Asset(GameObject g, string path = null) {
            g.asset = true;
            foreach (var child in g.transform.children) Asset(child.gameObject);
            if (path != null) Resources.assets[path] = g;
        }

        /// <summary>Destroys the scene and the assets, as before loading another scene.</summary>
        public static void Clear() {
            foreach (var c in all) c.destroyed = c.gameObject.destroyed = true;
            all.Clear();
            routines.Clear();
            timers.Clear();
            Resources.assets.Clear();
            touches = new Touch[0];
            quit = false;
        }
    }
}
