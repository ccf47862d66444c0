/*
 * A list that wraps a List<T> and adds a current-index marker. Every list operation forwards to
 * the inner list unchanged. CurrentIndex is a separate integer that no list operation reads or
 * adjusts. After Insert, RemoveAt, Remove or Clear, callers must update it themselves or it may
 * point at a different item or past the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// List that holds an additional current index.
    /// The index is invalid while it is negative.
    /// </summary>
    /// <typeparam name="T">Type of list items.</typeparam>
    public class ManagedList<T> : IList<T>
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so all members act on the same
        /// storage.
        /// </summary>
        private readonly List<T> itemList;
        private int currentIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        public ManagedList()
        {
            // -1 marks that no item is current.
            CurrentIndex = -1;
            itemList = new List<T>();
        }

        #region Implementation of ManagedList
        public bool HasCurrentIndex
        {
            // Any value of 0 or more counts as set, even one at or beyond Count.
            get { return CurrentIndex > -1; }
        }

        public int CurrentIndex
        {
            get { return currentIndex; }
            set { currentIndex = value; }
        }
        #endregion

        #region Implementation of IList<T>

        public int IndexOf(T item)
        {
            return itemList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            itemList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            // The index is not shifted; removing an item before CurrentIndex makes it refer to the
            // next item.
            itemList.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return itemList[index]; }
            set { itemList[index] = value; }
        }
        #endregion

        #region Implementation of ICollection<T>

        public void Add(T item)
        {
            itemList.Add(item);
        }

        public void Clear()
        {
            // CurrentIndex keeps its old value after the list is emptied.
            itemList.Clear();
        }

        public bool Contains(T item)
        {
            return itemList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            itemList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return itemList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            return itemList.Remove(item);
        }
        #endregion

        #region Implementation of IEnumerable<T>

        public IEnumerator<T> GetEnumerator()
        {
            return itemList.GetEnumerator();
        }

        #endregion

        #region Implementation of IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return itemList.GetEnumerator();
        }

        #endregion

        #region Implementation of List<T>

        public void AddRange(IEnumerable<T> items)
        {
            itemList.AddRange(items);
        }

        public ReadOnlyCollection<T> AsReadOnly2()
        {
            // Returns a read-only wrapper over the live inner list, so later changes through this
            // ManagedList show through it.
            return itemList.AsReadOnly();
        }

        public ReadOnlyCollection<T> GetReadOnlyRange(int index, int count)
        {
            // GetRange copies the items, so the result is a snapshot; an index or count outside
            // the list throws.
            return itemList.GetRange(index, count).AsReadOnly();
        }
        #endregion
    }
}
