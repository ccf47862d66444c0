using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// The platform's list type.
   /// </summary>
   public class LList<T> : List<T>
   {
      public LList() { }
      public LList(int capacity) : base(capacity) { }
      public LList(IEnumerable<T> collection) : base(collection) { }
   }

   /// <summary>
   /// The platform's dictionary type.
   /// </summary>
   public class LDictionary<TKey, TValue> : Dictionary<TKey, TValue>
   {
      public LDictionary() { }
      public LDictionary(int capacity) : base(capacity) { }
      public LDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
      public LDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }
      public LDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
   }

   /// <summary>
   /// The platform's hash set type.
   /// </summary>
   public class LHashSet<T> : HashSet<T>
   {
      public LHashSet() { }
      public LHashSet(IEnumerable<T> collection) : base(collection) { }
      public LHashSet(IEqualityComparer<T> comparer) : base(comparer) { }
      public LHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer) : base(collection, comparer) { }
   }

   /// <summary>
   /// The platform's queue type.
   /// </summary>
   public class LQueue<T> : Queue<T>
   {
      public LQueue() { }
      public LQueue(IEnumerable<T> collection) : base(collection) { }
   }

   /// <summary>
   /// The platform's sorted list type.
   /// </summary>
   public class LSortedList<TKey, TValue> : SortedList<TKey, TValue>
   {
      public LSortedList() { }
   }

   /// <summary>
   /// The platform's stack type.
   /// </summary>
   [DebuggerTypeProxy(typeof(LStackDebugView<>))]
   public class LStack<T> : Stack<T>
   {
      public LStack() { }

      public LStack(IEnumerable<T> collection) : base(collection) { }
   }
}

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Extensions of the platform's collections.
   /// </summary>
   public static class LCollectionExtensions
   {
      /// <summary>
      /// Returns a read-only view of the items.
      /// </summary>
      public static IList<T> ToReadonlyList<T>(this IEnumerable<T> items)
      {
         return new System.Collections.ObjectModel.ReadOnlyCollection<T>(items as IList<T> ?? new List<T>(items));
      }

      /// <summary>
      /// Returns a read-only list of the items as their base type (the GVL editor's compare nodes, 238).
      /// </summary>
      public static IList<TResult> ToReadonlyList<TResult, TSource>(this IEnumerable<TSource> items) where TSource : TResult
      {
         var result = new List<TResult>();
         foreach (TSource item in items)
            result.Add(item);
         return result.AsReadOnly();
      }

      /// <summary>
      /// Copies the items into a new platform list.
      /// </summary>
      public static LList<T> ToLList<T>(this IEnumerable<T> items)
      {
         return new LList<T>(items);
      }

      /// <summary>
      /// Copies the items into a new platform dictionary, keyed and valued by the given selectors.
      /// </summary>
      public static LDictionary<TKey, TValue> ToLDictionary<T, TKey, TValue>(this IEnumerable<T> items, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
      {
         var dictionary = new LDictionary<TKey, TValue>();
         foreach (T item in items)
            dictionary.Add(keySelector(item), valueSelector(item));
         return dictionary;
      }

      /// <summary>
      /// Adds the items to the collection (a list, or a dictionary taking the entries of another).
      /// </summary>
      public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
      {
         foreach (T item in items)
            collection.Add(item);
      }

      /// <summary>
      /// The items of both sequences; a null sequence counts as empty.
      /// </summary>
      public static IEnumerable<T> ConcatNullable<T>(this IEnumerable<T> first, IEnumerable<T> second)
      {
         return (first ?? Enumerable.Empty<T>()).Concat(second ?? Enumerable.Empty<T>());
      }
   }
}
