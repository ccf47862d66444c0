/*
 * Tracks, during a paste, which pasted objects collide with existing ones and which were skipped.
 * The abstract base keeps the skipped objects, shared by both trackers. ConflictTracker records
 * root and child conflicts keyed by pasted object GUID, moves those keys when Redirect reports a
 * GUID change, and finally asks the conflict handler which root conflicts to overwrite.
 * NoConflictTracker records nothing, reports no object as conflicted, and always answers with
 * cancel set and no conflicts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal abstract class AbstractConflictTracker : IConflictTracker
    {
        /// <summary>
        /// Maps a skipped object's GUID to its name; adding the same GUID again keeps only the
        /// latest name.
        /// </summary>
        private readonly Dictionary<Guid, string> _skipped = new Dictionary<Guid, string>();

        public abstract bool HandleConflicts { get; }

        public abstract bool IsConflicted(Guid objectGuid);
        public abstract void AddRootConflict(PasteConflict conflict);
        public abstract void AddChildConflict(Guid objectGuid);
        public abstract IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel);
        public abstract void Redirect(Guid originalObjectGuid, Guid newObjectGuid);

        public void AddSkipped(PastedObject pastedObject)
        {
            _skipped[pastedObject.ObjectGuid] = pastedObject.Name;
        }

        public bool IsSkipped(Guid objectGuid)
        {
            return _skipped.ContainsKey(objectGuid);
        }

        public IEnumerable<string> GetSkippedObjectNames()
        {
            return _skipped.Values;
        }
    }

    internal class ConflictTracker : AbstractConflictTracker
    {
        private static readonly PasteConflict[] EMPTY_PASTE_CONFLICTS = { };

        private readonly StructuredView _structuredView;
        private readonly StructuredViewPasteConflictEventHandler _conflictHandler;

        /// <summary>
        /// Root conflicts keyed by the pasted object's GUID (NewObjectGuid), not the existing
        /// object's, so IsConflicted and Redirect look them up by pasted GUID.
        /// </summary>
        private readonly Dictionary<Guid, PasteConflict> _rootConflicts = new Dictionary<Guid, PasteConflict>();

        /// <summary>
        /// Child conflicts keep only a GUID, with no conflict data or handler decision of their
        /// own.
        /// </summary>
        private readonly HashSet<Guid> _childConflicts = new HashSet<Guid>();

        public ConflictTracker(StructuredView structuredView, StructuredViewPasteConflictEventHandler conflictHandler)
        {
            _structuredView = structuredView;
            _conflictHandler = conflictHandler;
        }

        public override bool HandleConflicts => true;

        public override bool IsConflicted(Guid objectGuid)
        {
            return _rootConflicts.ContainsKey(objectGuid) || _childConflicts.Contains(objectGuid);
        }

        public override void AddRootConflict(PasteConflict conflict)
        {
            _rootConflicts[conflict.NewObjectGuid] = conflict;
        }

        public override void AddChildConflict(Guid objectGuid)
        {
            _childConflicts.Add(objectGuid);
        }

        /// <summary>
        /// Asks the handler once, with all root conflicts, and returns the ones it flags for
        /// overwrite. With no root conflicts the handler is not called and cancel stays false.
        /// </summary>
        public override IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel)
        {
            cancel = false;

            if (!_rootConflicts.Any()) return EMPTY_PASTE_CONFLICTS;

            // Takes a fixed array because the handler's overwrite flags are read by index into
            // this same ordering.
            var conflicts = _rootConflicts.Values.ToArray();

            var eventArgs = new StructuredViewPasteConflictEventArgs(conflicts);
            _conflictHandler(_structuredView, eventArgs);
            if (eventArgs.Cancel)
            {
                cancel = true;
                return EMPTY_PASTE_CONFLICTS;
            }

            var overwriteConflicts = new List<PasteConflict>();
            for (var i = 0; i < conflicts.Length; i++)
            {
                // Flag i belongs to conflicts[i]; for example with three conflicts flagged true,
                // false, true, the first and third are returned.
                if (eventArgs.GetOverwriteFlag(i))
                {
                    overwriteConflicts.Add(conflicts[i]);
                }
            }

            return overwriteConflicts;
        }

        /// <summary>
        /// Moves a root conflict's key to the new GUID, has every root conflict update its own
        /// references, then moves any child conflict entry; a GUID not tracked only triggers the
        /// per-conflict redirects.
        /// </summary>
        public override void Redirect(Guid originalObjectGuid, Guid newObjectGuid)
        {
            if (_rootConflicts.TryGetValue(originalObjectGuid, out var conflict))
            {
                _rootConflicts.Remove(originalObjectGuid);
                _rootConflicts[newObjectGuid] = conflict;
            }

            foreach (var rootConflict in _rootConflicts.Values)
            {
                rootConflict.Redirect(originalObjectGuid, newObjectGuid);
            }

            if (_childConflicts.Remove(originalObjectGuid))
            {
                _childConflicts.Add(newObjectGuid);
            }
        }
    }

    internal class NoConflictTracker : AbstractConflictTracker
    {
        private static readonly PasteConflict[] EMPTY_PASTE_CONFLICTS = { };

        public override bool HandleConflicts => false;

        public override bool IsConflicted(Guid objectGuid)
        {
            return false;
        }

        [ExcludeFromCodeCoverage]
        public override void AddRootConflict(PasteConflict conflict)
        {
            // ignored
        }

        [ExcludeFromCodeCoverage]
        public override void AddChildConflict(Guid objectGuid)
        {
            // ignored
        }

        /// <summary>
        /// Reports cancel as true with an empty list, so a caller checking cancel stops without
        /// overwriting anything.
        /// </summary>
        public override IEnumerable<PasteConflict> GetConflictsToOverwrite(out bool cancel)
        {
            cancel = true;
            return EMPTY_PASTE_CONFLICTS;
        }

        public override void Redirect(Guid originalObjectGuid, Guid newObjectGuid)
        {
            // ignored
        }
    }
}
