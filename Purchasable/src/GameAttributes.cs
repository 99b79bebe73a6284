using System;
using UnityEngine;

/// <summary>
/// Fills a field in the editor from the object's hierarchy: where to search (SearchType), how to
/// choose (FilterType; by default a child named like the field) and the name pattern(s). Only the
/// editor reads it; at run time the fields hold what the editor stored.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class HierarchyResolveAttribute : Attribute
{
    public HierarchySerachTypeEnum SearchType;
    public HierarchyFilterTypeEnum FilterType = HierarchyFilterTypeEnum.FieldName;
    public string Pattern;
    public string[] Patterns;
    public HierarchyPatternMachTypeEnum PatternMatchType;
}

/// <summary>
/// Shows a button in the inspector that calls the method (editor only).
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ButtonAttribute : Attribute
{
}

/// <summary>
/// Lists the method as an editor action, under its own name or the given label.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class RalroRoEditorAttribute : Attribute
{
    public string Name;

    public RalroRoEditorAttribute()
    {
    }

    public RalroRoEditorAttribute(string name)
    {
        Name = name;
    }
}

/// <summary>
/// Marks a class for the project's binary serializer, like ProtoContract.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class BSContractAttribute : Attribute
{
}

/// <summary>
/// A serialized member and its field number, like ProtoMember.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class BSMemberAttribute : Attribute
{
    public int Tag;

    public BSMemberAttribute(int tag)
    {
        Tag = tag;
    }
}

/// <summary>
/// A known derived type and its number, like ProtoInclude.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class BSIncludeAttribute : Attribute
{
    public int Tag;
    public Type KnownType;

    public BSIncludeAttribute(int tag, Type knownType)
    {
        Tag = tag;
        KnownType = knownType;
    }
}

/// <summary>
/// Shows a [Flags] enum field as a multi-select mask in the inspector.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
}
