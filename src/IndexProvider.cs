using System;

namespace Launcher
{
    internal sealed class IndexProvider
    {
        public IndexProvider()
        {

        }

        /// <summary>
        /// One Random is shared by the whole process. Random is not thread-safe, so callers on
        /// several threads need their own locking.
        /// </summary>
        static Random random = new Random();

        internal static int Next(int a)
        {
            return random.Next(a);
        }
        internal static int Next(int a, int b)
        {
            return random.Next(a, b);
        }
        internal static double NextDouble()
        {
            return random.NextDouble();
        }
        internal static void NextBytes(byte[] a)
        {
            random.NextBytes(a);
        }
    }
}
