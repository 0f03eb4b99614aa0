// Stand-in for the Unity player loop. Engine is the host's entry (not a Unity API): run frames, reset the
// world, register scene builders, make prefabs. EngineInternal keeps the objects, scripts, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 0.02f;
        public static string PlayerPrefsPath = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".chicago-playerprefs");
        // Exceptions thrown by scripts the engine called (Unity logs them and goes on).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // One frame: fixed steps (FixedUpdate, physics), pending Starts, Update, coroutines, invokes, LateUpdate,
        // visibility, end-of-frame coroutines, destroys, then a scene load asked for during the frame.
        public static void RunFrame() { EngineInternal.RunFrame(); }
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static void Reset() { EngineInternal.Reset(); }
        public static void RegisterScene(string name, Action build)
        {
            if (!EngineInternal.s_Scenes.ContainsKey(name)) EngineInternal.s_SceneNames.Add(name);
            EngineInternal.s_Scenes[name] = build;
        }

        // Takes go and its hierarchy out of the scene: an asset that is never found or updated; Instantiate copies it.
        public static GameObject MakePrefab(GameObject go)
        {
            bool was = go.IsLive;
            if ((object)go.transform.m_Parent != null) go.transform.SetParent(null, true);
            go.m_IsPrefab = true;
            EngineInternal.LiveChanged(go, was);
            return go;
        }
        // An empty prefab root: components added to it (or to children parented under it) never wake.
        public static GameObject NewPrefab(string name) { return MakePrefab(new GameObject(name)); }
    }

    internal static partial class EngineInternal
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_SceneNames = new List<string>();
        internal static string s_LoadedScene = "";
        static string s_PendingScene;
        static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
        static bool s_InFrame;
        internal static double s_Time, s_RealTime;
        static double s_FixedAcc;
        const double Eps = 1e-4;

        sealed class InvokeCall { public MonoBehaviour mb; public string name; public double due; public float rate; public bool dead; }

        public static IEnumerable<GameObject> SceneObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in s_All) if (!go.m_Destroyed && !go.Root.m_IsPrefab) l.Add(go);
            return l;
        }

        // ---- messages
        sealed class Messages { public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnAnimatorIK; }
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Most derived method of that name, any access; args: parameter count, or -1 for any.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (args < 0 || m.GetParameters().Length == args)) { found = m; break; }
            return s_Methods[key] = found;
        }

        static Messages Msgs(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (!s_Messages.TryGetValue(t, out Messages m))
                s_Messages[t] = m = new Messages
                {
                    Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                    Update = FindMethod(t, "Update", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0), LateUpdate = FindMethod(t, "LateUpdate", 0),
                    OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0), OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0),
                    OnAnimatorIK = FindMethod(t, "OnAnimatorIK", 1),
                };
            return m;
        }

        // Calls a script method as Unity does: an exception is logged and the engine goes on; an IEnumerator result runs as a coroutine.
        static void Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            if (m == null || mb.m_Destroyed) return;
            try
            {
                // Any called message that returns IEnumerator runs as a coroutine here, Update and
                // the other per-frame messages included. An IEnumerator Update therefore starts a
                // new coroutine every frame. Unity reports an error for a coroutine Update rather
                // than running it.
                if (m.Invoke(mb, args) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }
        internal static void LogException(Exception e)
        {
            Engine.Exceptions.Add(e);
            Debug.LogException(e);
        }

        // Calls method on every script of go that declares it (with arg when it takes one parameter), enabled or not.
        public static void SendMessage(GameObject go, string method, object arg)
        {
            if (go == null) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), method, 1) ?? FindMethod(mb.GetType(), method, 0);
                if (m != null) Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        // ---- lifecycle
        internal static void AddBehaviour(MonoBehaviour mb, bool wake)
        {
            s_Behaviours.Add(mb);
            if (wake) Wake(mb);
        }
        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, Msgs(mb).Awake); }
            Sync(mb);
        }
        // OnEnable/OnDisable when "awake, enabled and live" changes.
        internal static void Sync(MonoBehaviour mb)
        {
            bool on = mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.IsLive;
            if (on == mb.m_OnEnabled) return;
            mb.m_OnEnabled = on;
            Call(mb, on ? Msgs(mb).OnEnable : Msgs(mb).OnDisable);
        }
        // go's live state may have changed (SetActive, prefab): wake or disable the scripts below it.
        internal static void LiveChanged(GameObject go, bool was)
        {
            bool now = go.IsLive;
            if (was == now) return;
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) { if (g.IsLive) Wake(mb); }
                    else { Sync(mb); StopAll(mb); }
                }
        }
        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> l = new List<GameObject> { go };
            for (int i = 0; i < l.Count; i++)
                foreach (Transform t in l[i].transform.m_Children) l.Add(t.gameObject);
            return l;
        }

        internal static Component ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform, t = (Transform)Activator.CreateInstance(type, true);
            for (Type ty = typeof(Transform); ty != typeof(Component); ty = ty.BaseType)
                foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(t, f.GetValue(old));
            t.gameObject = go;
            if ((object)t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (Transform c in t.m_Children) c.m_Parent = t;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            old.m_Destroyed = true;
            go.m_Transform = t;
            go.m_Components[0] = t;
            return t;
        }

        // ---- destroy
        internal static void DestroyLater(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (t > 0f) s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        // Destroying a GameObject destroys its children: OnDisable then OnDestroy of the scripts that woke.
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Subtree(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, Msgs(mb).OnDisable); }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, Msgs(mb).OnDestroy);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components) Kill(c);
                    g.m_Destroyed = true;
                }
                Transform p = go.transform.m_Parent;
                if ((object)p != null) { p.m_Children.Remove(go.transform); go.transform.m_Parent = null; }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, Msgs(mb).OnDisable); }
                    if (mb.m_Awoken) Call(mb, Msgs(mb).OnDestroy);
                }
                Kill(c);
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopAll(mb);
                foreach (InvokeCall iv in s_Invokes) if (iv.mb == mb) iv.dead = true;
            }
        }

        // ---- coroutines
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name, Coroutine waiter)
        {
            Coroutine c = new Coroutine { m_Routine = routine, m_Owner = owner, m_Name = name, m_Waiter = waiter };
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                bool more;
                try { more = c.m_Routine.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; }
                if (c.m_Done) return;
                if (!more) { Finish(c); return; }
                object y = c.m_Routine.Current;
                c.m_Frame = Time.frameCount;
                c.m_Wake = -1;
                c.m_Op = null;
                c.m_Child = null;
                if (y is WaitForSeconds w) c.m_Wake = s_Time + w.m_Seconds;
                else if (y is WaitForEndOfFrame) c.m_EndOfFrame = true;
                else if (y is AsyncOperation op) c.m_Op = op;
                else if (y is Coroutine child && !child.m_Done) { c.m_Child = child; child.m_Waiter = c; }
                else if (y is IEnumerator e)
                {
                    Coroutine ch = StartRoutine(c.m_Owner, e, null, c);
                    if (ch.m_Done) continue;
                    c.m_Child = ch;
                }
                return;
            }
        }
        // A finished coroutine resumes the one that waits on it at once.
        static void Finish(Coroutine c)
        {
            Stop(c);
            Coroutine w = c.m_Waiter;
            if (w != null && !w.m_Done && w.m_Child == c) { w.m_Child = null; Step(w); }
        }
        internal static void Stop(Coroutine c)
        {
            c.m_Done = true;
            c.m_Owner.m_Coroutines.Remove(c);
        }
        static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.m_Coroutines.ToArray()) Stop(c);
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Child != null) continue;
                if (endOfFrame) { if (c.m_EndOfFrame) { c.m_EndOfFrame = false; Step(c); } continue; }
                if (c.m_EndOfFrame) continue;
                bool ready = c.m_Op != null ? c.m_Op.isDone
                    : Time.frameCount > c.m_Frame && (c.m_Wake < 0 || s_Time + Eps >= c.m_Wake);
                if (ready) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- invokes
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            s_Invokes.Add(new InvokeCall { mb = mb, name = name, due = s_Time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeCall iv in s_Invokes) if (iv.mb == mb && (name == null || iv.name == name)) iv.dead = true;
        }
        static void RunInvokes()
        {
            foreach (InvokeCall iv in s_Invokes.ToArray())
            {
                while (!iv.dead && s_Time + Eps >= iv.due)
                {
                    if (iv.mb.m_Destroyed) { iv.dead = true; break; }
                    MethodInfo m = FindMethod(iv.mb.GetType(), iv.name, 0);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + iv.mb.GetType().Name + "." + iv.name + " couldn't be called."); iv.dead = true; break; }
                    if (iv.rate > 0f) iv.due += iv.rate; else iv.dead = true;
                    Call(iv.mb, m);
                }
            }
            s_Invokes.RemoveAll(iv => iv.dead);
        }

        // ---- frame
        static bool Runs(MonoBehaviour mb) { return mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.IsLive; }

        internal static void RunFrame()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.RunFrame called from inside a frame");
            s_InFrame = true;
            try
            {
                // Every frame advances exactly FrameTime of unscaled time, scaled by timeScale.
                // Unity instead measures the real length of each frame and caps the scaled delta
                // at Time.maximumDeltaTime.
                float dt = Engine.FrameTime * Time.timeScale;
                Time.frameCount++;
                Time.unscaledDeltaTime = Engine.FrameTime;
                s_RealTime += Engine.FrameTime;
                s_Time += dt;
                // Scripts that exist when the frame begins take part in it; the ones made during it start next frame.
                MonoBehaviour[] snap = s_Behaviours.ToArray();
                // Start comes before the script's first physics step and message.
                Time.deltaTime = dt;
                foreach (MonoBehaviour mb in snap)
                    if (!mb.m_Started && Runs(mb)) { mb.m_Started = true; Call(mb, Msgs(mb).Start); }
                float fdt = Time.fixedDeltaTime;
                s_FixedAcc += dt;
                // The loop runs as many fixed steps as the accumulator holds, with no limit. Unity
                // stops the fixed steps of a frame once Time.maximumDeltaTime is used up. Example
                // with FrameTime 0.02 and fixedDeltaTime 0.02: timeScale 1 adds 0.02 and gives one
                // step; timeScale 2 adds 0.04 and gives two steps, leaving 0.
                while (fdt > 0f && s_FixedAcc + 1e-6 >= fdt)
                {
                    s_FixedAcc -= fdt;
                    Time.deltaTime = fdt;
                    foreach (MonoBehaviour mb in snap) if (mb.m_Started && Runs(mb)) Call(mb, Msgs(mb).FixedUpdate);
                    Physics.Simulate(fdt);
                }
                Time.deltaTime = dt;
                foreach (MonoBehaviour mb in snap) if (mb.m_Started && Runs(mb)) Call(mb, Msgs(mb).Update);
                RunCoroutines(false);
                RunInvokes();
                // The animation pass: the IK callback of base layer 0, on objects whose Animator is enabled.
                foreach (MonoBehaviour mb in snap)
                    if (Msgs(mb).OnAnimatorIK != null && mb.m_Started && Runs(mb) && mb.GetComponent<Animator>() is Animator a && a.enabled)
                        Call(mb, Msgs(mb).OnAnimatorIK, new object[] { 0 });
                foreach (MonoBehaviour mb in snap) if (mb.m_Started && Runs(mb)) Call(mb, Msgs(mb).LateUpdate);
                Renderer.UpdateVisibility();
                RunCoroutines(true);
                for (int i = 0; i < s_DelayedDestroy.Count; i++)
                    if (s_Time + Eps >= s_DelayedDestroy[i].Value) { DestroyLater(s_DelayedDestroy[i].Key, 0f); s_DelayedDestroy.RemoveAt(i--); }
                // Pending destroys run here, after LateUpdate and after the end-of-frame
                // coroutines. A WaitForEndOfFrame coroutine therefore still finds objects
                // destroyed earlier in the same frame. Unity destroys them before rendering, which
                // comes ahead of WaitForEndOfFrame.
                while (s_PendingDestroy.Count > 0)
                {
                    Object o = s_PendingDestroy[0];
                    s_PendingDestroy.RemoveAt(0);
                    DestroyNow(o);
                }
                Compact();
                if (s_PendingScene != null)
                {
                    string name = s_PendingScene;
                    s_PendingScene = null;
                    LoadSceneNow(name);
                }
            }
            finally
            {
                s_InFrame = false;
                Input.EndFrame();
            }
        }

        // ---- scenes
        // During a frame the load happens at the end of it; from the host (between frames) at once.
        internal static AsyncOperation LoadScene(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (s_InFrame) { s_PendingScene = name; s_PendingOps.Add(op); }
            else { LoadSceneNow(name); op.isDone = true; }
            return op;
        }
        internal static void LoadSceneNow(string name)
        {
            AsyncOperation[] ops = s_PendingOps.ToArray();
            s_PendingOps.Clear();
            if (!s_Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in s_All.ToArray())
                if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_IsPrefab && !go.m_DontDestroy) DestroyNow(go);
            s_LoadedScene = name;
            Compact();
            if (build != null) build();
            foreach (AsyncOperation op in ops) op.isDone = true;
        }
        // Destroyed objects leave the lists here (every search skips them before).
        static void Compact()
        {
            s_All.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        internal static void ApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed && !mb.gameObject.Root.m_IsPrefab) Call(mb, Msgs(mb).OnApplicationQuit);
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_All)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_All.Clear();
            s_Behaviours.Clear();
            foreach (Coroutine c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            s_PendingScene = null;
            s_PendingOps.Clear();
            s_LoadedScene = "";
            s_Time = s_RealTime = s_FixedAcc = 0;
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(1920, 1080, true);
            Application.Reset();
            Handheld.lastMoviePlayed = null;
            Engine.Exceptions.Clear();
            PlayerPrefs.DeleteAll();
            Physics.ResetState();
            Renderer.ResetState();
            UnitySampleAssets.CrossPlatformInput.CrossPlatformInputManager.ResetState();
            AdNetworks.AdNetwork.ResetState();
        }
    }
}
