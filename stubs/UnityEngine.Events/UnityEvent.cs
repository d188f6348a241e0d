// Stand-in for UnityEngine.Events, written from the game's callers. Listeners added at run time are not
// serialized, so Instantiate does not copy them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

        protected void Add(Delegate call) => _listeners.Add(call);

        protected void Remove(Delegate call) => _listeners.Remove(call);

        public void RemoveAllListeners() => _listeners.Clear();

        // A listener added or removed by another listener counts from the next call.
        protected IEnumerable<T> Listeners<T>() => _listeners.ToList().Cast<T>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (var call in Listeners<UnityAction>())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in Listeners<UnityAction<T0>>())
            {
                call(arg0);
            }
        }
    }
}
