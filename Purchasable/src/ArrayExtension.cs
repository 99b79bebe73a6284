using System;
using System.Collections.Generic;

/// <summary>
/// Array helpers: search from a start index, weighted random pick, shuffle.
/// </summary>
public static class ArrayExtension
{
    /// <summary>
    /// The first element from startIndex on that matches, or default.
    /// </summary>
    public static T Find<T>(this T[] array, Func<T, bool> match, int startIndex)
    {
        int index = array.FindIndex(match, startIndex);
        return index >= 0 ? array[index] : default(T);
    }

    /// <summary>
    /// The index of the first element from startIndex on that matches, or -1.
    /// </summary>
    public static int FindIndex<T>(this T[] array, Func<T, bool> match, int startIndex)
    {
        for (int i = Math.Max(0, startIndex); i < array.Length; i++)
        {
            if (match(array[i]))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A random index, each with odds in proportion to its weight: weights {0, 0, 100, 0, 0}
    /// always give 2, {1, 3} give 1 three times out of four. Negative weights count as 0. When no
    /// weight is above 0, every index is equally likely.
    /// </summary>
    public static int RandomIndexByWeight(this IList<int> weights)
    {
        int total = 0;
        for (int i = 0; i < weights.Count; i++)
        {
            total += Math.Max(0, weights[i]);
        }
        if (total <= 0)
        {
            return UnityEngine.Random.Range(0, weights.Count);
        }

        int pick = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Count; i++)
        {
            int weight = Math.Max(0, weights[i]);
            if (pick < weight)
            {
                return i;
            }
            pick -= weight;
        }
        return weights.Count - 1;
    }

    /// <summary>
    /// Shuffles, in place, count elements starting at index start (count 0 or less: all from start
    /// to the end) and returns the same array. Elements before start stay where they are.
    /// </summary>
    public static int[] Randomize(this int[] array, int count, int start)
    {
        int end = count > 0 ? Math.Min(array.Length, start + count) : array.Length;
        Shuffle(array, Math.Max(0, start), end);
        return array;
    }

    /// <summary>
    /// Refills the list with the count values start, start + 1, ... in random order:
    /// Randomize(10, 0) gives the numbers 0 to 9 shuffled.
    /// </summary>
    public static List<int> Randomize(this List<int> list, int count, int start)
    {
        list.Clear();
        for (int i = 0; i < count; i++)
        {
            list.Add(start + i);
        }
        Shuffle(list, 0, list.Count);
        return list;
    }

    /// <summary>
    /// Fisher-Yates shuffle of the elements in [from, to).
    /// </summary>
    static void Shuffle(IList<int> values, int from, int to)
    {
        for (int i = to - 1; i > from; i--)
        {
            int j = UnityEngine.Random.Range(from, i + 1);
            int tmp = values[i];
            values[i] = values[j];
            values[j] = tmp;
        }
    }
}
