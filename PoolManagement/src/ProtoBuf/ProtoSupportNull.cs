/*
 * Marker attribute for fields and properties; it holds no data and derives from Unity's
 * PropertyAttribute.
 */
namespace ProtoBuf
{
    using System;
    using UnityEngine;

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ProtoSupportNull : PropertyAttribute
    {
        public ProtoSupportNull()
        {
        }
    }
}
