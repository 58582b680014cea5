// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (engine not available here).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            InvokeAll(new object[0], d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
