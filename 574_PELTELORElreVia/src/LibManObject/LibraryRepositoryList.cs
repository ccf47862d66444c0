/*
 * Wraps a list of repositories so that every add, insert, replace, remove and move runs the
 * OnChange callback afterwards. Replacing, removing or clearing first throws
 * InvalidOperationException if an affected repository's Editable is false, while adding, inserting
 * and moving skip that check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.LibraryManagerObject;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class LibraryRepositoryList : IRepositoryList
    {
        /// <summary>
        /// Own copy of the repositories passed in, so later changes to the source sequence do not
        /// reach this list.
        /// </summary>
        private readonly List<IManagedLibraryRepository6> _list;
        /// <summary>
        /// Invoked after each successful change; null means no callback.
        /// </summary>
        internal Action OnChange;

        public LibraryRepositoryList(IEnumerable<IManagedLibraryRepository6> repos)
        {
            _list = new List<IManagedLibraryRepository6>(repos);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private static void CheckModifably(IManagedLibraryRepository6 repo)
        {
            if (!repo.Editable)
            {
                throw new InvalidOperationException("Item can not be modified");
            }
        }
        #region IList<IManagedLibraryRepository6> Members

        public IManagedLibraryRepository6 this[int index]
        {
            get { return _list[index]; }
            set
            {
                // The check is made on the repository being replaced, not on the new value.
                CheckModifably(_list[index]);
                _list[index] = value;
                OnChange?.Invoke();
            }
        }

        public int Count => _list.Count;

        public bool IsReadOnly => false;

        public void Add(IManagedLibraryRepository6 item)
        {
            _list.Add(item);
            OnChange?.Invoke();
        }

        /// <summary>
        /// All repositories are checked before any removal, so one non-editable repository leaves
        /// the list unchanged.
        /// </summary>
        public void Clear()
        {
            foreach (var r in _list)
            {
                CheckModifably(r);
            }
            _list.Clear();
            OnChange?.Invoke();
        }

        public bool Contains(IManagedLibraryRepository6 item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(IManagedLibraryRepository6[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IManagedLibraryRepository6> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        
        public int IndexOf(IManagedLibraryRepository6 item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, IManagedLibraryRepository6 item)
        {
            _list.Insert(index, item);
            OnChange?.Invoke();
        }

        /// <summary>
        /// Goes through Insert(int, item), so OnChange fires for the new user-defined repository
        /// too.
        /// </summary>
        public IManagedLibraryRepository6 Insert(int index, string stRootFolder, string stName)
        {
            var newRepository = new UserDefinedManagedLibraryRepository(stRootFolder, stName);
            Insert(index, newRepository);
            return newRepository;
        }
        
        public bool Remove(IManagedLibraryRepository6 item)
        {
            // A non-editable item throws even when it is not in the list; OnChange fires even when
            // nothing was removed.
            CheckModifably(item);
            var result = _list.Remove(item);
            OnChange?.Invoke();
            return result;
        }

        public void RemoveAndDestroy(int index)
        {
            Remove(index, true);
        }
        
        /// <summary>
        /// The element must derive from AbstractManagedLibraryRepository or the cast throws before
        /// anything is removed; Destroy runs only after the item has left the list.
        /// </summary>
        public void Remove(int index, bool destroy)
        {
            var repository = (AbstractManagedLibraryRepository)_list[index];
            CheckModifably(repository);
            _list.RemoveAt(index);
            if (destroy)
            {
                repository.Destroy();
            }
            OnChange?.Invoke();
        }

        public void RemoveAt(int index)
        {
            Remove(index, false);
        }

        /// <summary>
        /// toIndex counts positions after the removal: with [A, B, C], Move(0, 2) removes A to give
        /// [B, C] and inserts it at 2, giving [B, C, A].
        /// </summary>
        public void Move(int fromIndex, int toIndex)
        {
            if (fromIndex == toIndex)
                return;
            var repository = _list[fromIndex];
            _list.RemoveAt(fromIndex);
            try
            {
                _list.Insert(toIndex, repository);
            }
            catch (Exception)
            {
                _list.Insert(fromIndex, repository);
                throw;
            }
            OnChange?.Invoke();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }
}
