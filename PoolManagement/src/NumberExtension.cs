using System;

/// <summary>
/// Number helpers.
/// </summary>
public static partial class NumberExtension
{
    /// <summary>
    /// The next value, wrapping to 0 after ceil: with ceil 2 it counts 0, 1, 2, 0...
    /// </summary>
    public static int IncrementCeil(this int value, int ceil)
    {
        value++;
        return value > ceil ? 0 : value;
    }

    /// <summary>
    /// Maps 0..1 to a byte 0..255 in equal steps; values outside are clamped.
    /// </summary>
    public static byte FloatToByte(this double value)
    {
        return (byte)Math.Max(0, Math.Min(255, (int)Math.Floor(value * 256)));
    }
}
