// Stand-in for the Unity player loop (UnityEngine): frames, time, scenes, input, prefs, resources
// and the application. The class Host is this stand-in's own API, not Unity's: the host program
// (example/, tests/) adds scenes with their builders, runs frames, sets the pointer and keys,
// points PlayerPrefs at a file and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FrameTime = 1 / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool building;
        static string sceneToLoad;
        static int frames, fixedSteps;
        static bool awakening;

        /// <summary>True once the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Adds a scene: its builder creates the scene's objects, as a scene file would.</summary>
        public static void AddScene(string name, Action builder) => scenes[name] = builder;

        /// <summary>Loads a scene at once: the first scene of the game.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
                DestroyNow(root);
            SceneManagement.SceneManager.active = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            AwakePending();
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            frames++;
            Time.time = frames / 60f;
            StartPending();
            // Five fixed steps of 0.02 s for every six frames of 1/60 s.
            while (fixedSteps < frames * 5 / 6)
            {
                fixedSteps++;
                Time.deltaTime = 0.02f;
                Send("FixedUpdate");
            }
            Time.deltaTime = FrameTime;
            StartPending();
            Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && Time.time + 1e-5f >= c.resumeAt && !Advance(c)) coroutines.Remove(c);
            DG.Tweening.DOTween.Step(FrameTime);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        /// <summary>Sets the pointer for the next frames: screen pixels, button 0 pressed or not.</summary>
        public static void SetPointer(Vector2 screen, bool pressed)
        {
            Input.mousePosition = screen;
            Input.pressed = pressed;
        }

        /// <summary>Presses a key during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>Points PlayerPrefs at a key=value file and reads it.</summary>
        public static void SetPrefsFile(string path) => PlayerPrefs.Open(path);

        /// <summary>Destroys every object and forgets scenes, time, input, tweens, sound and prefs.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            sceneToLoad = null;
            QuitRequested = false;
            Time.time = frames = fixedSteps = 0;
            SceneManagement.SceneManager.active = null;
            Java.com.brirevio.sdk.BrirevioSDK.Paid = false;
            Input.Clear();
            PlayerPrefs.Open(null);
            DG.Tweening.DOTween.Clear();
            Resources.Clear();
            DarkTonic.MasterAudio.MasterAudio.Reset();
        }

        internal static void RequestLoad(string name) => sceneToLoad = name;

        static IEnumerable<MonoBehaviour> Running() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken).ToList();

        /// <summary>Sends a message to each running behaviour that has started, checked at its turn.</summary>
        static void Send(string message)
        {
            foreach (MonoBehaviour b in Running())
                if (b.started && !b.destroyed && b.gameObject.activeInHierarchy) b.Send(message);
        }

        static void StartPending()
        {
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                if (b.destroyed || b.started || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                b.Send("Start");
            }
        }

        /// <summary>Runs the Awake that is due: components on objects active in the hierarchy.</summary>
        internal static void AwakePending()
        {
            if (building || awakening) return;
            awakening = true;
            foreach (MonoBehaviour b in pendingAwake.ToList())
                if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) Awake(b);
            awakening = false;
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            pendingAwake.Remove(b);
            b.Send("Awake");
        }

        /// <summary>Steps a coroutine to its next yield; false once it ended.</summary>
        internal static bool Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                // As in Unity, the exception is logged and the coroutine ends.
                Debug.LogError(e);
                return false;
            }
            c.resumeAt = Time.time + ((WaitForSeconds)c.routine.Current).seconds;
            return true;
        }

        static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
            g.transform.parent?.children.Remove(g.transform);
            g.destroyed = true;
            foreach (Component comp in g.components) comp.destroyed = true;
            objects.Remove(g);
            coroutines.RemoveAll(co => co.owner.gameObject == g);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Host.FrameTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool pressed, wasPressed;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { set { } }

        public static bool GetMouseButtonDown(int button) => button == 0 && pressed && !wasPressed;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && !pressed && wasPressed;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame()
        {
            wasPressed = pressed;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            pressed = wasPressed = false;
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { set { } }
        public static void Quit() => Host.QuitRequested = true;

        // There is no browser here: the URL is printed.
        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);

        public static bool CanStreamedLevelBeLoaded(string name) => Host.scenes.ContainsKey(name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>The maximum is left out, as Unity's int overload does.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Screen
    {
        public const int width = 1080, height = 1920;
    }

    /// <summary>Kept in a plain key=value file, written at each change so that a restart resumes.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string path;

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] kv = line.Split('=', 2);
                if (kv.Length == 2 && int.TryParse(kv[1], out int v)) values[kv[0]] = v;
            }
        }

        static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Material> loaded = new Dictionary<string, Material>();
        internal static void Clear() => loaded.Clear();

        /// <summary>One shared Material per path, from the placeholder file Resources/&lt;path&gt;.mat; null when absent.</summary>
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out Material m)) return m;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat");
            if (!File.Exists(file)) return null;
            return loaded[path] = new Material { name = Path.GetFileName(path) };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active;
        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            if (Host.scenes.ContainsKey(name)) Host.RequestLoad(name);
            else Debug.LogError("Scene '" + name + "' is not in the build");
        }
    }
}
