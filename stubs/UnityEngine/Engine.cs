// Stand-in for the Unity engine (UnityEngine), written for this game: the frame loop, coroutines,
// time, input, screen, application and log. EngineHost is the host-facing side: it resets the
// scene, runs a frame of a given length, sets the input and registers prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Destroys the scene and starts over with the saved data under dataPath.</summary>
        public static void Reset(string dataPath)
        {
            Quit();
            objects.Clear(); behaviours.Clear(); bodies.Clear(); cameras.Clear(); coroutines.Clear();
            Resources.Clear();
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(960, 640, true);
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Load();
        }

        /// <summary>OnApplicationQuit for every behaviour, then every object is destroyed.</summary>
        public static void Quit()
        {
            foreach (var b in behaviours.OfType<MonoBehaviour>().ToArray()) Invoke(b, "OnApplicationQuit");
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) Object.Destroy(go);
        }

        /// <summary>Every live game object, in creation order.</summary>
        public static GameObject[] Objects => objects.ToArray();

        public static void RegisterPrefab(string path, GameObject prefab) => Resources.prefabs[path] = prefab;

        public static void SetMouse(Vector2 screenPos, bool down)
        {
            Input.mousePosition = screenPos;
            if (down && !Input.held) Input.down = true;
            if (!down && Input.held) Input.up = true;
            Input.held = down;
        }

        public static void PressKey(KeyCode key) => Input.keys.Add(key);

        /// <summary>One frame: physics, Start, Update, coroutines, then the end-of-frame waits.</summary>
        public static void Frame(float seconds)
        {
            // Physics advances once per frame with the host-given length, and FixedUpdate and
            // LateUpdate are never called, unlike Unity, which runs fixed physics steps and a late
            // update pass.
            Time.Advance(seconds);
            foreach (var body in bodies.ToArray()) body.Step(Time.deltaTime);
            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour m && !m.started && m.isActiveAndEnabled && !m.destroyed)
                {
                    m.started = true;
                    if (Invoke(m, "Start") is IEnumerator e) StartCoroutine(m, e);
                }
            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour m && m.started && m.isActiveAndEnabled && !m.destroyed) Invoke(m, "Update");
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && !(c.wait is WaitForEndOfFrame) && c.Ready()) c.Step();
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && c.wait is WaitForEndOfFrame) c.Step();
            Input.EndFrame();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static object Invoke(MonoBehaviour target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { args.FirstOrDefault() });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
            if (c is Rigidbody2D r) bodies.Add(r);
            if (c is Camera cam) cameras.Add(cam);
        }

        internal static void Unregister(Component c)
        {
            if (c is Behaviour b) behaviours.Remove(b);
            if (c is Rigidbody2D r) bodies.Remove(r);
            if (c is Camera cam) cameras.Remove(cam);
            coroutines.RemoveAll(x => x.owner == c);
        }

        /// <summary>Awake on first activation, then OnEnable.</summary>
        internal static void Activate(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour m) Invoke(m, "Awake");
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enabledCalled = true;
                if (b is MonoBehaviour m) Invoke(m, "OnEnable");
            }
        }

        /// <summary>OnDisable; the object's coroutines end when it is deactivated or destroyed.</summary>
        internal static void Deactivate(Component c, bool objectOff)
        {
            if (c is Behaviour b && b.enabledCalled)
            {
                b.enabledCalled = false;
                if (b is MonoBehaviour m) Invoke(m, "OnDisable");
            }
            if (objectOff) coroutines.RemoveAll(x => x.owner == c);
        }

        /// <summary>Runs the lifecycle calls for every object below go whose activeInHierarchy changed.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy != wasActive) Propagate(go.transform, !wasActive, true);
        }

        static void Propagate(Transform t, bool activating, bool isRoot)
        {
            if (!isRoot && !t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components.ToArray())
            {
                if (!activating) Deactivate(c, true);
                else if (c is Behaviour b) Activate(b);
            }
            foreach (var child in t.children.ToArray()) Propagate(child, activating, false);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        double resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (steppedFrame == Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.timeAsDouble >= resumeAt;
            if (wait is Coroutine other) return other.done || !EngineHost.coroutines.Contains(other);
            return true;
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (true)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; stack.Clear(); }
                if (!more)
                {
                    if (stack.Count > 0) stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        EngineHost.coroutines.Remove(this);
                        return;
                    }
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                if (wait is WaitForSeconds w) resumeAt = Time.timeAsDouble + w.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        static double now, sinceLoad;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time => (float)now;
        public static double timeAsDouble => now;
        public static float timeSinceLevelLoad => (float)sinceLoad;
        public static int frameCount { get; private set; }

        internal static void Reset() { now = sinceLoad = 0; timeScale = 1; deltaTime = 0; frameCount = 0; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            // Unity caps the frame delta at Time.maximumDeltaTime, but here the host's length is
            // used as given, multiplied by timeScale.
            deltaTime = seconds * timeScale;
            now += deltaTime;
            sinceLoad += deltaTime;
        }
    }

    public enum KeyCode
    {
        Space = 32, E = 101, I = 105, K = 107, O = 111, R = 114, T = 116
    }

    public static class Input
    {
        internal static bool held, down, up;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only the left button (0) is reported, while Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void EndFrame() { down = up = false; keys.Clear(); }
        internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        /// <summary>
        /// The fullscreen flag is ignored; Unity switches the window mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Unity opens the link in the system browser, but this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        /// <summary>
        /// The stack trace handed to listeners is always empty, unlike Unity, which passes one
        /// along.
        /// </summary>
        internal static void Report(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }

    /// <summary>Prints one line a message, rich-text tags removed.</summary>
    public static class Debug
    {
        static readonly Regex tags = new Regex("</?(color|size|b|i)(=[^>]*)?>");

        static void Write(object message, LogType type, string prefix)
        {
            // Rich-text tags are stripped from the text given to logMessageReceived as well,
            // whereas Unity passes the message on unchanged.
            string text = tags.Replace(message?.ToString() ?? "Null", "");
            Console.WriteLine(prefix + text);
            Application.Report(text, type);
        }

        public static void Log(object message) => Write(message, LogType.Log, "");
        public static void LogError(object message) => Write(message, LogType.Error, "Error: ");
        /// <summary>The exception and the place it was thrown.</summary>
        public static void LogException(Exception e) =>
            Write(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim(), LogType.Exception, "Exception: ");
    }
}
