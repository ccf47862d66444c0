/*
 * Holds the project and a queue of object Guids still to be handled for one library pre-compile
 * context pass.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class SetLibraryPreCompileContextCompletionData
    {
        private LQueue<Guid> _pendingObjectGuids;

        internal SetLibraryPreCompileContextCompletionData(IProject project)
        {
            Project = project;
        }

        internal IProject Project { get; }

        /// <summary>
        /// Copies the Guids into a new queue in enumeration order, replacing any earlier one; null
        /// leaves no queue.
        /// </summary>
        internal void SetPendingObjectGuids(IEnumerable<Guid> pendingObjectGuids)
        {
            if (pendingObjectGuids != null)
            {
                _pendingObjectGuids = new LQueue<Guid>(pendingObjectGuids);
            }
            else
            {
                _pendingObjectGuids = null;
            }
        }

        internal bool HasNextPendingObjectGuid
        {
            get { return _pendingObjectGuids != null && _pendingObjectGuids.Count > 0; }
        }

        /// <summary>
        /// Check HasNextPendingObjectGuid first, since the queue can be null or empty.
        /// </summary>
        internal Guid GetNextPendingObjectGuid()
        {
            return _pendingObjectGuids.Dequeue();
        }
    }
}
