/*
 * Extension methods on System.Random: NextFloat narrows NextDouble to float, and NextByte passes
 * NextDouble through FloatToByte.
 */
namespace ProceduralPalette
{
    using System;

    public static class RandomExtensions
    {
        public static int NextByte(this Random random)
        {
            return random.NextDouble().FloatToByte();
        }

        public static float NextFloat(this Random random)
        {
            return (float)random.NextDouble();
        }
    }
}
