// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) (no engine here): runtime listeners and the
// persistent calls a scene sets (the inspector's), which run first and stay through RemoveAllListeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Listeners = new List<Delegate>();
        private readonly List<KeyValuePair<Object, Action>> m_PersistentCalls = new List<KeyValuePair<Object, Action>>();

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        internal void Remove(Delegate call)
        {
            // Only the first registration equal to the given delegate is removed, so a listener
            // added twice still runs once after one RemoveListener; Unity's RemoveListener drops
            // every matching registration.
            int i = m_Listeners.FindIndex(d => d.Equals(call));
            if (i >= 0)
            {
                m_Listeners.RemoveAt(i);
            }
        }

        internal void AddPersistentCall(Object target, Action call)
        {
            m_PersistentCalls.Add(new KeyValuePair<Object, Action>(target, call));
        }

        // A call whose target is destroyed is skipped.
        internal void InvokePersistentCalls()
        {
            foreach (KeyValuePair<Object, Action> call in m_PersistentCalls.ToArray())
            {
                if (!Object.IsNull(call.Key))
                {
                    call.Value();
                }
            }
        }

        internal Delegate[] Snapshot()
        {
            return m_Listeners.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction)d)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (Delegate d in Snapshot())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
