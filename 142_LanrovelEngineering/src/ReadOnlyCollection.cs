/*
 * Wraps a sequence as a read-only indexed collection. A given IList is kept as it is, so later
 * changes to it show through; any other sequence is copied once into a new list. Every member
 * forwards to that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Read-only view of the given elements; when they are a list, changes to it show through.
    /// </summary>
    public class ReadOnlyCollection<TElement> : IReadOnlyCollection<TElement>
    {
        private readonly IList<TElement> list;

        public ReadOnlyCollection(IEnumerable<TElement> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            // An array also passes this cast, so it is wrapped without copying.
            list = elements as IList<TElement> ?? new List<TElement>(elements);
        }

        public int Count => list.Count;

        public TElement this[int index] => list[index];

        public void CopyTo(TElement[] array, int index)
        {
            list.CopyTo(array, index);
        }

        public bool Contains(TElement item)
        {
            return list.Contains(item);
        }

        public int IndexOf(TElement item)
        {
            return list.IndexOf(item);
        }

        /// <summary>
        /// Returns a new array, so changing it leaves the wrapped list untouched.
        /// </summary>
        public TElement[] ToArray()
        {
            var array = new TElement[list.Count];
            list.CopyTo(array, 0);
            return array;
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
