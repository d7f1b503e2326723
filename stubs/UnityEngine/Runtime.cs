// Stand-in for UnityEngine's runtime services: Time, Input, Screen, Camera, Debug, Application,
// PlayerPrefs (a file under persistentDataPath), Resources (text files under dataPath),
// SceneManager, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 1f / 3;
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
        internal static void Reset() { time = deltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum KeyCode { None, LeftShift, RightShift, Escape, Space, Return }

    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int b) => buttons.Contains(b);
        public static bool GetMouseButtonDown(int b) => down.Contains(b);
        public static bool GetMouseButtonUp(int b) => up.Contains(b);
        public static bool GetKey(KeyCode k) => keys.Contains(k);

        // Set by the host; Down and Up last one frame.
        public static void SetMouseButton(int b, bool pressed)
        {
            if (pressed && buttons.Add(b)) down.Add(b);
            if (!pressed && buttons.Remove(b)) up.Add(b);
        }
        public static void SetKey(KeyCode k, bool pressed) { if (pressed) keys.Add(k); else keys.Remove(k); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { buttons.Clear(); down.Clear(); up.Clear(); keys.Clear(); mousePosition = Vector3.zero; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static int sleepTimeout;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public static Camera main => Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var p = transform.position;
            return new Vector3(p.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                               p.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3(((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((w.y - p.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - p.z);
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, in order, for the host and the tests to read.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo = true;
        static void Write(string s)
        {
            Lines.Add(s);
            if (Echo) Console.WriteLine(s);
        }
        public static void Log(object m) => Write("" + m);
        public static void LogWarning(object m) => Write("WARNING: " + m);
        public static void LogError(object m) => Write("ERROR: " + m);
    }

    public static class Application
    {
        public static string dataPath = "assets";
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        public static string bundleIdentifier = "com.factory.game";
        /// <summary>What OpenURL and Quit were asked, for the host and the tests to read.</summary>
        public static readonly List<string> Requests = new List<string>();
        public static void OpenURL(string url) { Requests.Add("OpenURL " + url); Debug.Log("[Application] OpenURL " + url); }
        public static void Quit() { Requests.Add("Quit"); Debug.Log("[Application] Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) ? v : def;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>Reads &lt;dataPath&gt;/Resources/&lt;path&gt;.txt as a TextAsset; null when it is not there.</summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string name) => Engine.RequestScene(name);
    }
}
