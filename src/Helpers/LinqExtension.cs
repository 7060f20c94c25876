/*
 * Runs an action on every item; a null source or action throws NullReferenceException before any
 * item is visited.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Helpers
{
    public static class LinqExtension
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (null == source)
                throw new NullReferenceException("source");
            if (null == action)
                throw new NullReferenceException("action");

            foreach (var item in source)
                action(item);
        }
    }
}
