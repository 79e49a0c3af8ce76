/*
 * Wraps one static System.Random shared by every caller, so all draws come from a single sequence
 * seeded once when the type initializes.
 */
using System;

namespace Launcher
{
    internal sealed class IndexProvider
    {
        public IndexProvider()
        {

        }

        static Random random = new Random();

        internal static int Next(int maxValue)
        {
            return random.Next(maxValue);
        }
        /// <summary>
        /// Upper bounds are exclusive, so Next(1, 4) returns 1, 2 or 3.
        /// </summary>
        internal static int Next(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }
        internal static double NextDouble()
        {
            return random.NextDouble();
        }
        internal static void NextBytes(byte[] buffer)
        {
            random.NextBytes(buffer);
        }
    }
}
