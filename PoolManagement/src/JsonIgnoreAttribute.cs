using System;

/// <summary>
/// Keeps a member out of JsonSerializer's output and/or input, as the JsonIgnoreWhen flags say.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class JsonIgnoreAttribute : Attribute
{
    public JsonIgnoreWhen When;

    public JsonIgnoreAttribute(JsonIgnoreWhen when)
    {
        When = when;
    }
}
