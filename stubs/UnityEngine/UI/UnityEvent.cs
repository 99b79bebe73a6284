// Stand-in for the Unity engine (UnityEngine.Events: UnityAction, UnityEvent, UnityEventBase): written from the project's callers.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Only runtime listeners: a listener that throws stops the rest, as in the engine.
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners: a delegate field, so Instantiate does not copy them.
        Delegate m_Calls;

        protected void AddCall(Delegate call)
        {
            if (call != null)
                m_Calls = Delegate.Combine(m_Calls, call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call != null)
                m_Calls = Delegate.RemoveAll(m_Calls, call);
        }

        protected Delegate Calls
        {
            get { return m_Calls; }
        }

        public void RemoveAllListeners()
        {
            m_Calls = null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            var calls = (UnityAction)Calls;
            if (calls != null)
                calls();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            var calls = (UnityAction<T0>)Calls;
            if (calls != null)
                calls(arg0);
        }
    }
}
