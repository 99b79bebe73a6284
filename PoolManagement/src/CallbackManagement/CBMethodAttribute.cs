using UnityEngine;
using System.Diagnostics;
using System;

namespace CallbackManagement
{
    /// <summary>
    /// Because of Conditional("UNITY_EDITOR"), this attribute is only emitted in editor builds, so
    /// it is only for editor-time tools.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    [Conditional("UNITY_EDITOR")]
    public class CBMethodAttribute : Attribute
    {
        /// <summary>
        /// <para> When set to false, it will not create any tagMethodToken. Can be used to ignore/disable certain methods inside the auto generated class. </para>
        /// </summary>
        public bool CreateToken = true;
        public CBMethodAttribute() { CreateToken = true; }
        public CBMethodAttribute(bool createToken) { CreateToken = createToken; }
    }
}
