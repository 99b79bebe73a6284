/*
 * Static helpers over UnityEngine.Random: a percentage chance, coin flips, a value from one of two
 * float ranges, and an integer draw that skips excluded values.
 */
using UnityEngine;
using System.Linq;

public class RandomExtension
{
    public static bool Percentage(float percentage)
    {
        // For example, 25 returns true about a quarter of the time; zero or less is never true.
        return Random.Range(0f, 100f) < percentage;
    }

    #region PROPERTY

    //! if random value is over than .5f return true, else return false
    public static bool Boolean
    {
        get { return Random.value > .5f; }
    }

    //! if random value is over than .5f return 1, else return -1
    public static int Sign
    {
        get { return Random.value > .5f ? 1 : -1; }
    }

    public static float Union(float min, float minceil, float maxfloor, float max)
    {
        bool isFirstCorrect = min <= minceil;
        bool isSecondCorrect = maxfloor <= max;

        if (!isFirstCorrect && !isSecondCorrect)
        {
            Debug.LogError("Invalid ranges!");
            return 0f;
        }
        else if (isFirstCorrect && !isSecondCorrect)
            return Random.Range(min, minceil);
        else if (!isFirstCorrect)
            return Random.Range(maxfloor, max);
        else
        {
            // When both ranges are valid, a 50-of-100 integer draw picks one with even odds,
            // whatever their widths. When only one range is valid, only that one is used.
            bool result = Random.Range(0, 100) < 50;

            return result ? Random.Range(min, minceil) : Random.Range(maxfloor, max);
        }
    }

    public static int Exclude(int min, int max, int excludedNumber)
    {
        // The integer Random.Range excludes max. If the excluded value is min or max-1, one range
        // covers the rest. Otherwise, with min 0, max 10 and excluded 3, a coin picks [0,3) or
        // [4,10), so each side gets half the odds.
        if (min == excludedNumber)
            return Random.Range(excludedNumber + 1, max);
        else if (max == excludedNumber + 1)
            return Random.Range(min, excludedNumber);

        return RandomExtension.Boolean ? Random.Range(min, excludedNumber) : Random.Range(excludedNumber + 1, max);
    }

    public static int Exclude(int min, int max, System.Collections.Generic.List<int> excludedNumbers)
    {
        int value = 0;
        // Draws repeat until a value outside the list comes up, so at least one value in [min,
        // max) must be missing from the list for this to return.
        do
        {
            value = Random.Range(min, max);
        } while (excludedNumbers.Contains(value));

        return value;
    }

    public static int Range(int min, int max)
    {
        return Random.Range(min, max);
    }

    public static float Range(float min, float max)
    {
        return Random.Range(min, max);
    }

    #endregion
}
