/*
 * Identifies an object by a project handle and a GUID, both fixed at construction, and implements
 * the ladder's locus interface.
 */
using System;

namespace PELTELOR.ELREVIA.LadderObjectAP {
    [ElreVia.Core.Components.ReleasedClassAttribute]
    public sealed class Locus : LadderObject.ILocus {
        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public Locus(int projectHandle, Guid objectGuid) {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }
    }
}
