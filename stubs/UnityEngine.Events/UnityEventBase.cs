// Stand-in for UnityEngine.Events.UnityEventBase (engine not available here): persistent calls from prefab files, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Serialized, so Instantiate copies them with their targets pointed at the copy.
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners are not copied by Instantiate, as in Unity.
        [NonSerialized] List<Delegate> m_Calls = new List<Delegate>();

        // Filled by the prefab loader: at Invoke, calls `method` on `target` with `arg`, or with the event's own argument when arg is null.
        public void AddPersistentListener(Object target, string method, object arg)
        {
            m_PersistentCalls.Add(new PersistentCall(target, method, arg));
        }

        // Removes the runtime listeners only; persistent ones stay, as in Unity.
        public void RemoveAllListeners() { m_Calls.Clear(); }

        protected void AddCall(Delegate call) { m_Calls.Add(call); }

        protected void RemoveCall(Delegate call) { m_Calls.RemoveAll(d => d.Equals(call)); }

        // Persistent calls first, then runtime ones; listeners added or removed meanwhile take effect next time.
        protected void InvokeAll(object[] args, Action<Delegate> invokeRuntime)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(args);
            foreach (var d in m_Calls.ToArray())
                if (AllowInvoke(d)) invokeRuntime(d);
        }

        // A listener whose target is a destroyed engine object is skipped.
        static bool AllowInvoke(Delegate d)
        {
            object target = d.Target;
            if (target is Object o) return o != null;
            return true;
        }
    }

    [Serializable]
    internal sealed class PersistentCall
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;
        [SerializeField] object m_Argument;

        PersistentCall() { }

        internal PersistentCall(Object target, string method, object arg)
        {
            m_Target = target;
            m_MethodName = method;
            m_Argument = arg;
        }

        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null) return;
            bool oneArg = m_Argument != null || eventArgs.Length == 1;
            MethodInfo m = FindMethod(m_Target.GetType(), oneArg);
            if (m == null)
            {
                Debug.LogWarning("Method " + m_MethodName + " not found on " + m_Target.GetType().Name);
                return;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                object value = m_Argument ?? (eventArgs.Length == 1 ? eventArgs[0] : null);
                args = new[] { Convert(value, ps[0].ParameterType) };
            }
            try
            {
                m.Invoke(m_Target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // Prefers the overload whose parameter count fits the call; any access level, base classes included.
        MethodInfo FindMethod(Type type, bool oneArg)
        {
            MethodInfo fallback = null;
            for (Type t = type; t != null; t = t.BaseType)
                foreach (var mi in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != m_MethodName || mi.ContainsGenericParameters) continue;
                    int n = mi.GetParameters().Length;
                    if (n == (oneArg ? 1 : 0)) return mi;
                    if (n <= 1 && fallback == null) fallback = mi;
                }
            return fallback;
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
