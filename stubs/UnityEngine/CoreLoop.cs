// Stand-in for Unity's player loop: object registry, lifecycle messages, coroutines, invokes and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static partial class Core
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<Object> doomed = new List<Object>();
        static List<(Object obj, double at)> timedDestroys = new List<(Object, double)>();
        static Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static double time, unscaledTime, fixedTime;
        internal static float deltaTime, timeScale = 1;
        internal static int frameCount;
        internal static bool inFrame, endOfFrame;
        internal static int suspend;
        internal static SceneData building, activeScene = new SceneData { name = "", buildIndex = -1, loaded = true };
        internal static SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float repeat;
            public bool cancelled;
        }

        internal static MethodInfo FindMessage(Type type, string name, int argc)
        {
            if (messages.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
            return messages[(type, name, argc)] = found;
        }

        internal static object Send(Object target, string name, params object[] args)
        {
            var m = FindMessage(target.GetType(), name, args.Length) ?? (args.Length > 0 ? FindMessage(target.GetType(), name, 0) : null);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            if (c is RectTransform rt && go.transform != null && !(go.transform is RectTransform)) return go.transform.BecomeRect(rt);
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            FillSerialized(c, 0);
            return c;
        }

        internal static void Wake(Component c)
        {
            if (suspend > 0 || c.coreDestroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.coreAwoken)
            {
                c.coreAwoken = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.coreEnabled && !c.coreDestroyed && c.gameObject.activeInHierarchy)
            {
                b.coreEnabled = true;
                if (c is MonoBehaviour) Send(c, "OnEnable");
            }
        }

        internal static void Sleep(Behaviour b)
        {
            if (!b.coreEnabled) return;
            b.coreEnabled = false;
            if (b is MonoBehaviour) Send(b, "OnDisable");
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var t in go.transform.children.ToArray()) WakeTree(t.gameObject);
        }

        internal static void SleepTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) Sleep(b);
            StopCoroutines(co => co.owner.gameObject == go);
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) SleepTree(t.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) timedDestroys.Add((obj, time + t));
            else if (!doomed.Contains(obj)) doomed.Add(obj);
        }

        static void FlushDestroys()
        {
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Gather(go, tree);
                if (go.activeInHierarchy) SleepTree(go);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c.coreAwoken && c is MonoBehaviour) Send(c, "OnDestroy");
                foreach (var g in tree)
                {
                    foreach (var c in g.components) Forget(c);
                    g.coreDestroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Unity logs an error when asked to destroy a Transform; this stub returns without
                // a message.
                if (c is Transform) return;
                if (c is Behaviour b) Sleep(b);
                if (c.coreAwoken && c is MonoBehaviour) Send(c, "OnDestroy");
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                }
                obj.coreDestroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (var t in go.transform.children) Gather(t.gameObject, tree);
        }

        static void Forget(Component c)
        {
            c.coreDestroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutines(co => co.owner == mb);
                invokes.ForEach(i => { if (i.owner == mb) i.cancelled = true; });
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be coreStarted because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var co in coroutines) if (match(co)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = frameCount;
                co.yieldedAtEnd = endOfFrame;
                co.until = y is WaitForSeconds ws ? time + ws.seconds : y is WaitForSecondsRealtime wr ? unscaledTime + wr.seconds : 0;
                return;
            }
        }

        const double Eps = 1e-5;

        static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame && !(co.yieldedAtEnd && co.frame == frameCount);
            if (endOfFrame || co.frame == frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.until - Eps;
                case WaitForSecondsRealtime _: return unscaledTime >= co.until - Eps;
                case WaitUntil w: return w.predicate();
                case WaitWhile w: return !w.predicate();
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.coreDestroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                bool ready;
                try { ready = Ready(co); }
                catch (Exception e) { Debug.LogException(e); co.done = true; continue; }
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.owner.coreDestroyed || time < inv.at - Eps) continue;
                if (inv.repeat > 0) inv.at += inv.repeat;
                else inv.cancelled = true;
                if (FindMessage(inv.owner.GetType(), inv.method, 0) == null)
                    Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                else Send(inv.owner, inv.method);
            }
            invokes.RemoveAll(i => i.cancelled || i.owner.coreDestroyed);
        }

        static void Each(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.coreDestroyed && mb.coreEnabled && when(mb)) Send(mb, message);
        }

        internal static void Frame(float frameTime)
        {
            // Unity never holds a frame back for downloads; this blocks for up to frameTime
            // seconds of real time while any WWW request is still in flight.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (WWW.pending > 0 && clock.Elapsed.TotalSeconds < frameTime) System.Threading.Thread.Sleep(1);
            inFrame = true;
            FlushDestroys();
            frameCount++;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
            unscaledTime += frameTime;
            SceneManager.Process();
            foreach (var d in timedDestroys.ToArray())
                if (time >= d.at - Eps) { timedDestroys.Remove(d); Destroy(d.obj, 0); }
            foreach (var mb in behaviours.ToArray())
                if (!mb.coreDestroyed && mb.coreEnabled && !mb.coreStarted)
                {
                    mb.coreStarted = true;
                    if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
                }
            double now = time;
            float delta = deltaTime;
            // Unity caps the fixed steps in one frame through Time.maximumDeltaTime; this loop has
            // no cap, so a frameTime of 1 with timeScale 1 and fixedDeltaTime 0.02 runs 50
            // FixedUpdate passes in a single frame.
            while (fixedTime + Time.fixedDeltaTime <= now + Eps)
            {
                fixedTime += Time.fixedDeltaTime;
                time = fixedTime;
                deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate", mb => mb.coreStarted);
                UnityStandIn.Runner.PhysicsStep?.Invoke();
            }
            time = now;
            deltaTime = delta;
            Each("Update", mb => mb.coreStarted);
            UnityStandIn.Runner.RaiseAfterUpdate();
            RunInvokes();
            RunCoroutines();
            Each("LateUpdate", mb => mb.coreStarted);
            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;
            FlushDestroys();
            inFrame = false;
        }

        internal static void Reset()
        {
            Each("OnApplicationQuit", mb => true);
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            foreach (var so in doomed.ToArray()) DestroyNow(so);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            timedDestroys.Clear();
            time = unscaledTime = fixedTime = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
            suspend = 0;
            building = null;
            Time.fixedDeltaTime = 0.02f;
            inFrame = endOfFrame = false;
        }
    }
}
