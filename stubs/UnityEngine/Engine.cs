// Stand-in for the Unity player loop: live objects, Awake/OnEnable/Start/Update/OnDestroy, coroutines, Invoke,
// destruction at the end of the frame, scene changes, and the printed screen. Driven by stubs/UnityPlayer and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace UnityStandIn
{
    /// <summary>What the player sees: one line a change.</summary>
    public static class Output
    {
        public static TextWriter Writer = Console.Out;

        public static void Line(string line)
        {
            Writer.WriteLine(line);
            Writer.Flush();
        }
    }

    public static class Engine
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<AsyncOperation> sceneOperations = new List<AsyncOperation>();
        static string pendingScene;

        public static bool Running;
        public static bool HasQuit;
        internal static string ActiveScene = "";

        /// <summary>Sets the paths, the seed and the remote settings file, then builds scene 0 (the first line of
        /// Scenes/BuildSettings.txt).</summary>
        public static void Boot(string dataPath, string persistentDataPath, int seed, string remoteSettings = null)
        {
            if (dataPath != null) Application.dataPath = Path.GetFullPath(dataPath);
            if (persistentDataPath != null) Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            if (remoteSettings != null) RemoteSettings.file = Path.GetFullPath(remoteSettings);
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            Random.Seed(seed);
            Assembly.Load(new AssemblyName("Assembly-CSharp"));
            Running = true;
            Application.isPlaying = true;
            string first = File.ReadAllLines(Path.Combine(Application.dataPath, "Scenes", "BuildSettings.txt"))[0].Trim();
            LoadScene(first, false);
        }

        internal static List<GameObject> Live()
        {
            live.RemoveAll(g => g.destroyed);
            return live;
        }

        internal static void MakeLive(GameObject go)
        {
            go.live = true;
            go.sceneName = ActiveScene;
            live.Add(go);
        }

        // ---- frames ----

        public static void Frame()
        {
            Time.Advance();
            foreach (AsyncOperation op in operations.ToArray()) op.Tick();
            operations.RemoveAll(o => o.isDone);
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.Running)
                {
                    b.started = true;
                    object r = Call(b, "Start");
                    if (r is IEnumerator e) b.StartCoroutine(e);
                }
            }
            // Only Start, Update, invoked methods and coroutines run each frame; Unity would also
            // call FixedUpdate and LateUpdate, which this stub never sends.
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.Running) Call(b, "Update");
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.destroyed) continue;
                foreach (Invocation i in b.invocations.ToArray())
                {
                    if (i.time > Time.time + 1e-4f || !b.invocations.Contains(i)) continue;
                    if (i.repeat < 0f) b.invocations.Remove(i); else i.time += Math.Max(i.repeat, Time.deltaTime);
                    if (!b.go.activeInHierarchy) continue;
                    Call(b, i.method);
                }
            }
            ResumeRoutines(false);
            ResumeRoutines(true);
            AtEndOfFrame = false;
            EndFrame();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !HasQuit; i++) Frame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Live().ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        internal static bool AtEndOfFrame;

        static void ResumeRoutines(bool endOfFrame)
        {
            AtEndOfFrame = endOfFrame;
            foreach (MonoBehaviour b in Behaviours())
            {
                foreach (Routine r in b.routines.ToArray())
                    if (r.Ready(endOfFrame)) r.Step();
                b.routines.RemoveAll(r => r.handle.done);
            }
        }

        static void EndFrame()
        {
            float now = Time.time;
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
            {
                if (d.Value > now + 1e-4f) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
            foreach (AsyncOperation op in sceneOperations.ToArray())
            {
                if (!op.allowSceneActivation || op.progress < 0.9f) continue;
                sceneOperations.Remove(op);
                LoadScene(op.sceneName, op.additive);
                op.Finish();
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name, false);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        internal static AsyncOperation RequestSceneAsync(string name, bool additive)
        {
            AsyncOperation op = new AsyncOperation(0.3f, 0.9f) { sceneName = name, additive = additive };
            sceneOperations.Add(op);
            operations.Add(op);
            return op;
        }

        internal static void Track(AsyncOperation op)
        {
            operations.Add(op);
        }

        internal static void LoadScene(string name, bool additive)
        {
            if (!SceneList.Exists(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
                foreach (GameObject go in Live().ToArray())
                    if (go.transform.parent == null && !go.keep) DestroyNow(go);
            string previous = ActiveScene;
            ActiveScene = name;
            Output.Line("scene " + name);
            SceneList.BuildScene(name);
            if (additive) ActiveScene = previous;
            else loaded.Clear();
            loaded.Add(name);
        }

        internal static readonly List<string> loaded = new List<string>();

        internal static void SetActiveScene(string name)
        {
            ActiveScene = name;
        }

        internal static void UnloadScene(string name)
        {
            loaded.Remove(name);
            foreach (GameObject go in Live().ToArray())
                if (go.sceneName == name && go.transform.parent == null) DestroyNow(go);
        }

        // ---- life cycle ----

        internal static Component NewComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            return c;
        }

        /// <summary>Makes a built tree live (in the active scene) and wakes what is active in it.</summary>
        internal static void Enter(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all) MakeLive(go);
            Activate(root);
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.children) Collect(c.gameObject, into);
        }

        internal static void Activate(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                if (!go.activeInHierarchy || go.destroyed) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.awoken) Wake(c);
                    else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (!(c is Behaviour)) return;
            Call(c, "Awake");
            if (!c.destroyed && ((Behaviour)c).enabled && c.go.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.awoken) continue;
                    if (c is Behaviour b && b.enabled) Call(c, "OnDisable");
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
                }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray()) Kill(c);
                foreach (GameObject g in all) g.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                live.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                // A Transform takes its whole GameObject with it here; Unity refuses to destroy a
                // Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Kill(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            bool wasAwake = c.awoken && c.go.live;
            if (wasAwake && c is Behaviour b && b.enabled && c.go.activeInHierarchy) Call(c, "OnDisable");
            if (wasAwake && c is Behaviour) Call(c, "OnDestroy");
            if (c is MonoBehaviour m) { m.StopAllCoroutines(); m.invocations.Clear(); }
            c.destroyed = true;
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationPause", true);
            foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit");
            HasQuit = true;
        }

        // ---- calls by name ----

        internal static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method if the component has it; an exception is printed and the frame goes on.</summary>
        internal static object Call(Component c, string method, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), method, args.Length);
            if (m == null) return null;
            return Invoke(c, m, args);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            string where = e.StackTrace == null ? "" : " " + e.StackTrace.Split('\n')[0].Trim();
            Output.Line("exception " + e.GetType().Name + ": " + e.Message + where);
            Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Find(c.GetType(), method, 1);
                object[] args;
                // A string argument is parsed into the parameter's type here; Unity passes the
                // value unconverted.
                if (m != null) args = new[] { Convert(value, m.GetParameters()[0].ParameterType) };
                else
                {
                    m = Find(c.GetType(), method, 0);
                    args = new object[0];
                }
                if (m == null) continue;
                received = true;
                Invoke(c, m, args);
            }
            if (!received) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        static object Convert(object value, Type type)
        {
            if (value is string s && type != typeof(string) && type != typeof(object)) return Serialization.Parse(s, type);
            return value;
        }

        // ---- the host's input ----

        /// <summary>`send`: GameObject.Find(name).SendMessage(method, arg), then one frame.</summary>
        public static void Send(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) Output.Line("error no active object " + objectName);
            else go.SendMessage(method, arg);
            Frame();
        }

        /// <summary>`tap`: a press and release at the object's position on screen.</summary>
        public static void Tap(string objectName)
        {
            GameObject go = GameObject.Find(objectName);
            Camera cam = Camera.main;
            if (go == null || cam == null)
            {
                Output.Line("error cannot tap " + objectName);
                return;
            }
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            Click(p.x, p.y);
        }

        /// <summary>`click`: a press in one frame and the release in the next, at a screen point.</summary>
        public static void Click(float x, float y)
        {
            Input.Press(new Vector3(x, y, 0f));
            Frame();
            Input.Release();
            Frame();
            Input.Clear();
        }

        /// <summary>`key`: the key goes down for one frame.</summary>
        public static void Key(string keyCode)
        {
            Input.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), keyCode));
            Frame();
            Input.Clear();
        }
    }

    internal class Invocation
    {
        public readonly string method;
        public float time;
        public readonly float repeat;

        public Invocation(string method, float time, float repeat)
        {
            this.method = method;
            this.time = time;
            this.repeat = repeat;
        }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    internal class Routine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        public readonly Coroutine handle = new Coroutine();
        object waitFor;
        float resumeAt;
        int yieldFrame;
        bool yieldedAtEnd;

        public Routine(MonoBehaviour owner, IEnumerator e)
        {
            this.owner = owner;
            stack.Push(e);
        }

        public void Stop()
        {
            stack.Clear();
            handle.done = true;
        }

        public bool Ready(bool endOfFrame)
        {
            if (handle.done) return false;
            if (waitFor is WaitForEndOfFrame) return endOfFrame && (yieldFrame < Time.frameCount || !yieldedAtEnd);
            if (endOfFrame || yieldFrame >= Time.frameCount) return false;
            if (waitFor is WaitForSeconds) return Time.time + 1e-4f >= resumeAt;
            if (waitFor is AsyncOperation op) return op.isDone;
            if (waitFor is Coroutine c) return c.done;
            return true;
        }

        public void Step()
        {
            yieldedAtEnd = Engine.AtEndOfFrame;
            yieldFrame = Time.frameCount;
            while (stack.Count > 0 && !handle.done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            handle.done = true;
        }
    }
}
