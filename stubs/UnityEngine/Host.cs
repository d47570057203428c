// Stand-in for the Unity engine (no renderer, no sound device): EngineHost, the API a host (player, tests) uses to
// build scenes and drive frames and input, plus the static services the game calls: Time, Input, Screen,
// ScreenCapture, Application, QualitySettings, Debug, Random and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameStep { get; set; } = 1f / 60f;
        public static string ResourcesPath { get; set; }
        public static bool QuitRequested { get; set; }
        // Exceptions thrown by message methods and coroutines: logged to stderr and kept here, as Unity logs and goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int FrameCount => Engine.frame;
        public static IEnumerable<GameObject> Objects => Engine.objects.Where(g => !g._destroyed).ToArray();

        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = Normalize(dataPath);
            Application.persistentDataPath = Normalize(persistentDataPath);
            Screen.LoadMode();
        }

        static string Normalize(string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            var p = path.Replace('\\', '/');
            return p.Length > 1 ? p.TrimEnd('/') : p;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.currentResolution = new Resolution { width = width, height = height };
        }

        // Forgets every object (they all compare == null afterwards); registered scenes, paths and screen stay.
        public static void Reset()
        {
            Engine.Reset();
            InputState.Clear();
            Resources.ClearCache();
            UI.Selectable.current = null;
            QuitRequested = false;
            Exceptions.Clear();
        }

        // Between BeginLoad and EndLoad, AddComponent, SetActive and Instantiate wake nothing (as when Unity
        // deserialises a scene). EndLoad runs Awake+OnEnable of every behaviour active in the hierarchy: first those
        // of the wakeFirst types, in that order, then the rest in creation order.
        public static void BeginLoad() => Engine.loading = true;
        public static void EndLoad(params Type[] wakeFirst) => Engine.EndLoad(wakeFirst);

        // LoadScene destroys every root object not marked DontDestroyOnLoad, then runs build between BeginLoad and
        // EndLoad(wakeFirst). Called by the host it loads at once; SceneManager.LoadScene from game code during a
        // frame loads at the end of that frame (after the deferred destroys).
        public static void RegisterScene(string name, Action build, params Type[] wakeFirst) => Engine.scenes[name] = (build, wakeFirst);
        public static void LoadScene(string name) => Engine.LoadScene(name);

        public static void Step() => Engine.Step(FrameStep);

        public static void Run(float seconds)
        {
            double end = Engine.time + seconds;
            while (!QuitRequested && Engine.time + 1e-6 < end) Step();
        }

        // Down now; released at the next frame, where GetKeyUp is true for that one frame.
        public static void PressKey(KeyCode key) => InputState.Hold(key, double.NegativeInfinity);
        // GetKey is true on the frames within the next `seconds` of game time, then GetKeyUp for one frame.
        public static void HoldKey(KeyCode key, float seconds) => InputState.Hold(key, Engine.time + seconds);
        // GetMouseButtonUp(button) is true on the next frame.
        public static void ReleaseMouse(int button) => InputState.pendingMouseUp.Add(button);
        // Input.mouseScrollDelta.y is y on the next frame.
        public static void Scroll(float y) => InputState.pendingScroll += y;
    }

    internal static class InputState
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, double> releaseAt = new Dictionary<KeyCode, double>();
        internal static readonly HashSet<int> pendingMouseUp = new HashSet<int>(), mouseUp = new HashSet<int>();
        internal static float pendingScroll, scroll;

        internal static void Hold(KeyCode key, double until) { held.Add(key); releaseAt[key] = until; }

        internal static void BeginFrame()
        {
            foreach (var kv in releaseAt.ToArray())
                if (Engine.time > kv.Value + 1e-6) { held.Remove(kv.Key); up.Add(kv.Key); releaseAt.Remove(kv.Key); }
            mouseUp.UnionWith(pendingMouseUp);
            pendingMouseUp.Clear();
            scroll = pendingScroll;
            pendingScroll = 0f;
        }

        internal static void EndFrame() { up.Clear(); mouseUp.Clear(); scroll = 0f; }

        internal static void Clear()
        {
            held.Clear(); up.Clear(); releaseAt.Clear(); pendingMouseUp.Clear(); mouseUp.Clear();
            pendingScroll = scroll = 0f;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => InputState.held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => InputState.up.Contains(key);
        public static bool GetMouseButtonUp(int button) => InputState.mouseUp.Contains(button);
        public static Vector2 mouseScrollDelta => new Vector2(0f, InputState.scroll);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static Resolution currentResolution { get; internal set; } = new Resolution { width = 1920, height = 1080 };
        // As in a Unity standalone player, the full-screen mode is kept in the player prefs (on Linux a "prefs" file
        // beside the persistent data) and comes back at the next start; windowed when there are none.
        static bool _fullScreen;
        public static bool fullScreen
        {
            get => _fullScreen;
            set
            {
                _fullScreen = value;
                if (Directory.Exists(Application.persistentDataPath))
                    File.WriteAllText(PrefsFile, "<unity_prefs version_major=\"1\" version_minor=\"1\">\n\t" + ModePref + (value ? 1 : 3) + "</pref>\n</unity_prefs>\n");
            }
        }

        const string ModePref = "<pref name=\"Screenmanager Fullscreen mode\" type=\"int\">";
        static string PrefsFile => Path.Combine(Application.persistentDataPath, "prefs");

        internal static void LoadMode() => _fullScreen = File.Exists(PrefsFile) && File.ReadAllText(PrefsFile).Contains(ModePref + "1<");
    }

    public static class ScreenCapture
    {
        // No renderer: the "screen" is black and opaque.
        public static Texture2D CaptureScreenshotAsTexture()
        {
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
            var px = new Color[Screen.width * Screen.height];
            Array.Fill(px, new Color(0f, 0f, 0f, 1f));
            tex.SetPixels(px, 0);
            return tex;
        }
    }

    public static class Application
    {
        public static string dataPath { get; internal set; } = Environment.CurrentDirectory.Replace('\\', '/');
        public static string persistentDataPath { get; internal set; } = Environment.CurrentDirectory.Replace('\\', '/');
        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentCulture.Name;
                if (n == "ko" || n.StartsWith("ko-")) return SystemLanguage.Korean;
                if (n == "zh") return SystemLanguage.Chinese;
                if (n.StartsWith("zh-"))
                {
                    if (n.Contains("Hant") || n.EndsWith("-TW") || n.EndsWith("-HK") || n.EndsWith("-MO")) return SystemLanguage.ChineseTraditional;
                    if (n.Contains("Hans") || n.EndsWith("-CN") || n.EndsWith("-SG")) return SystemLanguage.ChineseSimplified;
                    return SystemLanguage.Chinese;
                }
                return SystemLanguage.English;
            }
        }

        // Calls OnApplicationQuit on every live MonoBehaviour (once) and sets EngineHost.QuitRequested; returns normally.
        public static void Quit() => Engine.Quit();
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
