/*
 * Class attribute that is active when a reflected member, read through the base class, is true, or
 * when Value is set and equals that member's value.
 */
using System;
using RalroRo;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]

public class PostProcessClassAttribute : PostProcessReflectionAttribute
{
    public object Value;

    public bool ForceClear;

    public bool IsActive
    {
        get
        {
            if (!HasValidTypeDef)
                return false;

            return Value == null ? BoolValue : object.Equals(ObjectValue, Value);
        }
    }
}
