// The platform's read-only collection view and type key, declared by no part: written from their callers in 254
// (the refactoring's cross-reference collection hands out the guids of its signatures through the view; its
// external-supporter cache keys by the operation type).
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>A read-only view of a collection: it follows the collection and refuses every change.</summary>
   public class ReadOnlyCollectionWrapper<T> : ICollection<T>, IReadOnlyCollection<T>
   {
      private readonly ICollection<T> _inner;

      public ReadOnlyCollectionWrapper(ICollection<T> inner)
      {
         _inner = inner ?? throw new ArgumentNullException(nameof(inner));
      }

      public int Count => _inner.Count;

      public bool IsReadOnly => true;

      public bool Contains(T item) => _inner.Contains(item);

      public void CopyTo(T[] array, int arrayIndex) => _inner.CopyTo(array, arrayIndex);

      public IEnumerator<T> GetEnumerator() => _inner.GetEnumerator();

      IEnumerator IEnumerable.GetEnumerator() => _inner.GetEnumerator();

      public void Add(T item) => throw new NotSupportedException();

      public void Clear() => throw new NotSupportedException();

      public bool Remove(T item) => throw new NotSupportedException();
   }

   /// <summary>A read-only view of a collection of items as their base type (254's configuration lists its contexts and operations so).</summary>
   public class ReadOnlyCollectionWrapper<TBase, TItem> : ICollection<TBase>, IReadOnlyCollection<TBase> where TItem : TBase
   {
      private readonly ICollection<TItem> _inner;

      public ReadOnlyCollectionWrapper(ICollection<TItem> inner)
      {
         _inner = inner ?? throw new ArgumentNullException(nameof(inner));
      }

      public int Count => _inner.Count;

      public bool IsReadOnly => true;

      public bool Contains(TBase item) => item is TItem t && _inner.Contains(t);

      public void CopyTo(TBase[] array, int arrayIndex)
      {
         foreach (TItem item in _inner)
            array[arrayIndex++] = item;
      }

      public IEnumerator<TBase> GetEnumerator()
      {
         foreach (TItem item in _inner)
            yield return item;
      }

      IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

      public void Add(TBase item) => throw new NotSupportedException();

      public void Clear() => throw new NotSupportedException();

      public bool Remove(TBase item) => throw new NotSupportedException();
   }

   public static class ReadOnlyCollectionWrapperExtensions
   {
      public static ReadOnlyCollectionWrapper<T> ToReadOnlyCollectionWrapper<T>(this ICollection<T> items)
      {
         return new ReadOnlyCollectionWrapper<T>(items);
      }
   }

   /// <summary>A type as a sortable key (by its full name), converted explicitly from the type.</summary>
   public struct CompareableType : IComparable<CompareableType>, IEquatable<CompareableType>
   {
      public CompareableType(Type type)
      {
         Type = type;
      }

      public Type Type { get; }

      public static explicit operator CompareableType(Type type) => new CompareableType(type);

      public int CompareTo(CompareableType other) => string.CompareOrdinal(Type?.FullName, other.Type?.FullName);

      public bool Equals(CompareableType other) => Type == other.Type;

      public override bool Equals(object obj) => obj is CompareableType other && Equals(other);

      public override int GetHashCode() => Type == null ? 0 : Type.GetHashCode();
   }
}
