using System;

/// <summary>
/// Marks a private field (or a property) that JsonSerializer writes and reads, like a public field.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class JsonSerializeAttribute : Attribute
{
}
