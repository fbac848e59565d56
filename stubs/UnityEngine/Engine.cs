/*
 * Plain stand-in of the Unity engine (Unity cannot run here): the player loop, coroutines, time,
 * input, scenes and the small static services. Engine, and the setters marked "host's", are the
 * levers that Unity gives only through its editor and devices; the example and the tests pull them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float time; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Object> pendingDestroys = new List<Object>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static GameObject mouseOver;

        // Host's: runs frames of the player loop.
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // Host's: destroys every object, kept ones too, and resets time, input and physics.
        public static void Clear()
        {
            foreach (var go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            mouseOver = null;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            SceneManager.pending = null;
            Application.isWebPlayer = Application.isMobilePlatform = false;
        }

        static void Frame()
        {
            Time.frameCount++;
            // Each frame here lasts exactly fixedDeltaTime scaled by timeScale (0.02 s by default)
            // and calls FixedUpdate once; in Unity deltaTime is the measured frame time and
            // FixedUpdate may run zero or several times a frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NewFrame();
            foreach (var b in Behaviours())
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                var routine = Call(b, "Start") as IEnumerator;
                if (routine != null) b.StartCoroutine(routine);
            }
            CallAll("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            Resume(c => c.wait is WaitForFixedUpdate);
            MouseMessages();
            CallAll("Update");
            Resume(c => !(c.wait is WaitForFixedUpdate));
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner != null && inv.owner.gameObject.activeInHierarchy) Call(inv.owner, inv.method);
            }
            CallAll("LateUpdate");
            while (pendingDestroys.Count > 0)
            {
                var obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
            if (SceneManager.pending != null) SceneManager.Load();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void CallAll(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.isActiveAndEnabled) Call(b, message);
        }

        static void MouseMessages()
        {
            var cam = Camera.main;
            GameObject hit = null;
            if (cam != null)
            {
                var point = cam.ScreenToWorldPoint(Input.mousePosition);
                var collider = Physics2D.Colliders().FirstOrDefault(c => c.bounds.Contains(new Vector3(point.x, point.y, c.bounds.center.z)));
                if (collider != null) hit = collider.gameObject;
            }
            if (mouseOver != hit)
            {
                if (mouseOver != null) Send(mouseOver, "OnMouseExit", null);
                mouseOver = hit;
                if (hit != null) Send(hit, "OnMouseEnter", null);
            }
            if (hit != null) Send(hit, "OnMouseOver", null);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + ":" + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            return method;
        }

        internal static object Call(Component c, string name, object arg = null)
        {
            var method = FindMethod(c.GetType(), name);
            if (method == null || c.destroyed) return null;
            try
            {
                return method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (FindMethod(c.GetType(), name) == null) continue;
                received = true;
                Call(c, name, arg);
            }
            return received;
        }

        internal static void Awaken(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
            var b = c as Behaviour;
            if (b != null && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
            {
                if (!c.awoken) Awaken(c);
                else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void SetEnabledMessages(GameObject go, bool enable)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.OfType<Behaviour>().ToList())
                if (c.awoken && c.enabled) Call(c, enable ? "OnEnable" : "OnDisable");
            foreach (var child in go.transform.children.ToList()) SetEnabledMessages(child.gameObject, enable);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is Behaviour && c.awoken && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            SetEnabledMessages(go, false);
            Remove(go);
            if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
        }

        static void Remove(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) Remove(child.gameObject);
            foreach (var c in go.components.ToList())
                if (c.awoken) Call(c, "OnDestroy");
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
                co.done = true;
                foreach (var waiting in coroutines.Where(c => c.wait == co).ToList()) Advance(waiting);
                return;
            }
            co.wait = co.routine.Current;
            if (co.wait is IEnumerator) co.wait = co.owner.StartCoroutine((IEnumerator)co.wait);
            var seconds = co.wait as WaitForSeconds;
            if (seconds != null) co.until = Time.time + seconds.seconds;
        }

        static void Resume(Func<Coroutine, bool> kind)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    co.done = true;
                    continue;
                }
                if (!kind(co) || co.frame >= Time.frameCount) continue;
                var waited = co.wait as Coroutine;
                if (waited != null && !waited.done) continue;
                if (co.wait is WaitForSeconds && Time.time < co.until) continue;
                Advance(co);
            }
        }

        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CloneTree(source, map, null);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            }
            if (source.activeSelf || source.transform.parent == null) { copy.active = false; copy.SetActive(true); }
            return original is GameObject ? (Object)copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = false };
            map[source] = copy;
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            var t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source.transform] = t;
            if (parent != null) { t._parent = parent; parent.children.Add(t); }
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map, t).active = child.gameObject.active;
            copy.active = parent != null && source.active;
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null) return null;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Material) return new Material((Material)value);
            if (value is Events.UnityEvent) return ((Events.UnityEvent)value).Copy(v => Remap(v, map));
            // Each copy holds its own arrays and collections, with references into the copy.
            var array = value as Array;
            if (array == null && !(value is ICollection && value.GetType().IsGenericType)) return value;
            var copy = array != null ? array.Clone() : Activator.CreateInstance(value.GetType(), value);
            var list = copy as IList;
            if (list != null) for (int i = 0; i < list.Count; i++) list[i] = Remap(list[i], map);
            return copy;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
        internal static void Reset() { time = deltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Input
    {
        static Dictionary<string, float> now = new Dictionary<string, float>(), frame = new Dictionary<string, float>(), previous = new Dictionary<string, float>();

        // Host's: the mouse's screen point.
        public static Vector3 mousePosition { get; set; }

        // Host's: the state of a button, an axis, a key or a mouse button.
        public static void SetButton(string name, bool down) { now[name] = down ? 1 : 0; }
        public static void SetAxis(string name, float value) { now[name] = value; }
        public static void SetKey(string name, bool down) { now["key:" + name] = down ? 1 : 0; }
        public static void SetMouseButton(int button, bool down) { now["mouse:" + button] = down ? 1 : 0; }

        internal static void Reset() { now.Clear(); frame.Clear(); previous.Clear(); mousePosition = Vector3.zero; }
        internal static void NewFrame()
        {
            previous = frame;
            frame = new Dictionary<string, float>(now);
        }

        static float Value(Dictionary<string, float> values, string name)
        {
            float v;
            return values.TryGetValue(name, out v) ? v : 0;
        }
        static bool Down(string name) { return Value(frame, name) != 0 && Value(previous, name) == 0; }
        static bool Up(string name) { return Value(frame, name) == 0 && Value(previous, name) != 0; }

        /// <summary>
        /// GetAxis gives the set value at once, with none of the smoothing Unity's Input Manager
        /// can apply; a name never set gives 0, where Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return Value(frame, axisName); }
        public static float GetAxisRaw(string axisName) { return Value(frame, axisName); }
        /// <summary>
        /// A button name never set reads as not pressed, where Unity throws for a button missing
        /// from the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return Value(frame, buttonName) != 0; }
        public static bool GetButtonDown(string buttonName) { return Down(buttonName); }
        public static bool GetButtonUp(string buttonName) { return Up(buttonName); }
        public static bool GetKey(string name) { return Value(frame, "key:" + name) != 0; }
        public static bool GetMouseButton(int button) { return Value(frame, "mouse:" + button) != 0; }
        public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse:" + button); }
    }

    public static class Application
    {
        // Host's: the platform the game believes it runs on.
        public static bool isWebPlayer, isMobilePlatform;
        /// <summary>
        /// Always true here; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and the program carries on; a Unity player raises it and then
        /// exits, and the editor ignores Quit.
        /// </summary>
        public static void Quit() { if (quitting != null) quitting(); }
    }

    /// <summary>
    /// Width and height are plain fields at 1920 by 1080 until the host changes them; Unity's are
    /// read-only and give the real screen size.
    /// </summary>
    public static class Screen
    {
        // Host's: settable.
        public static int width = 1920, height = 1080;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Resources
    {
        /// <summary>
        /// Always null whatever the path; Unity returns the asset at that path under a Resources
        /// folder.
        /// </summary>
        public static Object Load(string path) { return null; }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();
        static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
    }

    public static class PlayerPrefs
    {
        // Kept in a file in the working folder, so that the values outlive the program.
        const string FileName = "PlayerPrefs.prefs";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FileName))
                        foreach (var line in File.ReadAllLines(FileName))
                        {
                            var parts = line.Split('\t');
                            values[Unescape(parts[0])] = Unescape(parts[1]);
                        }
                }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { result.Append(s[i]); continue; }
                char c = s[++i];
                result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return result.ToString();
        }

        /// <summary>
        /// Each change rewrites the file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }

        // As Unity's persistent listeners: a copied event calls the copies of its targets.
        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in listeners)
                copy.listeners.Add(call.Target == null ? call : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(call.Target), call.Method));
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// buildIndex here is the scene's place in the order of first loads over the whole run (the
        /// first scene loaded is 0), not its place in Unity's build settings.
        /// </summary>
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string pending;
        static Scene active;
        static List<string> order = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void Load()
        {
            var name = pending;
            pending = null;
            foreach (var go in Engine.objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                Engine.DestroyNow(go);
            if (!order.Contains(name)) order.Add(name);
            active = new Scene { name = name, buildIndex = order.IndexOf(name) };
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }
    }
}
