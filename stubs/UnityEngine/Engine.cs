// Stand-in for the engine's player loop (engine not available here): life cycle, frames of 1/60 s, destroy at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Step moves game time by exactly this amount, while Unity takes deltaTime from the
        /// real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_TimedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> s_Posted = new List<Action>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static readonly List<Timed> s_Timed = new List<Timed>();
        internal static int s_Suspend;

        sealed class Timed
        {
            public float Due;
            public Object Owner;
            public Action Action;
        }

        // Runs an action at a game time unless its owner is gone by then (animation events).
        internal static void Schedule(Object owner, float due, Action action)
        {
            s_Timed.Add(new Timed { Due = due, Owner = owner, Action = action });
        }

        static void RunTimed()
        {
            foreach (var t in s_Timed.ToArray())
            {
                if (t.Due > Time.time) continue;
                s_Timed.Remove(t);
                if (t.Owner == null) continue;
                try { t.Action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Raised once a frame after Update, coroutines and LateUpdate (tweens advance here).
        public static event Action LateTick;

        internal sealed class Invocation
        {
            public readonly string Method;
            public float Due;
            public readonly float Repeat;
            public Invocation(string method, float due, float repeat) { Method = method; Due = due; Repeat = repeat; }
        }

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static int RootIndex(GameObject go) { return s_Roots.IndexOf(go); }
        public static GameObject[] Roots() { return s_Roots.ToArray(); }

        internal static IEnumerable<Component> AllComponents()
        {
            var stack = new Stack<Transform>();
            for (int i = s_Roots.Count - 1; i >= 0; i--) stack.Push(s_Roots[i].transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                foreach (var c in t.gameObject.m_Components.ToArray())
                    if (!c.m_Destroyed) yield return c;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in AllComponents())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) list.Add(mb);
            return list;
        }

        // Runs a method found by name on the object, with or without the argument; false when it has none.
        internal static bool CallMethod(object target, string name, object arg = null, bool withArg = true)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        static object ConvertArg(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return Enum.ToObject(type, arg);
            return Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            s_Methods[key] = m;
            return m;
        }

        static void Call(Component c, string name) { CallMethod(c, name, null); }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            if (s_Suspend > 0 || !c.gameObject.activeInHierarchy) return;
            Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.m_EnabledCalled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
            {
                c.m_EnabledCalled = true;
                if (c is MonoBehaviour) Call(c, "OnEnable");
                if (c is AnimationEvents anim) anim.OnEnabled();
            }
        }

        static void Sleep(Component c)
        {
            if (!c.m_EnabledCalled) return;
            c.m_EnabledCalled = false;
            if (c is MonoBehaviour mb)
            {
                Call(c, "OnDisable");
            }
        }

        // Wakes every component of an active tree (prefab load, Instantiate, the start program).
        public static void Activate(GameObject go)
        {
            if (s_Suspend > 0 || go == null || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) Wake(c);
            foreach (var child in go.transform.m_Children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                Sleep(c);
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (s_Suspend > 0 || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_Suspend > 0 || b.m_GameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_TimedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                Teardown(go);
                Transform t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else s_Roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here, while Unity refuses
                // to destroy a Transform and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Sleep(c);
                if (c.m_Awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Teardown(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) Sleep(c);
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (c.m_Awoken) Call(c, "OnDestroy");
                }
            }
            foreach (var child in go.transform.m_Children.ToArray()) Teardown(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            foreach (var child in go.transform.m_Children) MarkDestroyed(child.gameObject);
        }

        static void FlushDestroys()
        {
            for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
            {
                if (s_TimedDestroys[i].Key > Time.time) continue;
                ScheduleDestroy(s_TimedDestroys[i].Value, 0f);
                s_TimedDestroys.RemoveAt(i);
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                if (!ReferenceEquals(o, null)) DestroyNow(o);
            }
        }

        // ---- frames ----

        // Runs an action at the start of the next frame (messages from the native side).
        public static void Post(Action action) { s_Posted.Add(action); }

        public static void Step()
        {
            Time.Advance(FrameTime);
            // Behaviours made by posted actions (touch input, native messages) start now but first update next frame.
            HashSet<MonoBehaviour> updating = s_Posted.Count > 0 ? new HashSet<MonoBehaviour>(LiveBehaviours()) : null;
            var posted = s_Posted.ToArray();
            s_Posted.Clear();
            foreach (var a in posted)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            var live = LiveBehaviours();
            foreach (var mb in live)
            {
                if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Call(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame here, between Start and Update, while Unity
            // runs it zero or more times per frame at its own fixed timestep.
            foreach (var mb in live)
                if (mb.m_Started && mb.isActiveAndEnabled && (updating == null || updating.Contains(mb))) Call(mb, "FixedUpdate");
            foreach (var mb in live)
                if (mb.m_Started && mb.isActiveAndEnabled && (updating == null || updating.Contains(mb))) Call(mb, "Update");
            foreach (var c in AllComponents())
            {
                if (!(c is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) continue;
                foreach (var co in mb.m_Coroutines.ToArray()) co.Step();
                mb.m_Coroutines.RemoveAll(co => co.Done);
                RunInvokes(mb);
            }
            RunTimed();
            foreach (var mb in live)
                if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            try { LateTick?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Input.EndFrame();
            FlushDestroys();
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (var inv in mb.m_Invokes.ToArray())
            {
                if (inv.Due > Time.time || mb.m_Destroyed || !mb.m_Invokes.Contains(inv)) continue;
                if (inv.Repeat > 0f) inv.Due += inv.Repeat;
                else mb.m_Invokes.Remove(inv);
                CallMethod(mb, inv.Method, null);
            }
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        static void Broadcast(string method, object arg)
        {
            foreach (var mb in LiveBehaviours()) CallMethod(mb, method, arg);
        }

        // The app goes to the background for some seconds: the real-time clock moves without frames.
        public static void Pause(float seconds)
        {
            Broadcast("OnApplicationFocus", false);
            Broadcast("OnApplicationPause", true);
            Time.AdvanceRealtime(seconds);
            Broadcast("OnApplicationPause", false);
            Broadcast("OnApplicationFocus", true);
        }

        /// <summary>
        /// Only sends OnApplicationQuit to active, enabled behaviours and tears nothing down,
        /// whereas Unity goes on to call OnDisable and OnDestroy when the application quits.
        /// </summary>
        public static void Quit() { Broadcast("OnApplicationQuit", null); }

        // Clears the scene and the clocks (tests start each game afresh).
        public static void Reset()
        {
            foreach (var go in s_Roots.ToArray()) DestroyNow(go);
            s_Roots.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            s_Posted.Clear();
            s_Timed.Clear();
            Time.Reset();
            Input.EndFrame();
        }

        // Builds objects without life-cycle calls until EndBuild (prefab loader, Instantiate).
        internal static void BeginBuild() { s_Suspend++; }
        internal static void EndBuild() { s_Suspend--; }
    }
}
