// Stand-in for the Unity engine's runtime services: Time, PlayerPrefs (a file in the data
// folder), Application, Screen, Handheld, Debug, Input, ScreenCapture, WWW (loopback HTTP only),
// yield instructions, SceneManager, GUILayout and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Int and string preferences kept in a JSON file under Application.persistentDataPath, so a
    /// restart keeps them. Safe to call from any thread.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Values()
        {
            if (values != null && loadedFrom == FilePath) return values;
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (File.Exists(FilePath))
            {
                foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                {
                    values[entry.Key] = entry.Value.ValueKind == JsonValueKind.Number ? (object)entry.Value.GetInt32() : entry.Value.GetString();
                }
            }
            return values;
        }

        static void Set(string key, object value)
        {
            lock (gate)
            {
                Values()[key] = value;
                Directory.CreateDirectory(Application.persistentDataPath);
                // Each set writes the whole file at once. Unity keeps changes in memory until
                // PlayerPrefs.Save or quit.
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate) return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (gate) return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (gate) return Values().ContainsKey(key);
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            // The URL is only recorded and logged, whereas Unity opens it in the device's browser
            // or handling app.
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            // Only a flag is set and a line logged, whereas Unity closes the player.
            quitRequested = true;
            Debug.Log("[Application] Quit");
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // A line is logged instead of the device vibrating.
            Debug.Log("[Handheld] Vibrate");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            if (!Engine.quiet) Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            if (!Engine.quiet) Console.WriteLine("Warning: " + message);
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        R = 114
    }

    /// <summary>Keys and the mouse button are down for the one frame the host pressed them in.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeyDown(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can report a press here. Unity also reports buttons 1 and 2.
            return button == 0 && Engine.mouseDown;
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 white PNG: there is no renderer, so the screenshot is a blank placeholder.
        static readonly byte[] blankPng = System.Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file is written before the call returns, whereas Unity captures at the end of
            // the frame.
            File.WriteAllBytes(path, blankPng);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool endOfFrame;

        internal bool Ready()
        {
            switch (wait)
            {
                case Coroutine other: return other.done;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WWW www: return www.isDone;
                case AsyncOperation operation: return operation.isDone;
                default: return Engine.frameCount > yieldFrame;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// A GET through HttpClient. This machine reaches no outside host, so only loopback hosts are
    /// asked; any other fails at once with an error.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        byte[] data;

        public string error { get; private set; }
        public bool isDone { get { return done; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(1, 1);
                t.LoadImage(data ?? new byte[0]);
                return t;
            }
        }

        public WWW(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
            {
                error = "Cannot resolve destination host";
                done = true;
                return;
            }
            client.GetByteArrayAsync(uri).ContinueWith(task =>
            {
                if (task.IsFaulted) error = task.Exception.GetBaseException().Message;
                else data = task.Result;
                done = true;
            });
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public enum TextAnchor
    {
        MiddleRight
    }

    /// <summary>Immediate-mode buttons: true in the frame the host clicked that label.</summary>
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return Engine.GuiClicked(text);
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
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        /// <summary>The scene is built at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        /// <summary>Progress rises a step a frame up to 0.9, then the scene loads.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            GameObject loader = new GameObject("SceneLoader");
            Object.DontDestroyOnLoad(loader);
            loader.AddComponent<SceneLoader>().Begin(operation, sceneName);
            return operation;
        }
    }

    class SceneLoader : MonoBehaviour
    {
        public void Begin(AsyncOperation operation, string sceneName)
        {
            StartCoroutine(Load(operation, sceneName));
        }

        IEnumerator Load(AsyncOperation operation, string sceneName)
        {
            while (operation.progress < 0.9f)
            {
                yield return null;
                operation.progress = Mathf.Clamp01(operation.progress + 0.15f) >= 0.9f ? 0.9f : operation.progress + 0.15f;
            }
            yield return null;
            SceneManager.LoadScene(sceneName);
            yield return new WaitForEndOfFrame();
            operation.progress = 1f;
            operation.isDone = true;
            Destroy(gameObject);
        }
    }
}
