/*
 * Keeps a persistable list of error entries. It is a GenericObject2 that implements
 * IList<AbstractErrorEntry> by forwarding every member to one private List. That list carries the
 * serialization key ErrorEntries and is marked for deep duplication, while the entry classes mark
 * their reaction field shallow. Order, indexing and exceptions are those of List<T>.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlleTro.Errortext_Handling
{
    [TypeGuid("{3BA0C362-D6CF-44DD-94A2-A26244E35488}")]
    [StorageVersion("2.3.0.1")]
    public class ErrorEntryList : GenericObject2, IList<AbstractErrorEntry>
    {
        [DefaultSerialization("ErrorEntries")]
        [StorageVersion("2.3.0.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<AbstractErrorEntry> _errorEntries;


        public ErrorEntryList()
            : base()
        {
            // The list starts empty, and every member below dereferences it without a null check.
            _errorEntries = new List<AbstractErrorEntry>();

        }

        /// <summary>
        /// Lookup, Contains and Remove use the entries' Equals, which is reference equality unless
        /// AbstractErrorEntry overrides it. Remove drops only the first match.
        /// </summary>
        public int IndexOf(AbstractErrorEntry item)
        {
            return _errorEntries.IndexOf(item);
        }

        public void Insert(int index, AbstractErrorEntry item)
        {
            _errorEntries.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _errorEntries.RemoveAt(index);
        }

        public AbstractErrorEntry this[int index]
        {
            get
            {
                return _errorEntries[index];
            }
            set
            {
                _errorEntries[index] = value;
            }
        }

        public void Add(AbstractErrorEntry item)
        {
            _errorEntries.Add(item);
        }

        public void Clear()
        {
            _errorEntries.Clear();
        }

        public bool Contains(AbstractErrorEntry item)
        {
            return _errorEntries.Contains(item);
        }

        public void CopyTo(AbstractErrorEntry[] array, int arrayIndex)
        {
            _errorEntries.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _errorEntries.Count; }
        }

        public bool IsReadOnly
        {
            // Every mutator forwards to the inner list, so the wrapper is always writable.
            get { return false; }
        }

        public bool Remove(AbstractErrorEntry item)
        {
            return _errorEntries.Remove(item);
        }

        /// <summary>
        /// Both enumerators come from the inner List, so changing the list during a foreach throws
        /// InvalidOperationException, as it does for List&lt;T&gt;.
        /// </summary>
        System.Collections.Generic.IEnumerator<AbstractErrorEntry> System.Collections.Generic.IEnumerable<AbstractErrorEntry>.GetEnumerator()
        {
            return _errorEntries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _errorEntries.GetEnumerator();
        }
    }
}
