using UnityEngine;
using System.Diagnostics;
using System;

namespace CallbackManagement
{
    /// <summary>
    /// The specified class will be compiled to cache class and to invokable class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    [Conditional("UNITY_EDITOR")]
    public class CompileInternalClassAttribute : Attribute
    {
        /// <summary>
        /// This attribute is only emitted in editor builds. UsesTime is false unless the
        /// three-argument constructor sets it.
        /// </summary>
        public bool UsesTime;
        /// <summary>
        /// The Name of the worker which will be called to invoke.
        /// </summary>
        public string WorkerName;
        /// <summary>
        /// The way the class will be invoked.
        /// </summary>
        public InvokeTypeEnum InvokeType;
        public CompileInternalClassAttribute(string workerName, InvokeTypeEnum invokeType)
        {
            WorkerName = workerName;
            InvokeType = invokeType;
        }

        public CompileInternalClassAttribute(string workerName, InvokeTypeEnum invokeType, bool usesDeltaTime)
        {
            WorkerName = workerName;
            InvokeType = invokeType;
            UsesTime = usesDeltaTime;
        }
    }
}
