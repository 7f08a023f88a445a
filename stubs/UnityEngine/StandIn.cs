// Stand-in for Unity's player loop (not in Unity): the frame driver, scene registry, messages and injected input, used by the Player and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static int templateBuilding;
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        // All live scene objects (active or not), in creation order; templates are not included.
        public static IEnumerable<GameObject> SceneObjects { get { return scene.Where(g => !g.destroyed).ToArray(); } }

        // Layout text (see Layout.cs) -> root templates, not in the scene.
        public static List<GameObject> ParseLayout(string text) { return Layout.Parse(text); }

        // Input for the next frame(s). Key downs, button edges and axis values last one frame.
        public static void SetKeyDown(KeyCode key) { Input.keysDown.Add(key); }
        public static void SetMousePosition(Vector3 position) { Input.mousePositionValue = position; }
        public static void SetMouseButton(int button, bool pressed) { Input.SetButton(button, pressed); }
        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }
        // The touches held until the next call (none: no touches).
        public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }

        // One frame of dt seconds: Start (first frame of each enabled behaviour), Update, coroutines, Invoke
        // timers, LateUpdate, then the deferred Destroy calls.
        public static void RunFrame(float dt)
        {
            MainThreadContext.Install();
            MainThreadContext.RunPosted();
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += Time.deltaTime;
            // Advances by dt, like the game clock, not by wall-clock time as in Unity.
            Time.realtimeSinceStartup += dt;

            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb) && mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb) && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            StepCoroutines();
            foreach (MonoBehaviour mb in Behaviours())
                foreach (var inv in mb.invokes.ToArray())
                    if (Time.time >= inv.Value && Live(mb) && mb.invokes.Remove(inv)) Call(mb, inv.Key);
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb) && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");

            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            scene.RemoveAll(g => g.destroyed);
            Input.EndFrame();
        }

        // Drops every object without messages (OnDisable/OnDestroy are not sent) and clears the engine's static state.
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            scene.Clear();
            pendingDestroy.Clear();
            templateBuilding = 0;
            Time.Reset();
            Input.Reset();
            Application.Load();
            Screen.Load();
            Resources.cache.Clear();
            Shader.globals.Clear();
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject != null && !mb.gameObject.destroyed; }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void StepCoroutines()
        {
            foreach (MonoBehaviour mb in Behaviours())
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (co.Ready()) co.Step();
        }

        internal static void Register(GameObject go) { scene.Add(go); }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject d in Subtree(c.gameObject)) yield return d;
        }

        // Awake (once) and OnEnable for the behaviours of every object of the subtree that is active in the hierarchy.
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Subtree(root).ToArray())
            {
                if (go.template || go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb) Awaken(mb);
            }
        }
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableSent && Live(mb) && mb.gameObject.activeInHierarchy) { mb.onEnableSent = true; Call(mb, "OnEnable"); }
        }
        // OnDisable for the enabled behaviours of the subtree; their coroutines stop.
        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Subtree(root).ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb) Disable(mb, true);
        }
        static void Disable(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) mb.StopAllCoroutines();
            if (mb.onEnableSent) { mb.onEnableSent = false; Call(mb, "OnDisable"); }
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (go == null || go.template || go.destroyed || !go.activeInHierarchy) return;
            if (mb.enabled) Awaken(mb);
            else Disable(mb, false);
        }
        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (go.template) return;
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive) Deactivate(go);
            else if (!wasActive && isActive) Activate(go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject root)
            {
                GameObject[] all = Subtree(root).ToArray();
                foreach (GameObject go in all)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) Disable(mb, true);
                foreach (GameObject go in all)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !go.template) Call(mb, "OnDestroy");
                foreach (GameObject go in all)
                {
                    go.destroyed = true;
                    foreach (Component c in go.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) mb.invokes.Clear();
                    }
                }
                Transform p = root.transform.parent;
                if (p != null) p.children.Remove(root.transform);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb, true);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    mb.invokes.Clear();
                }
                comp.gameObject?.components.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // Calls a message method (any visibility, base classes too); an IEnumerator result runs as a coroutine.
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Lookup(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            // Any message returning IEnumerator becomes a coroutine here, Awake, OnEnable and
            // Update included, whereas Unity runs only some messages, such as Start, as
            // coroutines.
            if (r is IEnumerator e) mb.StartCoroutine(e);
        }

        // SendMessage to every behaviour of an active object; true when one had the method.
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo[] ms = Lookup(mb.GetType(), name);
                MethodInfo m = (value != null ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value)) : null)
                    ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                    ?? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && !x.GetParameters()[0].ParameterType.IsValueType);
                if (m == null) continue;
                found = true;
                object r = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            return found;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static MethodInfo[] Lookup(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition));
                return methods[(type, name)] = list.ToArray();
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; }
    }

    // As Unity's player does, the frame thread has a synchronization context: callbacks posted to it from other
    // threads (e.g. WebClient's progress and completion events) run in order on that thread at the next frame.
    sealed class MainThreadContext : SynchronizationContext
    {
        static readonly MainThreadContext instance = new MainThreadContext();
        readonly System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posted = new System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

        internal static void Install()
        {
            if (Current != instance) SetSynchronizationContext(instance);
        }

        internal static void RunPosted()
        {
            while (instance.posted.TryDequeue(out var callback))
            {
                try { callback.Key(callback.Value); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>
        /// Send is not overridden, so it runs the callback at once on the calling thread, whereas
        /// Unity's context, when Send comes from another thread, queues the callback for the main
        /// thread and waits for it.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }
    }
}
