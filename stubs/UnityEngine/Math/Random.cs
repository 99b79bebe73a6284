// Stand-in for the Unity engine (UnityEngine.Random): written from the project's callers.
using System;

namespace UnityEngine
{
    // One shared generator, backed by System.Random.
    public static class Random
    {
        private static System.Random generator = new System.Random();

        // 0 to 1, both inclusive.
        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }

        // Both ends inclusive; the ends may be given in either order.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // min inclusive, max exclusive; equal ends give min, and max below min gives (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            if (maxExclusive > minInclusive)
                return generator.Next(minInclusive, maxExclusive);
            return maxExclusive + 1 + generator.Next(0, minInclusive - maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
