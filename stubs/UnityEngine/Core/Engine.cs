// Stand-in engine core (not Unity API): the scene roots, the frame loop with Unity's message
// order, coroutines, deferred destruction and main-thread callbacks.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>Queues work for the main (frame) thread, as SDK callbacks arrive in Unity.</summary>
    public static class MainThread
    {
        static readonly ConcurrentQueue<Action> s_queue = new ConcurrentQueue<Action>();
        public static void Post(Action action) { s_queue.Enqueue(action); }
        internal static void RunPending()
        {
            int n = s_queue.Count;
            for (int i = 0; i < n && s_queue.TryDequeue(out Action a); i++) Engine.Guard(a);
        }
    }

    /// <summary>Finds and calls Unity messages: the most-derived declaration wins, private ones too.</summary>
    public static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            lock (s_cache)
            {
                if (s_cache.TryGetValue((type, name), out MethodInfo found)) return found;
                MethodInfo m = null;
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                s_cache[(type, name)] = m;
                return m;
            }
        }

        public static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? new object[0] : args);
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && mb && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, e);
            }
            catch (TargetInvocationException ex) { Engine.Report(ex.InnerException); }
        }
    }

    public static class Engine
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> s_destroyLater = new List<(Object, float)>();
        internal static int Building;
        internal static bool CreatingAsset;
        static readonly List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();

        public static bool QuitRequested;
        /// <summary>Every exception a message or coroutine throws; Unity logs them and carries on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Set by the host: writes exceptions where a person sees them.</summary>
        public static Action<Exception> OnError = e => Console.Error.WriteLine("[Exception] " + e);

        internal static void Report(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Debug.LogException(e);
            OnError?.Invoke(e);
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        internal static IEnumerable<GameObject> Roots() { return s_roots.Where(r => !r._destroyed).ToArray(); }
        public static IReadOnlyList<GameObject> RootObjects { get { return Roots().ToList(); } }
        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static void MarkAsset(GameObject go, bool isAsset)
        {
            foreach (GameObject g in GameObject.Walk(go, true))
            {
                g._isAsset = isAsset;
                if (!isAsset) s_behaviours.AddRange(g._components.OfType<MonoBehaviour>().Where(b => !s_behaviours.Contains(b)));
            }
        }

        internal static IEnumerable<Object> SceneComponents(Type type)
        {
            foreach (GameObject root in Roots())
                foreach (GameObject g in GameObject.Walk(root, false))
                {
                    if (type == typeof(GameObject)) { yield return g; continue; }
                    foreach (Component c in g._components.ToArray())
                        if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        /// <summary>A component was added: fill its references, then Awake/OnEnable as Unity does.</summary>
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject._isAsset) return;
            s_behaviours.Add(mb);
            if (Building > 0) { s_pendingAwake.Add(mb); return; }
            // Unity leaves the serialized fields of a component added by code as its constructor
            // set them, and it never searches the scene or creates children to fill them. This
            // stub fills every null serialized reference before Awake runs.
            Serialized.Fill(mb);
            if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        /// <summary>Opens a build (scene or instantiation): components wait for EndBuild to wake.</summary>
        internal static void BeginBuild() { Building++; }

        internal static void EndBuild(IEnumerable<GameObject> fill)
        {
            if (--Building > 0) return;
            List<MonoBehaviour> pending = s_pendingAwake.ToList();
            s_pendingAwake.Clear();
            if (fill != null) foreach (MonoBehaviour mb in pending) if (fill.Contains(mb.gameObject)) Serialized.Fill(mb);
            foreach (MonoBehaviour mb in pending) if (mb && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb && mb._enabled && mb.gameObject.activeInHierarchy && !mb._enabledSent)
            {
                mb._enabledSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            List<MonoBehaviour> mbs = GameObject.Walk(go, !active).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in mbs)
            {
                if (mb._destroyed) continue;
                if (active)
                {
                    if (mb.gameObject.activeInHierarchy && Building == 0) Activate(mb);
                    continue;
                }
                Coroutines.Stop(mb, c => true);
                if (mb._enabledSent)
                {
                    mb._enabledSent = false;
                    Messages.Send(mb, "OnDisable");
                }
            }
        }

        internal static void DestroyLater(Object obj, float t) { s_destroyLater.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go._components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go._destroyed = true;
                go.transform._destroyed = true;
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                s_roots.Remove(go);
            }
            else if (obj is Component comp)
            {
                // Unity refuses to destroy a Transform and logs an error. This stub destroys the
                // Transform's whole GameObject instead.
                if (obj is Transform) { DestroyNow(comp.gameObject); return; }
                if (comp is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, c => true);
                    if (mb._enabledSent) { mb._enabledSent = false; Messages.Send(mb, "OnDisable"); }
                    if (mb._awoken) Messages.Send(mb, "OnDestroy");
                    s_behaviours.Remove(mb);
                }
                comp._destroyed = true;
                comp.gameObject._components.Remove(comp);
            }
            else obj._destroyed = true;
        }


        /// <summary>Runs one frame of dt seconds in Unity's order.</summary>
        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            MainThread.RunPending();

            List<MonoBehaviour> live = s_behaviours.Where(b => b && b.isActiveAndEnabled && b._awoken && !b.gameObject._isAsset).ToList();
            foreach (MonoBehaviour mb in live)
                if (!mb._started && mb && mb.isActiveAndEnabled) { mb._started = true; Messages.Send(mb, "Start"); }
            // FixedUpdate is sent exactly once per Step, whatever dt is. In Unity it runs zero or
            // more times per frame, on a fixed timestep.
            foreach (MonoBehaviour mb in live) if (mb && mb.isActiveAndEnabled && mb._started) Messages.Send(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in live) if (mb && mb.isActiveAndEnabled && mb._started) Messages.Send(mb, "Update");

            Coroutines.Tick(false);
            foreach (MonoBehaviour mb in live) if (mb && mb.isActiveAndEnabled && mb._started) Messages.Send(mb, "LateUpdate");
            Coroutines.Tick(true);

            foreach ((Object obj, float at) d in s_destroyLater.Where(x => x.at <= Time.time).ToList())
            {
                s_destroyLater.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            SceneManagement.SceneManager.FinishPendingLoad();
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.Where(b => b && b.isActiveAndEnabled && !b.gameObject._isAsset).ToList())
                Messages.Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>Destroys everything and resets the engine's static state (tests, host restart).</summary>
        public static void Reset()
        {
            foreach (GameObject r in s_roots.ToList()) DestroyNow(r);
            s_roots.Clear(); s_behaviours.Clear(); s_destroyLater.Clear(); s_pendingAwake.Clear();
            Coroutines.Clear();
            MainThread.RunPending();
            Time.time = 0; Time.frameCount = 0; Building = 0; QuitRequested = false;
            lock (Errors) Errors.Clear();
        }

        internal static void DestroyScene()
        {
            foreach (GameObject r in Roots().ToList()) if (!r._dontDestroy) DestroyNow(r);
        }
    }

    /// <summary>Coroutines, stepped each frame.</summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            s_all.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in s_all.Where(c => c.Owner == owner && which(c)).ToList()) { co.Done = true; s_all.Remove(co); }
        }

        internal static void Clear() { s_all.Clear(); }

        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine co in s_all.ToList())
            {
                if (co.Done) continue;
                if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; s_all.Remove(co); continue; }
                object w = co.Waiting;
                if (endOfFrame != (w is WaitForEndOfFrame)) continue;
                if (w is WaitForSeconds && Time.time < co.WaitUntilTime) continue;
                if (w is Coroutine other && !other.Done) continue;
                if (w is AsyncOperation op && !op.isDone) continue;
                // Unity treats a yielded value of any other type, such as yield return 0, as a
                // wait of one frame, just like null. Here such a coroutine is never advanced
                // again.
                if (w is WaitForSeconds || w is Coroutine || w is AsyncOperation || w is WaitForEndOfFrame || w == null)
                    Advance(co);
            }
        }

        /// <summary>Runs the coroutine to its next wait.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); Finish(co); return; }
                if (co.Done) return;
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(top is CustomYieldInstruction)) { co.Stack.Push(nested); continue; }
                co.Waiting = cur;
                if (cur is WaitForSeconds ws) co.WaitUntilTime = Time.time + ws.Seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.Done = true; s_all.Remove(co); }
    }
}
