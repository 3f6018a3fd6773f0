// Stand-in for the Unity engine's services that the game's scripts call: time, input, camera,
// 2D point probes, resources, saved prefs, animator, particles, audio and application. Plain:
// no physics beyond point probes, no rendering, no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public struct Touch {
        public Vector2 position;
    }

    public static class Input {
        public static Touch[] touches => Engine.touches;
        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    /// <summary>An orthographic camera over a screen of pixelWidth x pixelHeight pixels.</summary>
    public class Camera : Component {
        public float orthographicSize = 5f;
        public int pixelWidth = 600, pixelHeight = 1000;

        public static Camera main => Engine.all.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float unitsPerPixel = orthographicSize * 2f / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unitsPerPixel, c.y + (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
        }
    }

    public class Collider2D : Component {
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1f, 1f);

        public override bool OverlapPoint(Vector2 point) {
            Vector3 c = transform.position;
            return Mathf.Abs(point.x - c.x) <= size.x / 2f && Mathf.Abs(point.y - c.y) <= size.y / 2f;
        }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
    }

    public static class Physics2D {
        /// <summary>Only the zero direction is used: the first active collider that holds the
        /// origin, on a layer the mask lets through.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            foreach (var c in Engine.all.OfType<Collider2D>()) {
                if (Engine.Active(c) && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(origin)) {
                    return new RaycastHit2D { collider = c };
                }
            }
            return default;
        }
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path, Type systemTypeInstance) => assets.GetValueOrDefault(path);
    }

    /// <summary>Saved in a small file in the working directory, so they last from run to run.</summary>
    public static class PlayerPrefs {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
    }

    public class Animator : Component {
        /// <summary>The trigger set last and not reset since: the state the animation goes to.</summary>
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
        public void ResetTrigger(string name) { if (trigger == name) trigger = null; }
    }

    public class ParticleSystem : Component {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object {}

    public class AudioSource : Component {
        public void PlayOneShot(AudioClip clip) {}
    }

    public class Sprite : Object {}

    public static class Application {
        public static void Quit() => Engine.quit = true;
    }

    public sealed class HideInInspector : Attribute {}
}
