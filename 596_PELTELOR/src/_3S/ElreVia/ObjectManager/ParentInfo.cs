/*
 * Records an object's Guid and, for each structured view, the Guid of the folder object that holds
 * it in that view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    public class ParentInfo : IParentInfo, IParentInfo2
    {
        private Guid _objectGuid;
        /// <summary>
        /// Created on the first SetFolderObjectGuid call and keyed by structured view Guid.
        /// </summary>
        private Dictionary<Guid, Guid> _folderObjectGuids;

        internal ParentInfo(Guid objectGuid)
        {
            _objectGuid = objectGuid;
        }

        public Guid ObjectGuid { get { return _objectGuid; } }

        [SuppressMessage("SonarLint", "S2365", Justification="Using a property instead of a method is required by the interface.")]
        public Guid[] StructuredViewGuids
        {
            get
            {
                // Returns a new array of the views that have a folder set, or an empty array
                // before any was set.
                if (_folderObjectGuids != null)
                {
                    return _folderObjectGuids.Keys.ToArray();
                }

                return Array.Empty<Guid>();
            }
        }

        internal void SetFolderObjectGuid(Guid structuredViewGuid, Guid folderObjectGuid)
        {
            if (_folderObjectGuids == null)
            {
                _folderObjectGuids = new Dictionary<Guid, Guid>();
            }

            // Setting the same view twice keeps only the last folder Guid.
            _folderObjectGuids[structuredViewGuid] = folderObjectGuid;
        }

        public Guid GetFolderObjectGuid(Guid structuredViewGuid)
        {
            // Stays Guid.Empty when no folder was recorded for that view.
            Guid folderObjectGuid = Guid.Empty;
            if (_folderObjectGuids != null)
            {
                _folderObjectGuids.TryGetValue(structuredViewGuid, out folderObjectGuid);
            }

            return folderObjectGuid;
        }
    }
}
