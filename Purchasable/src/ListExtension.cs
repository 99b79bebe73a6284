using System;
using System.Collections.Generic;

/// <summary>
/// List helpers for files that do without System.Linq; where a file has both, these win because
/// they take a List.
/// </summary>
public static class ListExtension
{
    /// <summary>
    /// The last element, or default when the list is empty.
    /// </summary>
    public static T LastOrDefault<T>(this List<T> list)
    {
        return list.Count > 0 ? list[list.Count - 1] : default(T);
    }

    /// <summary>
    /// Removes the last count elements (all of them when the list is shorter).
    /// </summary>
    public static void RemoveLast<T>(this List<T> list, int count)
    {
        count = Math.Min(count, list.Count);
        if (count > 0)
        {
            list.RemoveRange(list.Count - count, count);
        }
    }

    /// <summary>
    /// The element with the largest value (the first one on a tie), or default (null) when the
    /// list is empty. MaxValue(p => -p.Count) gives the element with the smallest Count.
    /// </summary>
    public static T MaxValue<T>(this List<T> list, Func<T, int> value)
    {
        T best = default(T);
        int max = 0;
        for (int i = 0; i < list.Count; i++)
        {
            int v = value(list[i]);
            if (i == 0 || v > max)
            {
                best = list[i];
                max = v;
            }
        }
        return best;
    }
}
