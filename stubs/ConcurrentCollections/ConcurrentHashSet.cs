// Stand-in for the ConcurrentCollections library's ConcurrentHashSet<T> (not served by the registry):
// a thread-safe set with the members the deployment parts call, kept in a ConcurrentDictionary.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ConcurrentCollections
{
    public class ConcurrentHashSet<T> : ICollection<T>, IReadOnlyCollection<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items;

        public ConcurrentHashSet() : this(EqualityComparer<T>.Default)
        {
        }

        public ConcurrentHashSet(IEqualityComparer<T> comparer)
        {
            _items = new ConcurrentDictionary<T, byte>(comparer ?? EqualityComparer<T>.Default);
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        /// <summary>Adds the item; false when it was there already.</summary>
        public bool Add(T item) => _items.TryAdd(item, 0);

        void ICollection<T>.Add(T item) => Add(item);

        public bool TryRemove(T item) => _items.TryRemove(item, out _);

        bool ICollection<T>.Remove(T item) => TryRemove(item);

        public bool Contains(T item) => _items.ContainsKey(item);

        public void Clear() => _items.Clear();

        public void CopyTo(T[] array, int arrayIndex) => _items.Keys.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => _items.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
