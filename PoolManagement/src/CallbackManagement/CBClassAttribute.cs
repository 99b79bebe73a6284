using UnityEngine;
using System.Diagnostics;
using System;

namespace CallbackManagement
{
    /// <summary>
    /// This attribute is only emitted in editor builds. It marks a class for generated callback
    /// code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [Conditional("UNITY_EDITOR")]
    public class CBClassAttribute : Attribute
    {
        /// <summary>
        /// <para> When set to true, it will generate OnDisable method inside the CB class. When false, You will need to manually call thisToken.UnregisterCallback() on OnDisable method.</para>
        /// </summary>
        public bool GenerateOnDisableMethod = true;
        public string[] GenericTypeParams;
        public string[] GetGenericTypeParams
        {
            get
            {
                // If no type parameter names are given, the names "T" and "W" are used.
                return GenericTypeParams != null ? GenericTypeParams : new string[] { "T", "W" };
            }
        }
    }
}
