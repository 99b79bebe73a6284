using System;
using System.Collections.Generic;

/// <summary>
/// List and array helpers.
/// </summary>
public static partial class CollectionExtension
{
    /// <summary>
    /// A random element; the list must not be empty.
    /// </summary>
    public static T Random<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The first element that matches, like Dictionary.TryGetValue with a condition as key.
    /// </summary>
    public static bool TryGetValue<T>(this List<T> list, Func<T, bool> match, out T value)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (match(list[i]))
            {
                value = list[i];
                return true;
            }
        }
        value = default(T);
        return false;
    }

    /// <summary>
    /// The first element that matches, or default.
    /// </summary>
    public static T Find<T>(this T[] array, Func<T, bool> match)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (match(array[i]))
            {
                return array[i];
            }
        }
        return default(T);
    }

    /// <summary>
    /// The index of the element with the largest value (the first one on a tie), -1 when empty.
    /// </summary>
    public static int MaxIndex<T>(this T[] array, Func<T, int> value)
    {
        int index = -1;
        int max = 0;
        for (int i = 0; i < array.Length; i++)
        {
            int v = value(array[i]);
            if (index < 0 || v > max)
            {
                index = i;
                max = v;
            }
        }
        return index;
    }
}
