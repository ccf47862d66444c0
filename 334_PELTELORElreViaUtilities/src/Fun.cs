using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate TResult Fun1<T, TResult>(T arg);

    public delegate TResult Fun2<T1, T2, TResult>(T1 arg1, T2 arg2);

    /// <summary>Functions over sequences, the function first.</summary>
    public static partial class Fun
    {
        public static int Count<T>(IEnumerable<T> seq) { return seq.Count(); }

        /// <summary>The index of the first element of the array equal to the value; -1 where none is.</summary>
        public static int FindFirstEqIdx<T>(T value, T[] array) { return array == null ? -1 : Array.FindIndex(array, x => EqualityComparer<T>.Default.Equals(x, value)); }

        /// <summary>Sorts the array in place by its elements' own order; equal elements keep their order.</summary>
        public static void StableSort<T>(T[] array) { Array.Copy(array.OrderBy(x => x, Comparer<T>.Default).ToArray(), array, array.Length); }

        public static IEnumerable<TResult> Map<T, TResult>(Fun1<T, TResult> func, IEnumerable<T> seq) { return seq.Select(x => func(x)).ToList(); }

        /// <summary>The first element that matches, or the default.</summary>
        public static T Find<T>(Fun1<T, bool> pred, IEnumerable<T> seq) { return seq.FirstOrDefault(x => pred(x)); }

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

        /// <summary>The elements that match, in a list.</summary>
        public static IEnumerable<T> Filter<T>(Fun1<T, bool> pred, IEnumerable<T> seq) { return seq.Where(x => pred(x)).ToList(); }

        /// <summary>A predicate that holds where both hold (the second is not asked where the first fails).</summary>
        public static Fun1<T, bool> And<T>(Fun1<T, bool> pred1, Fun1<T, bool> pred2) { return x => pred1(x) && pred2(x); }

        /// <summary>The function with its first argument fixed.</summary>
        public static Fun1<T2, TResult> Bind1st<T1, T2, TResult>(Fun2<T1, T2, TResult> func, T1 arg1) { return arg2 => func(arg1, arg2); }

        public static Pair<T1, T2> Pair<T1, T2>(T1 first, T2 second) { return new Pair<T1, T2>(first, second); }

        /// <summary>The elements in reverse order, in a list.</summary>
        public static IEnumerable<T> Reversed<T>(this IEnumerable<T> seq) { return seq.Reverse().ToList(); }

        public static bool IsEmpty<T>(IEnumerable<T> seq) { return !seq.Any(); }

        /// <summary>The distinct values, each where it first comes.</summary>
        public static ICollection<T> Unique<T>(IEnumerable<T> seq) { return seq.Distinct().ToList(); }

        /// <summary>The values sorted by the comparison; equal values keep their order.</summary>
        public static IList<T> Sorted<T>(Comparison<T> comparison, IEnumerable<T> seq) { return seq.OrderBy(x => x, Comparer<T>.Create(comparison)).ToList(); }

        /// <summary>Whether a value satisfies the predicate.</summary>
        public static bool Exists<T>(IEnumerable<T> seq, Fun1<T, bool> pred) { return seq.Any(x => pred(x)); }

        /// <summary>The first element; an empty sequence throws.</summary>
        public static T First<T>(IEnumerable<T> seq) { return seq.First(); }

        /// <summary>The last element; an empty sequence throws.</summary>
        public static T Last<T>(IEnumerable<T> seq) { return seq.Last(); }

        /// <summary>The value, then next of it, then next of that, up to the first null (a null value gives nothing).</summary>
        public static IEnumerable<T> IterateNull<T>(T start, Fun1<T, T> next) where T : class
        {
            List<T> values = new List<T>();
            for (T value = start; value != null; value = next(value))
                values.Add(value);
            return values;
        }

        /// <summary>The root and all below it, depth first, each before its children.</summary>
        public static IEnumerable<T> DFS<T>(T root, Fun1<T, IEnumerable<T>> children)
        {
            List<T> values = new List<T>();
            Stack<T> work = new Stack<T>();
            work.Push(root);
            while (work.Count > 0)
            {
                T value = work.Pop();
                values.Add(value);
                foreach (T child in children(value).Reverse())
                    work.Push(child);
            }
            return values;
        }
    }
}
