using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Functions over sequences, the function first.</summary>
    public static class Fun
    {
        public static int Count<T>(IEnumerable<T> seq) { return seq.Count(); }

        public static IEnumerable<TResult> Map<T, TResult>(Func<T, TResult> func, IEnumerable<T> seq) { return seq.Select(func).ToList(); }

        /// <summary>The first element that matches, or the default.</summary>
        public static T Find<T>(Predicate<T> pred, IEnumerable<T> seq) { return seq.FirstOrDefault(x => pred(x)); }

        /// <summary>The index of the first element that matches, or -1.</summary>
        public static int FindFirstIdx<T>(Predicate<T> pred, IEnumerable<T> seq)
        {
            int i = 0;
            foreach (T x in seq)
            {
                if (pred(x))
                    return i;
                i++;
            }
            return -1;
        }

        public static T Nth<T>(int n, IEnumerable<T> seq) { return seq.ElementAt(n); }

        public static T[] ToArr<T>(this IEnumerable<T> seq) { return seq.ToArray(); }
    }
}
