/*
 * Holds ARGB channels in the 0–255 range with cached hue, saturation and brightness that
 * RecalculateHSL derives, and converts to a Unity Color by dividing each channel by 255. Changing
 * a channel afterwards leaves the cached values stale until RecalculateHSL is called again.
 */
using UnityEngine;

public struct ByteColor
{
    public int A, R, G, B;
    public float H, S, L;

    public ByteColor(int A, int R, int G, int B)
    {
        this.A = A;
        this.R = R;
        this.G = G;
        this.B = B;
        H = S = L = 0;
        RecalculateHSL();
    }

    public static ByteColor FromArgb(int A, int R, int G, int B)
    {
        return new ByteColor(A, R, G, B);
    }

    public static ByteColor FromArgb(int R, int G, int B)
    {
        return new ByteColor(255, R, G, B);
    }

    public float GetHue()
    {
        return H;
    }

    public float GetSaturation()
    {
        return S;
    }

    public float GetBrightness()
    {
        return L;
    }

    public void RecalculateHSL()
    {
        H = 0;
        S = 0;
        L = 0;

        float
            r = (R / 255f),
            g = (G / 255f),
            b = (B / 255f),
            max = Mathf.Max(r, Mathf.Max(g, b)),
            min = Mathf.Min(r, Mathf.Min(g, b));
        // Black leaves hue, saturation and brightness all at zero.
        if (max <= 0)
        {
            return;
        }
        float
            delta = max - min;
        if (max > min)
        {
            if (g == max)
            {
                H = ((b - r) / delta) * 60 + 120;
            }
            else if (b == max)
            {
                H = ((r - g) / delta) * 60 + 240;
            }
            else if (b > g)
            {
                // Red is the maximum here and the offset is negative, so adding 360 keeps the hue
                // in range.
                H = ((g - b) / delta) * 60 + 360;
            }
            else
            {
                H = ((g - b) / delta) * 60;
            }
            if (H < 0)
            {
                H = H + 360;
            }
        }
        else
        {
            H = 0;
        }
        // Scales degrees by 1/360 into 0..1. Example for pure green (0,255,0): H = 0·60 + 120 =
        // 120, which becomes 0.333, with S = 1 and L = 1.
        H = H * 0.002777777777777778f;
        S = (delta / max) * 1;
        // L is the largest channel, which is the HSV value, not the midpoint of max and min.
        L = max;
    }

    public static implicit operator Color(ByteColor byteColor)
    {
        return new Color(byteColor.R / 255f, byteColor.G / 255f, byteColor.B / 255f, byteColor.A / 255f);
    }
}
