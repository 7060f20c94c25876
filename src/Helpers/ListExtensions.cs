/*
 * Shuffles a list in place by Fisher–Yates swaps, drawing from one Random shared by all calls;
 * empty or single-item lists stay unchanged.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Helpers
{
    public static class ListExtensions
    {
        private static Random rng = new Random();

        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // k lies in 0..n, so item n may stay where it is.
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
