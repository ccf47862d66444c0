using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate TResult Fun1<T, TResult>(T arg);

    public delegate TResult Fun2<T1, T2, TResult>(T1 arg1, T2 arg2);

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

        /// <summary>The results in a list; the sample value only names the result type.</summary>
        public static IEnumerable<TResult> Map<T, TResult>(Fun1<T, TResult> func, TResult sample, IEnumerable<T> seq) { return seq.Select(x => func(x)).ToList(); }

        /// <summary>The first sequence, then the second.</summary>
        public static IEnumerable<T> Join<T>(IEnumerable<T> first, IEnumerable<T> second) { return first.Concat(second); }

        /// <summary>The sequences one after another.</summary>
        public static IEnumerable<T> Join<T>(IEnumerable<IEnumerable<T>> seqs) { return seqs.SelectMany(seq => seq); }

        /// <summary>The given values as a sequence.</summary>
        public static IEnumerable<T> Tuple<T>(params T[] items) { return items; }

        /// <summary>The pairs of elements at the same index, as long as both sequences last.</summary>
        public static IEnumerable<Pair<T1, T2>> Zip<T1, T2>(IEnumerable<T1> first, IEnumerable<T2> second) { return first.Zip(second, (a, b) => new Pair<T1, T2>(a, b)); }

        /// <summary>nCount numbers from nStart on, nStep apart.</summary>
        public static IList<int> SeqI(int nStart, int nStep, int nCount) { return Enumerable.Range(0, nCount).Select(i => nStart + i * nStep).ToList(); }

        public static IEnumerable<T> Cast<T>(System.Collections.IEnumerable seq) { return seq.Cast<T>(); }

        /// <summary>Folds the elements from the left, starting with the first; an empty sequence throws.</summary>
        public static T Foldl1<T>(IEnumerable<T> seq, Fun2<T, T, T> func) { return seq.Aggregate((acc, x) => func(acc, x)); }
    }
}
