// Stand-in for UnityEngine.Events: UnityAction delegates and the UnityEvent family with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so Instantiate does not carry them over (as in Unity).
        [NonSerialized] List<Delegate> m_Calls;

        List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        protected void AddCall(Delegate call) => Calls.Add(call);

        protected void RemoveCall(Delegate call) => Calls.RemoveAll(d => d.Equals(call));

        // Listeners added or removed while invoking take effect from the next Invoke; a listener
        // whose target is a destroyed Object is skipped.
        protected void InvokeCalls(Action<Delegate> invoke)
        {
            foreach (var call in Calls.ToArray())
            {
                var target = call.Target as Object;
                if (ReferenceEquals(target, null) || target != null)
                    invoke(call);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeCalls(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeCalls(d => ((UnityAction<T0>)d)(arg0));
    }
}
