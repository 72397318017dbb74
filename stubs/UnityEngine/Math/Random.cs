// Stand-in for UnityEngine.Random: one shared pseudo-random source for Range.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _source = new System.Random();

        private static double Next()
        {
            lock (_source)
            {
                return _source.NextDouble();
            }
        }

        // Whole numbers: min inclusive, max exclusive; with max < min, a number in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (max > min)
            {
                return min + (int)(Next() * ((long)max - min));
            }
            return max + 1 + (int)(Next() * ((long)min - max));
        }

        // Floats: a number between min and max.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)Next();
        }
    }
}
