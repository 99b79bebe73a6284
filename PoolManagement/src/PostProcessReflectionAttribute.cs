/*
 * Base attribute that names a field through reflection and reads its value. The type comes from
 * Type or, when TypeName is set, from a lookup by name, and MemberName names the field.
 * InstanceName optionally names a public static property whose value is the instance to read from;
 * otherwise null is used, which suits static fields. The typed getters return a default value when
 * no type or member is named. Being conditional on UNITY_EDITOR, its uses are kept only where that
 * symbol is defined.
 */
using System;
using System.Reflection;

[System.Diagnostics.Conditional("UNITY_EDITOR")]
[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
public class PostProcessReflectionAttribute : Attribute
{
    public Type Type;

    public string TypeName;

    public string InstanceName;

    public string MemberName;

    Type ObtainType
    {
        get
        {
            // TypeName is resolved only in the assembly that defines RalroRoBehaviour; if the
            // name is not found, the lookup returns null.
            return string.IsNullOrEmpty(TypeName) ? this.Type : typeof(RalroRoBehaviour).Assembly.GetType(TypeName);
        }
    }

    object ObtainObject
    {
        get
        {
            return string.IsNullOrEmpty(InstanceName) ? null : this.ObtainType.GetProperty(InstanceName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null, null);
        }
    }

    protected bool HasValidTypeDef
    {
        get
        {
            // True when a member name is set and either a type name or a Type is present; it
            // doesn't check that the type or field actually exists.
            return (!string.IsNullOrEmpty(TypeName) || this.Type != null) && !string.IsNullOrEmpty(MemberName);
        }
    }

    public object ObjectValue
    {
        get
        {
            object value = null;

            if (HasValidTypeDef)
            {
                // GetField by name finds only public fields; a missing field gives null, and the
                // GetValue call then throws.
                value = this.ObtainType.GetField(MemberName).GetValue(ObtainObject);
            }

            return value;
        }
    }

    public int IntValue
    {
        get
        {
            int value = 0;

            if (HasValidTypeDef)
            {
                // Unboxing requires the field to be exactly an int; fields of other numeric types
                // throw InvalidCastException, and BoolValue has the same rule for bool.
                value = (int)this.ObtainType.GetField(MemberName).GetValue(ObtainObject);
            }

            return value;
        }
    }

    public bool BoolValue
    {
        get
        {
            bool value = false;

            if (HasValidTypeDef)
            {
                value = (bool)this.ObtainType.GetField(MemberName).GetValue(ObtainObject);
            }

            return value;
        }
    }

    public string StringValue
    {
        get
        {
            string value = null;

            if (HasValidTypeDef)
            {
                value = (string)this.ObtainType.GetField(MemberName).GetValue(ObtainObject);
            }

            return value;
        }
    }
}
