using UnityEngine;

namespace RalroRo.Helpers
{
    /// <summary>
    /// Interpolation and rounding helpers used by the UI animations and the game's counters.
    /// </summary>
    public static class MathfHelper
    {
        /// <summary>
        /// Eased lerp from a to b: a Hermite (smoothstep) curve on t, clamped to 0..1. overshoot
        /// adds a bump past the curve in its second half, as a share of the distance, for a pop;
        /// 0 gives the plain eased curve. Both ends are exact: t 0 gives a, t 1 gives b.
        /// </summary>
        public static float Herp(float a, float b, float t, float overshoot = 0f)
        {
            t = Mathf.Clamp01(t);
            float eased = t * t * (3f - 2f * t);
            eased += overshoot * Mathf.Sin(t * Mathf.PI) * t;
            return a + (b - a) * eased;
        }

        /// <summary>
        /// True when a and b are equal once rounded to the given number of decimals.
        /// </summary>
        public static bool ApproximatelyScale(float a, float b, int decimals)
        {
            return RoundToPrecision(a, decimals) == RoundToPrecision(b, decimals);
        }

        public static float RoundToPrecision(float value, int decimals)
        {
            return (float)System.Math.Round(value, decimals);
        }

        /// <summary>
        /// Where value lies between min and max: min gives 0, max gives 1, clamped to 0..1.
        /// </summary>
        public static float Percentage(float value, float min, float max)
        {
            if (Mathf.Approximately(min, max))
            {
                return 0f;
            }
            return Mathf.Clamp01((value - min) / (max - min));
        }

        /// <summary>
        /// Clamps value between the two limits, in either order.
        /// </summary>
        public static float MinMax(float value, float limit1, float limit2)
        {
            return Mathf.Clamp(value, Mathf.Min(limit1, limit2), Mathf.Max(limit1, limit2));
        }

        /// <summary>
        /// Clamped lerp of whole numbers, rounded to the nearest.
        /// </summary>
        public static int Lerp(int a, int b, float t)
        {
            return LerpUnClamped(a, b, Mathf.Clamp01(t));
        }

        public static float LerpUnClamped(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static int LerpUnClamped(int a, int b, float t)
        {
            return (int)System.Math.Round(a + (double)(b - a) * t);
        }

        public static long LerpUnClamped(long a, long b, float t)
        {
            return (long)System.Math.Round(a + (double)(b - a) * t);
        }
    }
}
