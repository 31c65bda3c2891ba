using System;

namespace com.cyvonex.Shared.Utilities.Math
{
    /// <summary>
    /// The random number source shared by the server parts
    /// </summary>
    public static class RandomGenerator
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// A random integer from min (inclusive) to max (exclusive); min when max is not above min
        /// </summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;

            lock (_random)
                return _random.Next(min, max);
        }
    }
}
