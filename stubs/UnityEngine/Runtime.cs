// Stand-in for the Unity engine: time, input that the host feeds, the screen, the camera, saved preferences,
// logging and the small components (audio, animator, particles, renderers) that the scripts touch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// The fixed step every frame here, while in Unity deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => Engine.step;
        public static float fixedDeltaTime => Engine.step;
        public static float timeSinceLevelLoad => time - Engine.levelLoadTime;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool mouseDown, mouseUp;
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        /// <summary>
        /// Only button 0 is fed by the host, so any other button is never down here, unlike Unity,
        /// which reports every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        // What the host's player does during the next frame.
        public static void set(Touch? touch, bool buttonDown, bool buttonUp)
        {
            touches = touch.HasValue ? new[] { touch.Value } : new Touch[0];
            mouseDown = buttonDown;
            mouseUp = buttonUp;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    // An orthographic camera: orthographicSize is half the height of the view in world units.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        float halfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// The camera's rotation is never applied, while Unity maps points through the camera's
        /// full view, rotation included.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / halfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    // Kept in a text file, one key a line; PLAYERPREFS_PATH points it elsewhere.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "playerprefs.txt");

        internal static void reload() { values = null; }

        static Dictionary<string, object> all
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length == 3) values[p[0]] = p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)int.Parse(p[2], CultureInfo.InvariantCulture);
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => all.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => all.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) { all[key] = value; }
        public static void SetFloat(string key, float value) { all[key] = value; }
        public static void DeleteKey(string key) { all.Remove(key); }
        public static void DeleteAll() { all.Clear(); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in all)
                lines.Add(kv.Key + "\t" + (kv.Value is float ? "f" : "i") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, lines);
        }
    }

    public static class Application
    {
        // There is no browser here: the address is printed.
        public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
    }

    public static class SystemInfo
    {
        // Stable on a machine: worked out from its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }

        public static void LogError(object message)
        {
            Engine.errors.Add(message.ToString());
            Console.WriteLine("[error] " + message);
        }

        public static void LogException(Exception e)
        {
            Engine.errors.Add(e.GetType().Name + ": " + e.Message);
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>
        /// Draws nothing here, while Unity draws the line in the Scene view for the given duration.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once played it stays playing, since no clip runs out here; in Unity isPlaying turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        /// <summary>
        /// The trigger is only recorded in order, while in Unity it sets a parameter that the
        /// animator's state machine consumes.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    // Nothing here plays a particle system out, so one is alive as long as its object.
    public class ParticleSystem : Component
    {
        public bool IsAlive() => !destroyed;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float widthMultiplier = 1;
    }
}
