/*
 * Declares PreloadAttribute, which tags a class with an Order that defaults to 0, and
 * PreProcessClassBase, whose subclasses can list ManifestReplaces as key and value pairs; the
 * default of null means there are none.
 */
using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;

[AttributeUsage(AttributeTargets.Class)]
[System.Diagnostics.Conditional("UNITY_EDITOR")]
public class PreloadAttribute : Attribute
{
	public int Order = 0;
}

public abstract class PreProcessClassBase
{
    public class ObjectEntry
    {
        public object Key;
        public object Value;
        public string KeyString
        {
            get
            {
                // The cast throws if Key holds anything other than a string or null; ValueString
                // follows the same rule.
                return (string)Key;
            }
        }
        public string ValueString
        {
            get
            {
                return (string)Value;


            }
        }
    }

    public virtual List<ObjectEntry> ManifestReplaces { get { return null; } }
}
