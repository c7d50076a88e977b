// Stand-in for Unity's UnityEvent (engine not available here): runtime listeners only; Invoke calls each
// one, and an exception in one is reported (as Unity logs it) while the rest still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] readonly List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) => listeners.Add(call);

        protected void Raise(Action<TAction> call)
        {
            foreach (TAction listener in listeners.ToArray())
            {
                try { call(listener); } catch (Exception e) { Engine.Report(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() => Raise(l => l());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) => Raise(l => l(arg0));
    }
}
