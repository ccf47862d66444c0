using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.SafetyEditor;
 
namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Class for managing object-ids of external objects.
    /// </summary>
    public class LMObjectIDs
    {
        /// <summary>
        /// Struct guid and project handle
        /// </summary>
        public struct GuidAndHandle
        {
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public Guid SignGuid;
            [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
            public int ProjectHandle;

            /// <summary>
            /// Constructor with guid and project handle
            /// </summary>
            public GuidAndHandle(Guid guid, int nHandle)
            {
                SignGuid = guid;
                ProjectHandle = nHandle;
            }
        }

       
        /// <summary>
        /// List of all onject-ids.
        /// </summary>
        private List<GuidAndHandle> _objectIDs;

        /// <summary>
        /// Constructor
        /// </summary>
        public LMObjectIDs()
        {
            // The list keeps insertion order until Sort is called. No pair of guid and handle is
            // stored twice.
            _objectIDs = new List<GuidAndHandle>();
        }

        public LMObjectIDs(LMObjectIDs other)
        {
            _objectIDs = new List<GuidAndHandle>();

            foreach (GuidAndHandle g in other._objectIDs)
            {
                // GuidAndHandle is a value type, so the copy shares no entries with the other
                // list.
                _objectIDs.Add(new GuidAndHandle(g.SignGuid, g.ProjectHandle));
            }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public GuidAndHandle this[int index]
        { 
            get 
            {
                GuidAndHandle result = _objectIDs[index];
                return result;
            }
        }

        /// <summary>
        /// Gets the count of all object-ids.
        /// </summary>
        public IEnumerator<GuidAndHandle> GetEnumerator()
        {
            return _objectIDs.GetEnumerator();
        }

        public int Count
        {
            get
            {
                int iRet = _objectIDs.Count;
                return iRet;
            }
        }

        /// <summary>
        /// Clears the list.
        /// </summary>
        public void Clear()
        {
            _objectIDs.Clear();
        }

        /// <summary>
        /// Sorts the list according to object names.
        /// </summary>
        public void Sort()
        {
            // Sorts by name without regard to case. Entries whose stubs cannot be resolved compare
            // as equal, so their order after sorting is not fixed.
            _objectIDs.Sort(new ExternalObjectComparer());            
        }

        /// <summary>
        /// Add an object-id.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="nHandle"></param>
        public void Add(Guid guid, int nHandle)
        {
            // Adding an entry that is already present does nothing. The check is a linear scan.
            if (!Contains(guid, nHandle))
                _objectIDs.Add(new GuidAndHandle(guid, nHandle));
        }

        /// <summary>
        /// Remove an object-id
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="nHandle"></param>
        public void Remove(Guid guid, int nHandle)
        {
            // Removes at most one match. This is enough, because Add never stores duplicates.
            for (int i = 0; i < _objectIDs.Count; i++)
            {
                if (guid == _objectIDs[i].SignGuid && nHandle == _objectIDs[i].ProjectHandle)
                {
                    _objectIDs.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Determine if an object-id exists.
        /// </summary>
        public bool Contains(Guid guid, int nHandle)
        {
            foreach (GuidAndHandle g in _objectIDs)
            {
                if (guid == g.SignGuid && nHandle == g.ProjectHandle)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Comparer for ExternalObject.
        /// </summary>
        private class ExternalObjectComparer : IComparer<GuidAndHandle>
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public ExternalObjectComparer()
            {
            }

            /// <summary>
            /// Compares two instances of ExternalObject
            /// </summary>
            /// <param name="x">first instance</param>
            /// <param name="y">second instance</param>
            /// <returns>Zero if x and y are equal;
            /// negative number of x is less than y;
            /// positive number if x is greater than y</returns>
            public int Compare(GuidAndHandle x, GuidAndHandle y)
            {
                try
                {
                    IMetaObjectStub stubx = APEnvironment.ObjectMgr.GetMetaObjectStub(x.ProjectHandle, x.SignGuid);
                    IMetaObjectStub stuby = APEnvironment.ObjectMgr.GetMetaObjectStub(y.ProjectHandle, y.SignGuid);
                    // The third argument makes the comparison ignore case.
                    return String.Compare(stubx.Name, stuby.Name, true);
                }
                catch (Exception)
                {
                    // Any lookup failure, such as a closed project or a deleted object, is treated
                    // as equal so that Sort does not throw.
                    return 0;
                }
            }
        }
    }
}
