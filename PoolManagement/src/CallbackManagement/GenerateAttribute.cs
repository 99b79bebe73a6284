/*
 * Tags a field or property with an integer Order. Because of Conditional("UNITY_EDITOR"), the
 * attribute is only emitted where that symbol is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System;

namespace CallbackManagement
{
    [AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    [Conditional("UNITY_EDITOR")]
    public class GenerateAttribute : Attribute
    {
        public int Order;
        public GenerateAttribute(int order)
        {
            Order = order;
        }
    }
}
