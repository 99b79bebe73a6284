using System;
using UnityEngine;

/// <summary>
/// A category id of up to four levels packed into one int, one byte a level. The top level is a
/// small number (1 to 255) in the lowest byte; child i of an id sets the next free byte to i + 1.
/// So Kill = 2, Kill[0] = 2 + (1 &lt;&lt; 8), Kill[0][1] = 2 + (1 &lt;&lt; 8) + (2 &lt;&lt; 16). An id converts
/// to and from int both ways, so it is stored and used as a dictionary key as its int.
/// </summary>
[Serializable]
public struct ID4
{
    public const int MaxDepth = 4;
    public const int MaxChildIndex = 254;

    private readonly int value;

    public ID4(int value)
    {
        this.value = value;
    }

    /// <summary>
    /// Number of levels in use: 0 for the empty id, 1 for a top-level id, up to 4.
    /// </summary>
    public int Depth
    {
        get
        {
            int depth = 0;
            uint v = (uint)value;
            while (depth < MaxDepth && ((v >> (8 * depth)) & 0xFF) != 0)
            {
                depth++;
            }
            return depth;
        }
    }

    public ID4 this[int index]
    {
        get
        {
            int depth = Depth;
            if (depth == 0 || depth >= MaxDepth)
                throw new InvalidOperationException("ID4 " + value + " can have no child.");
            if (index < 0 || index > MaxChildIndex)
                throw new ArgumentOutOfRangeException("index");
            return new ID4(value | ((index + 1) << (8 * depth)));
        }
    }

    public bool hasSuper
    {
        get { return Depth > 1; }
    }

    /// <summary>
    /// The parent id: this id without its last level.
    /// </summary>
    public ID4 super
    {
        get
        {
            int depth = Depth;
            if (depth <= 1)
                return new ID4(0);
            return new ID4((int)((uint)value & ~(0xFFu << (8 * (depth - 1)))));
        }
    }

    public static implicit operator ID4(int value)
    {
        return new ID4(value);
    }

    public static implicit operator int(ID4 id)
    {
        return id.value;
    }

    public override bool Equals(object obj)
    {
        return obj is ID4 && ((ID4)obj).value == value;
    }

    public override int GetHashCode()
    {
        return value;
    }

    public override string ToString()
    {
        return value.ToString();
    }
}

/// <summary>
/// Marks an int field that holds an ID4; BaseType is the class whose static ID4 fields name the
/// ids (for example AchievementCategoryType), used by the inspector to offer them by name.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ID4Attribute : PropertyAttribute
{
    public Type BaseType;
}
