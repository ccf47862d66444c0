/*
 * Pastes the entries of an object stream into a structured view as one undoable compound action.
 * Execute turns each stream entry into a PastedObject and lets the subclass edit that list through
 * a pasting event. It then adds each object under its parent node, skipping ones whose parent is
 * missing or that no parent accepts, and deferring name clashes as conflicts. Guid changes go
 * through Redirect into every pending PastedObject and the conflict tracker, so later children
 * find their new parent. Skipped names are reported afterwards, and objects chosen to be
 * overwritten are removed from the view before the conflicted objects are pasted again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal abstract class AbstractPasteOrMergeOperation
    {
        protected StructuredView _structuredView;
        protected ObjectStream   _objectStream;

        readonly StructuredViewPasteNodeEventHandler    _progressHandler;
        readonly StructuredViewPasteConflictEventHandler _conflictHandler;
        readonly StructuredViewPasteSkipEventHandler    _skipHandler;

        /// <summary>
        /// Filled by BuildPastedObjects in stream order and replaced by
        /// EditPastedObjectsByPastingEvent; HandleConflicts trims it to the conflicted objects
        /// before the second pass.
        /// </summary>
        protected List<PastedObject> _pastedObjects;

        /// <summary>
        /// Decides what happens when a pasted folder matches an existing one: pick a free name, or
        /// merge into the existing folder.
        /// </summary>
        protected PasteFolderHandling         _pasteFolderHandling;

        /// <summary>
        /// Supplies the Guid passed to PastedObject as the new parent of an entry.
        /// </summary>
        protected abstract Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry);
        /// <summary>
        /// Runs at the start of every pass of DoExecute and may replace _pastedObjects.
        /// </summary>
        protected abstract void EditPastedObjectsByPastingEvent();

        protected AbstractPasteOrMergeOperation(StructuredView structuredView, 
            ObjectStream objectStream,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler,
            StructuredViewPasteSkipEventHandler skipHandler, 
            PasteFolderHandling pasteFolderHandling)
        {
            _structuredView = structuredView;
            _objectStream   = objectStream;
            _progressHandler = progressHandler;
            _conflictHandler = conflictHandler;
            _skipHandler = skipHandler;
            _pasteFolderHandling = pasteFolderHandling;
        }

        public void Execute()
        {
            // Built before the compound action starts, so a failure here leaves nothing to undo.
            BuildPastedObjects();
            bool succeeded = false;
            var undoManager = _structuredView.GetUndoManager();

            try
            {
                undoManager.BeginCompoundAction(string.Empty);
                // Only a caller that supplied a conflict handler gets a ConflictTracker; otherwise
                // this pass uses a NoConflictTracker.
                IConflictTracker conflictTracker = _conflictHandler != null ?
                    new ConflictTracker(_structuredView, _conflictHandler) : 
                    (IConflictTracker)new NoConflictTracker();
                DoExecute(conflictTracker);
                succeeded = true;
            }
            finally
            {
                // The compound action is closed even on failure and then undone as a whole, so an
                // exception escaping DoExecute rolls back every object this paste already added.
                undoManager.EndCompoundAction();
                
                if(!succeeded)
                    undoManager.Undo();
            }
        }

        /// <summary>
        /// Failures of single objects are caught and handed to ReportProgress, so only errors from
        /// the pasting event, skip reporting or conflict handling reach Execute's rollback.
        /// </summary>
        private void DoExecute(IConflictTracker conflictTracker)
        {
            EditPastedObjectsByPastingEvent();

            foreach (var pastedObject in _pastedObjects)
            {
                Exception exception = null;

                try
                {
                    DoExecuteObject(pastedObject, conflictTracker);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                finally
                {
                    ReportProgress(pastedObject, exception);
                }
            }

            ReportSkip(conflictTracker);
            // HandleConflicts calls DoExecute again, so the pasting event is raised a second time
            // on the conflicted subset.
            HandleConflicts(conflictTracker);
        }

        private void DoExecuteObject(PastedObject pastedObject, IConflictTracker conflictTracker)
        {
            // A parent is only found conflicted or skipped here if it was processed earlier in
            // _pastedObjects, so children listed after their parent follow it into the conflict or
            // skip list.
            if (conflictTracker.IsConflicted(pastedObject.ParentSVNodeGuid))
            {
                conflictTracker.AddChildConflict(pastedObject.ObjectGuid);
                return;
            }

            if (conflictTracker.IsSkipped(pastedObject.ParentSVNodeGuid))
            {
                conflictTracker.AddSkipped(pastedObject);
                return;
            }

            bool handleRenamed;

            if (DoExecuteObjectInner(pastedObject, conflictTracker, out handleRenamed))
            {
                // A rename is handled if the unique name differs or the PastedObject itself
                // reports a changed name.
                handleRenamed = handleRenamed || pastedObject.NameChanged;
            }
            else
            {
                return;
            }

            // Nothing more to do if the object is not present in the view after adding.
            if (!_structuredView.ExistsObject(pastedObject.ObjectGuid))
            {
                return;
            }
            IMetaObject metaObject = null;
            try
            {
                metaObject = _structuredView.GetObjectToModify(pastedObject.ObjectGuid);
                Debug.Assert(metaObject != null);

                foreach (IObjectProperty property in pastedObject.Properties)
                {
                    // Folder properties are not added to the meta object, but an access property
                    // still has its groups merged for the object's Guid.
                    if (!(property is SVFoldersProperty))
                    {
                        metaObject.AddProperty(property);
                    }

                    if (property is IObjectAccessProperty2)
                    {
                        ((IObjectAccessProperty2)property).MergeGroups(_structuredView.ProjectHandle, pastedObject.ObjectGuid);
                    }
                }

                if (handleRenamed)
                {
                    metaObject.Object.HandleRenamed();
                }
            }
            catch
            {
                // ignore
            }
            finally
            {
                // Whatever was modified before an exception is still written back through
                // SetObject.
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
        }

        private bool DoExecuteObjectInner(PastedObject pastedObject, IConflictTracker conflictTracker, out bool handleRenamed)
        {
            handleRenamed = false;
            SVNode parentNode;

            // An empty parent Guid places the object at the top level of the view, with no parent
            // node.
            if (pastedObject.ParentSVNodeGuid == Guid.Empty)
            {
                parentNode = null;
            }
            else
            {
                parentNode = _structuredView.GetNode(pastedObject.ParentSVNodeGuid) as SVNode;

                // The parent Guid names nothing that is an SVNode in the view, so the object is
                // skipped.
                if (parentNode == null)
                {
                    conflictTracker.AddSkipped(pastedObject);
                    return false;
                }
            }

            // An object that is not acceptable under this parent is still pasted when FindMerger
            // returns a merger for it.
            if (!pastedObject.Acceptable(_structuredView.ProjectHandle, parentNode, _pastedObjects))
            {
                // check whether there is a merger that can deal with the conflict that this object isn't accepted
                IObjectMerger merger = pastedObject.FindMerger(_structuredView, parentNode);
                if (merger == null)
                {
                    conflictTracker.AddSkipped(pastedObject);
                    return false;
                }
            }

            Guid parentNodeGuid;
            string uniqueName = pastedObject.GetUniqueName(_structuredView.ProjectHandle, parentNode, out parentNodeGuid);

            // Handle conflicts
            if (conflictTracker.HandleConflicts && uniqueName != pastedObject.Name)
            {
                // With conflict handling on, a name clash defers the object as a root conflict
                // instead of pasting it under a new unique name.
                var conflict = pastedObject.CreatePasteConflict(_structuredView.ProjectHandle, parentNodeGuid);
                conflictTracker.AddRootConflict(conflict);
                return false;
            }

            Guid folderObjectGuid;
            // Only when a matching folder already exists in the target; any other
            // PasteFolderHandling value leaves uniqueName unchanged.
            if (parentNode != null ? parentNode.IsFolderExisting(pastedObject, out folderObjectGuid) : _structuredView.IsFolderExisting(pastedObject, out folderObjectGuid))
            {
                switch (_pasteFolderHandling)
                {
                    case PasteFolderHandling.SearchNextFree:
                        SVNodeContainer container = parentNode ?? (SVNodeContainer)_structuredView;
                        uniqueName = container.FindFreeFolderName(pastedObject.Name);
                        break;

                    case PasteFolderHandling.MergeExisting:
                        // The pasted folder's Guid is redirected to the existing folder, so its
                        // children are pasted into that folder and the folder itself is not added.
                        Redirect(pastedObject.ObjectGuid, folderObjectGuid, conflictTracker);
                        return false;
                }
            }
            // A Guid already used in the project is swapped for a fresh one in every pending
            // PastedObject and in the tracker before adding.
            if (APEnvironment.ObjectMgr.ExistsObject(_structuredView.ProjectHandle, pastedObject.ObjectGuid))
            {
                var oldGuid = pastedObject.ObjectGuid;
                var newGuid = Guid.NewGuid();
                Redirect(oldGuid, newGuid, conflictTracker);
                Debug.Assert(pastedObject.ObjectGuid == newGuid);
            }
            Guid newObjectGuid;

            if (parentNode == null)
            {
                _structuredView.AddObject(pastedObject.ObjectGuid,
                    pastedObject.Object,
                    uniqueName,
                    pastedObject,
                    false,
                    out newObjectGuid);
            }
            else
            {
                parentNode.AddObject(pastedObject.ObjectGuid,
                    pastedObject.Object,
                    uniqueName,
                    pastedObject.PastePosition,
                    pastedObject,
                    false,
                    out newObjectGuid);
            }

            // AddObject may hand back a different Guid; redirecting again keeps later children
            // pointing at the object as it was actually added.
            if (newObjectGuid != pastedObject.ObjectGuid)
            {
                Redirect(pastedObject.ObjectGuid, newObjectGuid, conflictTracker);
                Debug.Assert(pastedObject.ObjectGuid == newObjectGuid);
            }

            // Reached with a differing name only when conflict handling is off or a free folder
            // name was picked.
            handleRenamed = uniqueName != pastedObject.Name;
            return true;
        }

        private void ReportProgress(PastedObject pastedObject, Exception ex)
        {
            // Called once per object with ex null on success, and from HandleConflicts when
            // removing an overwritten object fails.
            if (_progressHandler == null)
            {
                return;
            }

            var eventArgs = new StructuredViewPasteNodeEventArgs(
                                pastedObject.Name,
                                pastedObject.ParentSVNodeGuid,
                                pastedObject.ObjectGuid,
                                pastedObject.Object,
                                pastedObject.Properties,
                                ex);
            _progressHandler(_structuredView, eventArgs);
        }

        private void ReportSkip(IConflictTracker conflictTracker)
        {
            if (_skipHandler == null)
            {
                return;
            }

            var skippedObjs = conflictTracker.GetSkippedObjectNames();

            // The skip handler is only called when at least one object was skipped.
            if (!skippedObjs.Any())
            {
                return;
            }

            var eventArgs = new StructuredViewPasteSkipEventArgs(skippedObjs.ToArray());
            _skipHandler(_structuredView, eventArgs);
        }

        private void BuildPastedObjects()
        {
            // Runs once per operation; the later passes of DoExecute reuse the built list.
            Debug.Assert(_pastedObjects == null);
            _pastedObjects = new List<PastedObject>();

            for (var i = 0; i < _objectStream.EntryCount; ++i)
            {
                var entry       = _objectStream._GetEntry(i);

                var pastedObject = CreatePastedObject(entry);

                _pastedObjects.Add(pastedObject);
            }
        }

        private PastedObject CreatePastedObject(ISVObjectStreamEntry entry)
        {
            Guid parentObjectGuid = entry.MetaObject.ParentObjectGuid;

            var objectGuid     = entry.MetaObject.ObjectGuid;
            var @object        = entry.Object;
            var name = entry.MetaObject.Name;
            // Keeps every non-folder property; a folder property is kept only if SetParentObject
            // for this view with Guid.Empty returns true, and that call also changes the property
            // itself.
            var folderProperty = entry.MetaObject.Properties.Where(delegate(IObjectProperty p)
                    {
                        return (p is SVFoldersProperty && ((SVFoldersProperty)p).SetParentObject(_structuredView.StructuredViewGuid, Guid.Empty)) || !(p is SVFoldersProperty);
                    }).ToArray();

            var newParentObjectGuid = GetNewParentObjectGuid(entry);
            // -1 when the entry carries no child index.
            var childIndex = entry is ISVObjectStreamEntry2 ? ((ISVObjectStreamEntry2)entry).ChildIndex : -1;

            return new PastedObject(
                newParentObjectGuid, // this should be the parentGuid
                parentObjectGuid, // and this the destination node - get's used to check conflicts
                childIndex,
                objectGuid,
                @object,
                name,
                folderProperty,
                ActionContext.InteractiveUserAction);
        }

        private void HandleConflicts(IConflictTracker conflictTracker)
        {
            bool cancelled;
            // Cancelling drops every deferred conflict: nothing is overwritten and the conflicted
            // objects are never pasted.
            var conflictsToOverwrite = conflictTracker.GetConflictsToOverwrite(out cancelled);

            if (cancelled)
            {
                return;
            }

            // first remove all the objects that have been chosen for overwriting
            foreach (var conflict in conflictsToOverwrite )
            {
                try
                {
                    // A failed removal is reported against the PastedObject stored in the
                    // conflict, and the loop continues.
                    _structuredView.RemoveObject(conflict.ExistingObjectGuid);
                }
                catch(Exception ex)
                {
                    var pastedObject = conflict.InternalData as PastedObject;
                    ReportProgress(pastedObject, ex);
                }
            }

            // keep only the objects that have a conflict
            _pastedObjects.RemoveAll(po => !conflictTracker.IsConflicted(po.ObjectGuid));

            // execute this list again, without conflict checking
            DoExecute(new NoConflictTracker());
        }

        private void Redirect(Guid originalObjectGuid, Guid newObjectGuid, IConflictTracker conflictTracker)
        {
            foreach (var po in _pastedObjects)
            {
                // Every pending object, not only those after the current one, gets the Guid
                // replaced.
                po.ReplaceGuid(originalObjectGuid, newObjectGuid);
            }

            conflictTracker.Redirect(originalObjectGuid, newObjectGuid);
        }
    }

    /// <summary>
    /// Pastes into a chosen node, or the top level when there is none: root entries are placed
    /// relative to _destNode, and every other entry keeps its parent from the stream.
    /// </summary>
    internal class PasteOperation : AbstractPasteOrMergeOperation
    {
        private readonly ISVNode _destNode;

        public PasteOperation(StructuredView structuredView, ObjectStream objectStream, ISVNode destNode,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler,
            StructuredViewPasteSkipEventHandler skipHandler, PasteFolderHandling pasteFolderHandling)
            : base(structuredView, objectStream, progressHandler, conflictHandler, skipHandler, pasteFolderHandling)
        {
            _destNode = destNode;
        }

        protected override Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry)
        {
            // Root folder objects go straight into the destination unless MergeExisting is set;
            // other roots go beside the node when it is itself one of the copied roots, and into
            // it otherwise.
            if (entry.IsRoot && _destNode != null)
            {
                if(_pasteFolderHandling != PasteFolderHandling.MergeExisting && entry.Object is IFolderObject)
                    return _destNode.ObjectGuid;
                return CopyOnItself ? entry.ParentSVNodeGuid : _destNode.ObjectGuid;
            }

            // With no destination, root entries go to the top level and other entries keep their
            // stream parent.
            return entry.IsRoot ? Guid.Empty : entry.ParentSVNodeGuid;
        }

        /// <summary>
        /// True when a root entry of the stream is the destination node itself; every stream entry
        /// is scanned on each read.
        /// </summary>
        private bool CopyOnItself
        {
            get
            {
                for (var i = 0; i < _objectStream.EntryCount; ++i)
                {
                    var entry = _objectStream._GetEntry(i);

                    if (!entry.IsRoot)
                        continue;

                    if (_destNode != null && entry.MetaObject.ObjectGuid == _destNode.ObjectGuid) // Copy on itself
                         return true;
                }

                return false;
            }
        }

        protected override void EditPastedObjectsByPastingEvent()
        {
            Debug.Assert(_pastedObjects != null);
            Guid destNodeGuid = _destNode != null ? _destNode.ObjectGuid : Guid.Empty;
            // Handlers get a copy of the list and may change ObjectsToPaste; the list is rebuilt
            // from what they leave.
            var args = new SVNodesPastingEventArgs(new ArrayList(_pastedObjects), _structuredView.ProjectHandle, destNodeGuid);
            _structuredView.RaiseNodesPasting(args);
            _pastedObjects = new List<PastedObject>();

            foreach (PastedObject pastedObject in args.ObjectsToPaste)
            {
                // Allow parent node check to bypass conditional pasting
                if (pastedObject.Object != null && pastedObject.Object is IObjectWithStructureExtension)
                {
                    // An object with a structure extension may move itself under a parent other
                    // than the one from the stream.
                    pastedObject.ParentSVNodeGuid = ((IObjectWithStructureExtension)pastedObject.Object).GetDifferingParentGuid(pastedObject.ParentSVNodeGuid);
                }
                
                _pastedObjects.Add(pastedObject);
            }
        }
    }
}
