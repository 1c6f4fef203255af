// Stand-in for Unity's engine: time, input, log, application, screen, player prefs, resources, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float unscaledDeltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    // Keys and mouse buttons given by the host hold for one frame; a button stays held until released.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly List<(int frame, Action act)> plan = new List<(int, Action)>();
        static bool held, pressed, released;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return GetKeyDown(KeyCode.Alpha0 + (name[0] - '0'));
            if (name is "up" || name is "down" || name is "left" || name is "right") name += "Arrow";
            if (!Enum.TryParse(name, true, out KeyCode k)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return GetKeyDown(k);
        }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

        internal static void Mouse(Vector2 at, bool press)
        {
            mousePosition = at;
            pressed = press && !held;
            held = press;
            released = !press;
        }
        internal static void Plan(int after, Action act) { plan.Add((EngineHost.frame + after, act)); }
        internal static void NextFrame(int frame)
        {
            down.Clear();
            pressed = released = false;
            foreach (var p in plan.ToArray()) if (p.frame == frame) p.act();
            plan.RemoveAll(p => p.frame <= frame);
        }
        internal static void Clear()
        {
            down.Clear();
            plan.Clear();
            held = pressed = released = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, Console.Out); }
        public static void LogWarning(object message) { Write(message, Console.Error); }
        public static void LogError(object message) { Write(message, Console.Error); }
        static void Write(object message, TextWriter to)
        {
            var s = message == null ? "Null" : message.ToString();
            EngineHost.Log.Add(s);
            to.WriteLine(s);
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.platform; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.language; } }
        public static string persistentDataPath { get { return EngineHost.dataPath; } }
        public static void OpenURL(string url)
        {
            EngineHost.Log.Add("OpenURL " + url);
            Console.WriteLine("OpenURL " + url);
        }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.width; } }
        public static int height { get { return EngineHost.height; } }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return EngineHost.os; } }
    }

    // Kept in persistentDataPath/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> map;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static PlayerPrefs() { Load(); }

        internal static void Load()
        {
            map = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(map));
        }
        static void Set(string key, string value) { map[key] = value; Save(); }
        static string Get(string key, char kind) { return map.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(1) : null; }

        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0)
        {
            var v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static bool HasKey(string key) { return map.ContainsKey(key); }
        public static void DeleteKey(string key) { map.Remove(key); Save(); }
    }

    // Every path names an asset: the first load makes it (named by the path's last part), later loads return it.
    public static class Resources
    {
        internal static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        public static T Load<T>(string path) where T : Object
        {
            if (!cache.TryGetValue((typeof(T), path), out var o))
            {
                o = (Object)Activator.CreateInstance(typeof(T), true);
                EngineHost.Fill(o);
                o.name = path.Substring(path.LastIndexOf('/') + 1);
                cache[(typeof(T), path)] = o;
            }
            return (T)o;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator e;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;
        internal int mark;
        internal double until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal Task task;
        internal bool Finish()
        {
            try { task.Wait(); } catch (AggregateException) { }
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // The named scene is empty: no scene files exist. The load happens at the end of the frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.SceneName }; }
        public static void LoadScene(string sceneName) { EngineHost.nextScene = sceneName; }
    }
}
