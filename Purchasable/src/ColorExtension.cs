using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorExtension
{
    /// <summary>
    /// The same colour with alpha a, e.g. for fading: `image.color = image.color.SetAlpha(0f)`.
    /// </summary>
    public static Color SetAlpha(this Color color, float a)
    {
        color.a = a;
        return color;
    }
}
