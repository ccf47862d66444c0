/*
 * Declares the contract for tracking paste conflicts by object Guid, covering root and child
 * conflicts, Guid redirection, skipped objects, and the choice of which conflicts to overwrite or
 * cancel.
 */
using System.Collections.Generic;
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal interface IConflictTracker
    {
        bool HandleConflicts { get; }
        bool IsConflicted(Guid objectGuid);
        void AddRootConflict(PasteConflict conflict);
        void AddChildConflict(Guid objectGuid);
        IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel);
        void Redirect(Guid originalObjectGuid, Guid newObjectGuid);
        void AddSkipped(PastedObject pastedObject);
        bool IsSkipped(Guid objectGuid);
        IEnumerable<string> GetSkippedObjectNames();
    }
}
