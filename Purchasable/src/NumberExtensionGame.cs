using System.Globalization;

/// <summary>
/// The game's number helpers: cached int text and int bit sets (bit n stands for index n, e.g.
/// an arrow, a path or a tutorial).
/// </summary>
public static partial class NumberExtension
{
    const int CachedStringCount = 1024;

    static readonly string[] s_IntStrings = new string[CachedStringCount];

    /// <summary>
    /// The same text as ToString(); the texts of 0..1023 are made once and reused, so counters
    /// and labels that refresh every frame make no new strings.
    /// </summary>
    public static string ToStringFast(this int value)
    {
        if (value >= 0 && value < CachedStringCount)
        {
            return s_IntStrings[value] ?? (s_IntStrings[value] = value.ToString());
        }
        return value.ToString();
    }

    /// <summary>
    /// The value with bit `bit` set: 0.AddBit(2) is 4.
    /// </summary>
    public static int AddBit(this int value, int bit)
    {
        return value | (1 << bit);
    }

    /// <summary>
    /// The value with bit `bit` cleared.
    /// </summary>
    public static int RemoveBit(this int value, int bit)
    {
        return value & ~(1 << bit);
    }

    public static bool HasBit(this int value, int bit)
    {
        return (value & (1 << bit)) != 0;
    }

    /// <summary>
    /// The index of one of the set bits, each equally likely: 0b10100 gives 2 or 4. With no bit
    /// set it gives 0.
    /// </summary>
    public static int RandomBit(this int value)
    {
        int count = 0;
        for (int i = 0; i < 32; i++)
        {
            if (value.HasBit(i))
            {
                count++;
            }
        }
        if (count == 0)
        {
            return 0;
        }

        int pick = UnityEngine.Random.Range(0, count);
        for (int i = 0; i < 32; i++)
        {
            if (value.HasBit(i))
            {
                if (pick == 0)
                {
                    return i;
                }
                pick--;
            }
        }
        return 0;
    }

    /// <summary>
    /// The integer the text holds (surrounding white space allowed); 0 for null or text that is
    /// not an integer.
    /// </summary>
    public static int ToInt32(this string text)
    {
        int value;
        return text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }
}
