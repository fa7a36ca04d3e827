// Stand-in for UnityEngine's static services: Time, Debug, Application, PlayerPrefs, Resources, Random, Input, Screen, JsonUtility and friends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Core.deltaTime;
        public static float time => (float)Core.time;
        public static float unscaledTime => (float)Core.unscaledTime;
        public static float unscaledDeltaTime => Core.frameCount > 0 ? UnityStandIn.Runner.FrameTime : 0;
        /// <summary>
        /// Simulated unscaled time here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Core.unscaledTime;
        public static float timeScale { get => Core.timeScale; set => Core.timeScale = value; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Core.frameCount;
    }

    public static class Debug
    {
        static void Write(string line)
        {
            UnityStandIn.Runner.Logs.Add(line);
            if (UnityStandIn.Runner.Echo) Console.WriteLine(line);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
        public static void LogException(Exception exception) => Write("Error: " + exception);
        /// <summary>
        /// Debug drawing does nothing in this stub; Unity draws these lines in the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Fixed answers whatever the host: never the editor, always playing, always Android.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        static string dataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
        /// <summary>
        /// Settable here, and the folder under the temp path is created on each read; Unity's
        /// property is read-only.
        /// </summary>
        public static string persistentDataPath { get => Directory.CreateDirectory(dataPath).FullName; set => dataPath = value; }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void OpenURL(string url)
        {
            // Only records and logs the address, where Unity opens it.
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod("", false, "Advertising identifier not available");
            return false;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom == Application.persistentDataPath) return values;
                loadedFrom = Application.persistentDataPath;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (var e in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)))
                        values[e.Key] = e.Value.ValueKind == JsonValueKind.String ? e.Value.GetString()
                            : e.Value.TryGetInt32(out var i) && !e.Value.GetRawText().Contains('.') ? i : (object)e.Value.GetSingle();
                return values;
            }
        }

        /// <summary>
        /// Each change is written to disk at once, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        internal static void Reset() => loadedFrom = null;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> registry = new Dictionary<string, Object>();
        public static Object Load(string path) => registry.TryGetValue(path, out var o) && o != null ? o : null;
        public static Object Load(string path, Type systemTypeInstance) => Load(path) is Object o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        /// <summary>
        /// At most one object, the one registered at exactly this path, where Unity loads
        /// everything in that folder.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance) => Load(path, systemTypeInstance) is Object o ? new[] { o } : new Object[0];
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public static class Random
    {
        /// <summary>
        /// Fixed seed, so every run repeats the same sequence; Unity seeds its generator
        /// differently on each launch.
        /// </summary>
        static System.Random rng = new System.Random(12345);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => minInclusive >= maxExclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static float value => (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }
    }

    public static class Input
    {
        static Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// Settable here; read-only in Unity.
        /// </summary>
        public static Vector3 acceleration { get; set; }
        public static int touchCount { get; set; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) held.Remove(key);
            else if (!held.ContainsKey(key)) held[key] = Core.inFrame ? Core.frameCount : Core.frameCount + 1;
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static bool GetKey(KeyCode key) => held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => held.TryGetValue(key, out var f) && f == Core.frameCount;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        internal static void Reset()
        {
            held.Clear();
            axes.Clear();
            acceleration = default;
            touchCount = 0;
        }
    }

    public enum ScreenOrientation { LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Fixed 1920 by 1080 landscape, whatever the host.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation => ScreenOrientation.LandscapeLeft;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A constant string, the same for every run and device.
        /// </summary>
        public static string deviceUniqueIdentifier => "standin-device-0001";
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } }
        };

        static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
            for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic))
                    if (f.IsDefined(typeof(SerializeField), false))
                    {
                        var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        p.Get = f.GetValue;
                        p.Set = f.SetValue;
                        info.Properties.Add(p);
                    }
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);
    }
}
