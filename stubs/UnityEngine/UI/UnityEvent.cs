// Stand-in for the Unity engine (UnityEngine.Events: UnityAction, UnityEvent, UnityEventBase): written from the project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum UnityEventCallState
    {
        Off = 0,
        RuntimeOnly = 2
    }

    public enum PersistentListenerMode
    {
        EventDefined
    }

    // One serialized (inspector) listener: a method name on a target object. It is copied with
    // the component on Instantiate, as the engine does; runtime listeners are not.
    [Serializable]
    internal class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public PersistentListenerMode m_Mode = PersistentListenerMode.EventDefined;
        public UnityEventCallState m_CallState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // The engine keeps the serialized listeners here.
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Runtime listeners: a delegate field, so Instantiate does not copy them.
        Delegate m_Calls;

        protected abstract Type[] EventArgumentTypes { get; }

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

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            if (obj == null || functionName == null)
                return null;
            for (var type = obj.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                var method = type.GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, argumentTypes, null);
                if (method != null && method.ReturnType == typeof(void))
                    return method;
            }
            return null;
        }

        // Persistent listeners first, then runtime ones, like the engine. A listener that throws
        // stops the rest, as there.
        protected void InvokeAll(object[] args)
        {
            for (int i = 0; i < m_PersistentCalls.Count; i++)
            {
                var call = m_PersistentCalls[i];
                if (call.m_CallState == UnityEventCallState.Off || call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName))
                    continue;
                bool eventDefined = call.m_Mode == PersistentListenerMode.EventDefined;
                var method = GetValidMethodInfo(call.m_Target, call.m_MethodName, eventDefined ? EventArgumentTypes : Type.EmptyTypes);
                if (method != null)
                    InvokeMethod(method, call.m_Target, eventDefined ? args : null);
            }
        }

        static void InvokeMethod(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        static readonly object[] s_NoArgs = new object[0];

        public UnityEvent()
        {
        }

        protected override Type[] EventArgumentTypes
        {
            get { return Type.EmptyTypes; }
        }

        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            InvokeAll(s_NoArgs);
            var calls = (UnityAction)Calls;
            if (calls != null)
                calls();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] EventArgumentTypes
        {
            get { return new[] { typeof(T0) }; }
        }

        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
            var calls = (UnityAction<T0>)Calls;
            if (calls != null)
                calls(arg0);
        }
    }
}
