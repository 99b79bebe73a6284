// Stand-in for the Unity engine (UnityEngine.Events: UnityAction, UnityEvent, UnityEventBase): written from the project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    public enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Object,
        Int,
        Float,
        String,
        Bool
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
        // The engine keeps the serialized listeners here (UnityEditor.Events.UnityEventTools and
        // reflection-based helpers add to it through AddPersistentListener/RegisterPersistentListener).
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

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return index >= 0 && index < m_PersistentCalls.Count ? m_PersistentCalls[index].m_Target : null;
        }

        public string GetPersistentMethodName(int index)
        {
            return index >= 0 && index < m_PersistentCalls.Count ? m_PersistentCalls[index].m_MethodName : string.Empty;
        }

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            if (index >= 0 && index < m_PersistentCalls.Count)
                m_PersistentCalls[index].m_CallState = state;
        }

        internal void AddPersistentListener()
        {
            m_PersistentCalls.Add(new PersistentCall());
        }

        internal void RemovePersistentListener(int index)
        {
            if (index >= 0 && index < m_PersistentCalls.Count)
                m_PersistentCalls.RemoveAt(index);
        }

        // Points the persistent listener at index to a method of targetObj; a method without
        // parameters is called as Void, one taking the event's arguments as EventDefined.
        protected void RegisterPersistentListener(int index, object targetObj, MethodInfo method)
        {
            if (index < 0 || index >= m_PersistentCalls.Count || method == null)
                return;
            var call = m_PersistentCalls[index];
            call.m_Target = targetObj as Object;
            call.m_MethodName = method.Name;
            call.m_Mode = method.GetParameters().Length == 0 ? PersistentListenerMode.Void : PersistentListenerMode.EventDefined;
            call.m_CallState = UnityEventCallState.RuntimeOnly;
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

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        protected override Type[] EventArgumentTypes
        {
            get { return new[] { typeof(T0), typeof(T1) }; }
        }

        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeAll(new object[] { arg0, arg1 });
            var calls = (UnityAction<T0, T1>)Calls;
            if (calls != null)
                calls(arg0, arg1);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        protected override Type[] EventArgumentTypes
        {
            get { return new[] { typeof(T0), typeof(T1), typeof(T2) }; }
        }

        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokeAll(new object[] { arg0, arg1, arg2 });
            var calls = (UnityAction<T0, T1, T2>)Calls;
            if (calls != null)
                calls(arg0, arg1, arg2);
        }
    }
}
