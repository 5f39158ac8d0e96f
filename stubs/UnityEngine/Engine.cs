// Stands in for Unity's player loop (the host drives it through Engine), Time, Input, KeyCode,
// SceneManager, Debug, Application, PlayerPrefs, Resources and TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool Quit;
        /// <summary>
        /// Every frame advances exactly 1/30 s of unscaled time, unlike Unity's measured frame
        /// time. So Run(1) takes 30 Steps: end is 1 − 1/3000, and the loop stops once the summed
        /// frame times reach it.
        /// </summary>
        const float FrameTime = 1f / 30;
        public static int Exceptions;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Rigidbody> bodies = new List<Rigidbody>();
        internal static List<Camera> cameras = new List<Camera>();
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int building;
        internal static bool inFixed;
        internal static string pendingScene;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Inv { public MonoBehaviour m; public string name; public float at, repeat; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void Run(float seconds)
        {
            double end = Time.ut + seconds - FrameTime * 0.01;
            while (Time.ut < end) Step();
        }

        public static void Step()
        {
            Input.NextFrame();
            Time.frameCount++;
            Time.ut += FrameTime;
            Time.dt = FrameTime * Time.timeScale;
            Time.t += Time.dt;
            Starts();
            inFixed = true;
            for (int n = 0; Time.ft + Time.fixedDeltaTime <= Time.t + 1e-7; n++)
            {
                if (n * Time.fixedDeltaTime > 0.34f) { Time.ft = Time.t; break; }
                Time.ft += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(true);
            }
            inFixed = false;
            Starts();
            Each("Update");
            Resume(false);
            Invokes();
            Each("LateUpdate");
            EndOfFrame();
        }

        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); cameras.Clear();
            destroys.Clear(); invokes.Clear(); coroutines.Clear();
            building = 0; inFixed = false; pendingScene = null; Quit = false; Exceptions = 0;
            Time.t = Time.ft = Time.ut = 0; Time.dt = 0; Time.frameCount = 0;
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Physics.Clear();
        }

        internal static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.kept) Kill(go);
            Clean();
            // Unlike Unity, which keeps the current scene when asked for a scene it cannot load,
            // this stub has already destroyed the unkept root objects by the time an unregistered
            // name is found.
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            building++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) Wake(go);
        }

        static void EndOfFrame()
        {
            for (int round = 0; round < 10; round++)
            {
                var due = destroys.FindAll(d => d.at <= Time.time);
                if (due.Count == 0) break;
                destroys.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) Kill(d.obj);
            }
            Clean();
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        static void Clean()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.m.destroyed);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            else if (c is Collider col) colliders.Add(col);
            else if (c is Rigidbody rb) bodies.Add(rb);
            else if (c is Camera cam) cameras.Add(cam);
        }

        // Awake and OnEnable for everything active under go (deferred while a scene is built).
        internal static void Wake(GameObject go)
        {
            if (building > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray()) WakeComp(c);
            foreach (var k in go.transform.kids.ToArray()) if (k.gameObject.active) Wake(k.gameObject);
        }

        internal static void WakeComp(Component c)
        {
            if (building > 0 || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.on && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.on = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c.on) { c.on = false; Send(c, "OnDisable"); }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (var k in go.transform.kids.ToArray()) Sleep(k.gameObject);
        }

        internal static void Kill(Object o)
        {
            if (Object.Dead(o)) return;
            if (o is GameObject go)
            {
                Sleep(go);
                Bury(go);
                go.transform.parent?.kids.Remove(go.transform);
                go.transform.parentT = null;
            }
            else
            {
                var c = (Component)o;
                if (c.on) { c.on = false; Send(c, "OnDisable"); }
                if (c is MonoBehaviour m) m.StopAllCoroutines();
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
        }

        static void Bury(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            foreach (var k in go.transform.kids.ToArray()) Bury(k.gameObject);
            go.destroyed = true;
            foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
        }

        // The message method by name, private ones and base classes' too; with an argument a
        // one-parameter overload is preferred, else a parameterless one.
        internal static MethodInfo Method(Type type, string name, bool arg = false)
        {
            if (methods.TryGetValue((type, name + arg), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = mi.GetParameters().Length;
                    if (mi.Name != name || n > 1) continue;
                    if (m == null || n == (arg ? 1 : 0)) m = mi;
                }
            return methods[(type, name + arg)] = m;
        }

        internal static void Send(Component c, string msg, object arg = null)
        {
            if (!(c is MonoBehaviour)) return;
            var m = Method(c.GetType(), msg, arg != null);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Each(string msg)
        {
            foreach (var b in behaviours.ToArray())
                if (b.on && b.started && !b.destroyed) Send(b, msg);
        }

        static void Starts()
        {
            foreach (var b in behaviours.ToArray())
                if (b.on && !b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
        }

        static void Invokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.at > Time.time) continue;
                if (i.m.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                var m = Method(i.m.GetType(), i.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.m.GetType().Name + "." + i.name + " couldn't be called.");
                else Send(i.m, i.name);
            }
        }

        internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator r, string name)
        {
            if (r == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, name = name, routine = r };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            var y = co.routine.Current;
            co.frame = Time.frameCount;
            // Only WaitForSeconds, WaitForSecondsRealtime and WaitForFixedUpdate are recognised.
            // Any other yielded value, including a Coroutine or a nested IEnumerator, resumes on
            // the next frame, whereas Unity waits for a yielded Coroutine or IEnumerator to
            // finish.
            if (y is WaitForSeconds w) { co.kind = 1; co.until = Time.time + w.seconds; }
            else if (y is WaitForSecondsRealtime wr) { co.kind = 2; co.until = (float)Time.ut + wr.seconds; }
            else co.kind = y is WaitForFixedUpdate ? 3 : 0;
        }

        static void Resume(bool fixedStep)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                bool due = fixedStep ? co.kind == 3 : co.frame < Time.frameCount && (co.kind == 0
                    || co.kind == 1 && Time.time >= co.until
                    || co.kind == 2 && Time.ut >= co.until);
                if (due) Advance(co);
            }
        }
    }

    public static class Time
    {
        internal static double t, ft, ut;
        internal static float dt;
        static float fdt = 0.02f, scale = 1;
        public static float time => (float)(Engine.inFixed ? ft : t);
        public static float deltaTime => Engine.inFixed ? fdt : dt;
        public static float fixedDeltaTime { get { return fdt; } set { fdt = Math.Max(value, 0.0001f); } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(value, 0); } }
        /// <summary>
        /// This is internal here, so game code cannot read it as it can Unity's public
        /// Time.frameCount.
        /// </summary>
        internal static int frameCount;
    }

    public static class Input
    {
        static HashSet<KeyCode> state = new HashSet<KeyCode>(), downs = new HashSet<KeyCode>(), ups = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        // Host side: the key's state from the next frame on; presses and releases show as edges there.
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && state.Add(key)) downs.Add(key);
            if (!isHeld && state.Remove(key)) ups.Add(key);
        }
        internal static void NextFrame()
        {
            held = new HashSet<KeyCode>(state);
            down = downs; up = ups;
            downs = new HashSet<KeyCode>(); ups = new HashSet<KeyCode>();
        }
        internal static void Clear()
        {
            state.Clear(); downs.Clear(); ups.Clear(); held.Clear(); down.Clear(); up.Clear();
        }
        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist here, with the same numbers as in Unity's much larger KeyCode.
        /// </summary>
        Escape = 27, Space = 32, A = 97, B, C, D, K = 107, N = 110, S = 115, V = 118
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Unlike Unity's, this also counts into Engine.Exceptions, which Send, coroutines and
        /// scene building feed.
        /// </summary>
        public static void LogException(Exception e) { Engine.Exceptions++; Console.WriteLine("Exception: " + e); }
    }

    public static class Application
    {
        /// <summary>
        /// Unlike Unity's, this only prints and raises Engine.Quit; Run keeps stepping regardless,
        /// so the host has to check the flag itself.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.Quit = true; }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only, with no Save and nothing written to disk as Unity does,
        /// and Engine.Reset wipes them.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue) => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // Reads Resources/<path>.json next to the program as a TextAsset.
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only a .json file is looked for, and it always becomes a TextAsset, so any other T
            // gives null, whereas Unity loads assets of any type.
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame: everything not kept is destroyed, then the host builds it.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
