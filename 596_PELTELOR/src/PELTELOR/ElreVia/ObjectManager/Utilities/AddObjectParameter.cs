/*
 * Immutable carrier of the arguments for adding an object to a project; the values are stored
 * exactly as given, with no validation, and cannot change after construction.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager.Utilities
{
    internal class AddObjectParameter
    {
        public int ProjectHandle { get; }

        public IParentInfo ParentInfo { get; }

        public Guid ObjectGuid { get; }

        public string Name { get; }

        public int Index { get; }

        public bool NoChecks { get; }

        public AddObjectParameter(
            int projectHandle,
            IParentInfo parentInfo,
            Guid objectGuid,
            string name,
            int index,
            bool noChecks)
        {
            ProjectHandle = projectHandle;
            ParentInfo = parentInfo;
            ObjectGuid = objectGuid;
            Name = name;
            Index = index;
            NoChecks = noChecks;
        }
    }
}
