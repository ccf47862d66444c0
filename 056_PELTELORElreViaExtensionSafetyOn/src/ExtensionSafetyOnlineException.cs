/*
 * Keeps owner objects through weak references so that listing an owner does not keep it alive, and
 * declares two ApplicationException types that only pass a message and an optional inner exception
 * to the base class.
 */
using System;
using System.Security.Permissions;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    #region Internal class(es)

    /// <summary>
    /// List of weakly referenced owners.
    /// </summary>
    public class DeviceOwnerList : System.Collections.IEnumerable
    {
        /// <summary>
        /// Dead entries, whose Target became null, are pruned only during Add and Remove, so Count
        /// and enumeration can still include them.
        /// </summary>
        private readonly Utilities.LList<WeakReference> _lstOwners = new Utilities.LList<WeakReference>();
        public void Add(Object owner)
        {
            // Runs backwards so that RemoveAt does not shift entries that are still to be visited.
            for (int i = _lstOwners.Count - 1; i >= 0; i--)
            {
                object obj = _lstOwners[i].Target;
                if (obj == null) //delete not used objects
                {
                    _lstOwners.RemoveAt(i);
                }
                else if (obj == owner) //not already in list
                {
                    // Duplicates are found by reference equality; returning here leaves dead
                    // entries at lower indices for a later pass.
                    return;
                }
            }
            // Adding null stores an entry whose Target is null, which the next Add or Remove
            // prunes.
            _lstOwners.Add(new WeakReference(owner));
        }

        public void Remove(Object owner)
        {
            for (int i = _lstOwners.Count - 1; i >= 0; i--)
            {
                object obj = _lstOwners[i].Target;
                if (obj == null) //delete not used objects
                {
                    _lstOwners.RemoveAt(i);
                }
                else if(obj == owner)
                {
                    // Does not stop at the first match, so every entry for this owner is removed.
                    _lstOwners.RemoveAt(i);
                }
            }
        }

        public int Count
        {
            get { return _lstOwners.Count; }
        }

        public void Clear()
        {
            _lstOwners.Clear();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Enumerates the stored list itself, so callers get the weak-reference entries and
            // must read Target and handle null.
            return _lstOwners.GetEnumerator();
        }
    }

    /// <summary>
    /// Represents lost connection during service sending.
    /// </summary>
    public class SendSubNodeServiceException : ApplicationException
    {
        public SendSubNodeServiceException(string message)
            : base(message)
        {
        }

        public SendSubNodeServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Internally used
    /// </summary>
    public class ExtensionSafetyOnlineException : ApplicationException
    {

        public ExtensionSafetyOnlineException(string message)
            : base(message)
        {
        }

        public ExtensionSafetyOnlineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    #endregion
}
