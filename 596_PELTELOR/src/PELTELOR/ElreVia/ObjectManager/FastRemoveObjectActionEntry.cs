using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Lighter entry for the fast removal: no object contents are kept, so nothing can be restored
    /// from it.
    /// </summary>
    internal class FastRemoveObjectActionEntry
    {
        /// <summary>
        /// Guid of the object
        /// </summary>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Parent info for the object
        /// </summary>
        public IParentInfo ParentInfo { get; private set; }

        /// <summary>
        /// Name of the object
        /// </summary>
        public string Name { get; private set; }

        public FastRemoveObjectActionEntry(
            Guid objectGuid,
            IParentInfo parentInfo,
            string name)
        {
            ObjectGuid = objectGuid;
            // Redo of the fast removal returns the root entry's parent guid, so parent info may
            // not be null.
            ParentInfo = parentInfo ?? throw new ArgumentNullException("parentInfo");
            Name = name;
        }
    }
}
