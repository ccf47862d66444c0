/*
 * Connects a project-structure node to an object that exists in the project, and keeps no state of
 * its own beyond the object GUID and a flag used during moves. Every query and change first
 * resolves the object's SVNode again through the StructuredView that the ProjectStructure picks
 * for the GUID, or else goes to APEnvironment.ObjectMgr by project handle and GUID. Changing
 * operations run inside a SaveCritical.Xaction scope. Move copies the node into a memory stream,
 * removes it and pastes it at the new position as one compound undo action. A one-shot rollback
 * request is kept ready in case a conflict, a skip or an exception interrupts the move.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

using XactScope = PELTELOR.ElreVia.ObjectManager.SaveCritical;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Node of the <see cref="ProjectStructure"/> which represents an existing object.
    /// </summary>
    class ExistingPSNode : AbstractPSNode
    {
        /// <summary>
        /// Binary archive reader GUID.
        /// </summary>
        private readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

        /// <summary>
        /// Flag to indicate that a Move() failed, so the next query rollback should restore the structure.
        /// </summary>
        private bool _rollbackMove;


        #region IPSNode Members

        #region Properties

        /// <inheritdoc/>
        public override Type ObjectType
        {
            get
            {
                // The type is read from the structured-view node on each access and is never
                // cached here.
                return GetSVNode().ObjectType;
            }
        }

        /// <inheritdoc/>
        public override Type[] EmbeddedObjectTypes
        {
            get
            {
                // Embedded types come from the meta object stub of the view node, not from the
                // loaded object.
                return GetSVNode().GetMetaObjectStub().EmbeddedObjectTypes;
            }
        }
        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public override string GetName(bool bResolveLocalizedDisplayName)
        {
            // A true argument returns the view node's display name, and false returns the name
            // stored in the meta object stub.
            if (bResolveLocalizedDisplayName)
            {
                return GetSVNode().Name;
            }
            return GetSVNode().GetMetaObjectStub().Name;
        }

        /// <inheritdoc/>
        public override string[] GetNamePath()
        {
            // Name paths and full names come from the object manager by handle and GUID and do not
            // use the structured view.
            return APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, ObjectGuid);
        }

        /// <inheritdoc/>
        public override string GetFullName()
        {
            return APEnvironment.ObjectMgr.GetFullName(ProjectHandle, ObjectGuid);
        }

        /// <inheritdoc/>
        public override string GetDottedFullName()
        {
            return APEnvironment.ObjectMgr.GetDottedFullName(ProjectHandle, ObjectGuid);
        }

        /// <inheritdoc/>
        public override void Rename(string stNewName)
        {
            // The rename runs inside a SaveCritical transaction scope, which is disposed even when
            // Rename throws.
            using (XactScope xaction = SaveCritical.Xaction())
            {
                GetSVNode().Rename(stNewName);
            }
        }
        #endregion

        /// <inheritdoc />
        public override bool OrderedSubObjects
        {
            get
            {
                return GetSVNode().OrderedSubObjects;
            }
        }

        /// <inheritdoc />
        public override int Index
        {
            get
            {
                return GetSVNode().Index;
            }
        }

        /// <inheritdoc/>
        public override int GetLevel()
        {
            return GetSVNode().Level;
        }

        /// <inheritdoc />
        public override bool IsFolder
        {
            get
            {
                return GetSVNode().IsFolder;
            }
        }

        /// <inheritdoc/>
        internal override Guid ParentObjectGuid
        {
            get
            {
                // A root object has no parent view node and reports Guid.Empty, which the base
                // ParentNode turns into null.
                ISVNode parent = GetSVNode().Parent;
                if (parent == null)
                {
                    return Guid.Empty;
                }
                return parent.ObjectGuid;
            }
        }

        /// <inheritdoc/>
        internal override Guid[] ChildObjectGuids
        {
            get
            {
                // Child GUIDs keep the order of the view node's Children array, which the base
                // GetNodes passes on unchanged.
                return Array.ConvertAll(GetSVNode().Children, delegate (ISVNode node)
                {
                    return node.ObjectGuid;
                });
            }
        }

        /// <inheritdoc/>
        public override IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                Guid guid;
                // The view reports the GUID of the added object through an out parameter.
                GetSVNode().AddObject(objectGuid, obj, stName, nIndex, out guid);
                // An empty GUID means nothing was added, and the result is then null. Otherwise
                // the new node is looked up in the structure, not built here.
                return (guid != Guid.Empty) ? _projectStructure.FindNode(guid, true) : null;
            }
        }

        /// <inheritdoc/>
        public override IPSNode AddNodeUnchecked(Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                Guid guid;
                // The only difference from AddNode is this overload of AddObject, called with a
                // null pasted object and a true flag.
                GetSVNode().AddObject(objectGuid, obj, stName, nIndex, (IPastedObject)null, true, out guid);
                return (guid != Guid.Empty) ? _projectStructure.FindNode(guid, true) : null;
            }
        }

        /// <inheritdoc/>
        public override IObject GetObject(bool bToModify)
        {
            if (bToModify)
            {
                // The flag picks the view's modify or read access, and either way the wrapped
                // object is returned.
                return GetSVNode().GetObjectToModify().Object;
            }
            return GetSVNode().GetObjectToRead().Object;
        }

        /// <inheritdoc/>
        public override void Export(out byte[] metaObjectData, out byte[] objectData)
        {
            // The byte-array export goes through the view node, while the stream overload below
            // goes to the object manager with the chosen archive writer.
            GetSVNode().ExportObject(out metaObjectData, out objectData);
        }

        /// <inheritdoc/>
        public override void Export(Stream metaObjectStream, Stream objectStream, Guid archiveWriterGuid)
        {
            APEnvironment.ObjectMgr.ExportObject(ProjectHandle, ObjectGuid, metaObjectStream, objectStream, archiveWriterGuid);
        }

        /// <inheritdoc/>
        public override void Remove()
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                GetSVNode().Remove();
            }
        }

        /// <inheritdoc/>
        public override void RemoveWithoutParentCheck()
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                // The parent check is skipped by passing true to the view node's Remove.
                GetSVNode().Remove(true);
            }
        }

        /// <inheritdoc/>
        public override string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
        {
            // The name is made unique within the given namespace, and the GUID of a clashing
            // object is returned through the out parameter.
            return APEnvironment.ObjectMgr.GetUniqueName(ProjectHandle, ObjectGuid, namespaceGuid, stBaseName, out conflictingObjectGuid);
        }
        /// <inheritdoc/>
        public override void Move(IPSNode newParentNode, int nNewIndex)
        {
            // The whole move happens in one transaction scope, and the stream holds the serialized
            // copy between removal and paste.
            using (XactScope xaction = SaveCritical.Xaction())
            {
                using (ChunkedMemoryStream stream = new ChunkedMemoryStream())
                {
                    try
                    {
                        // The rollback handler is attached before anything changes, so a rollback
                        // query raised during the remove or paste can be answered.
                        _projectStructure.QueryRollback += OnQueryRollbackForMove;
                        _rollbackMove = false;
                        // The moved, old-parent and new-parent GUIDs are captured before removal
                        // because MoveObjectConstraintException needs them afterwards.
                        Guid standardID = this.ObjectGuid;
                        Guid guid2 = (ParentNode != null) ? ParentNode.ObjectGuid : Guid.Empty; 
                        Guid guid3 = (newParentNode != null) ? newParentNode.ObjectGuid : Guid.Empty; 
                        
                        // The copy, remove and paste steps are grouped into one undo action named
                        // "Move", which the finally block closes.
                        APEnvironment.ObjectMgr.GetUndoManager(_projectStructure.ProjectHandle).BeginCompoundAction("Move"); 

                        // The node is serialized into the stream before it is removed, because the
                        // paste re-creates it from this data.
                        _projectStructure.CopyToStream(new ExistingPSNode[]
                        {
                            this
                        }, stream, true);
                        // The old parent and index must be read before Remove, because
                        // CalculateInsertionPosition compares the new target with the old
                        // position.
                        IPSNode parentNode = ParentNode;
                        int index = Index;
                        Remove();
                        // The stream is rewound so that the paste reads the data from its start.
                        stream.Position = 0L;
                        PSPasteConflictEventArgs conflict = null;
                        // A conflict cancels the paste, records the event for the exception below
                        // and marks the move for rollback.
                        EventHandler<PSPasteConflictEventArgs> conflictHandler = delegate (object sender, PSPasteConflictEventArgs e)
                        {
                            conflict = e;
                            e.Cancel = true;
                            _rollbackMove = true;
                        };
                        // A skipped object also marks the move for rollback, but no exception
                        // follows from a skip alone.
                        EventHandler<PSPasteSkipEventArgs> skipHandler = delegate (object sender, PSPasteSkipEventArgs e)
                        {
                            _rollbackMove = true;
                        };
                        newParentNode = CalculateInsertionPosition(parentNode, index, newParentNode, nNewIndex);
                        if (newParentNode == null)
                        {
                            // When there is no target parent, the node is pasted at the top of the
                            // project structure.
                            _projectStructure.PasteFromStream(stream, this.GUID_BINARYARCHIVEREADER, null, conflictHandler, skipHandler);
                        }
                        else
                        {
                            newParentNode.PasteFromStream(stream, this.GUID_BINARYARCHIVEREADER, null, conflictHandler, skipHandler);
                        }
                        // Only a recorded conflict turns into an exception here, which the catch
                        // block below then flags for rollback again.
                        if (conflict != null)
                        {
                            throw new MoveObjectConstraintException(_projectStructure.ProjectHandle, standardID, guid2, guid3, Common.SafeGetFullName(_projectStructure.ProjectHandle, standardID), Common.SafeGetFullName(_projectStructure.ProjectHandle, guid2), Common.SafeGetFullName(_projectStructure.ProjectHandle, guid3));
                        }
                    }
                    catch
                    {
                        // Any failure flags the rollback before the exception is rethrown.
                        this._rollbackMove = true;
                        throw;
                    }
                    finally
                    {
                        // Cleanup always closes the undo action, detaches the handler and clears
                        // the flag, so a later rollback query does not use a stale state.
                        APEnvironment.ObjectMgr.GetUndoManager(_projectStructure.ProjectHandle).EndCompoundAction();
                        _projectStructure.QueryRollback -= OnQueryRollbackForMove;
                        this._rollbackMove = false;
                    }
                }
            }
        }

        /// <summary>
        /// Calculate position for insertion in a node.
        /// </summary>
        /// <param name="thisParentNode"></param>
        /// <param name="thisIndex">index of this node in the parent node</param>
        /// <param name="parentNode"></param> 
        /// <param name="index">index in the parent node.</param>
        /// <returns>insert index after calculation</returns>
        private static IPSNode CalculateInsertionPosition(IPSNode thisParentNode, int thisIndex, IPSNode parentNode, int index)
        {
            // A negative index means no position, and the target parent is returned unchanged,
            // even when it is null.
            if (index < 0)
            {
                return parentNode;
            }
            // A position can only be given for a parent whose children are ordered.
            if (parentNode == null || !parentNode.OrderedSubObjects)
            {
                throw new ArgumentException("index must be -1 if the new parent node does not have sorted children.");
            }
            // Within the same parent the moved node's old slot is gone by now, so targets after it
            // shift down by one. With the old index 2 and a requested index 5, index 4 is used.
            if (object.Equals(thisParentNode, parentNode) && index > thisIndex)
            {
                index--;
            }
            IPSNode[] nodes = parentNode.GetNodes();
            // An index past the last remaining child returns the parent itself, so the paste goes
            // into the parent.
            if (index >= nodes.Length)
            {
                return parentNode;
            }
            // Children are sorted by Index before the pick. With remaining Index values 0, 1 and
            // 2, index 1 returns the child with Index 1, which Move then uses as the paste target.
            Array.Sort(nodes, (IPSNode n, IPSNode m) => n.Index.CompareTo(m.Index));
            return nodes[index];
        }

        /// <summary>
        /// Queries for rollback.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnQueryRollbackForMove(object sender, PSQueryRollbackEventArgs e)
        {
            // The flag is cleared after one rollback, so one failed move triggers at most one
            // rollback.
            if (this._rollbackMove)
            {
                e.DoRollback();
                this._rollbackMove = false;
            }
        }

        /// <inheritdoc/>
        public override bool CanPasteFromStream(Stream stream)
        {
            // Paste checks are passed to the structured view together with this object's view node
            // as the target.
            return GetStructuredView().CanPasteFromStream(GetSVNode(), stream);
        }

        /// <inheritdoc/>
        public override bool CanPasteFromStream(Stream stream, Guid archiveReaderGuid)
        {
            return GetStructuredView().CanPasteFromStream(GetSVNode(), stream, archiveReaderGuid);
        }

        /// <inheritdoc/>
        public override bool CanPasteFromStream(IPSObjectStream objectStream)
        {
            // A stream that is not an ISVObjectStream yields false without asking the view.
            return objectStream is ISVObjectStream && GetStructuredView().CanPasteFromStream(GetSVNode(), (ISVObjectStream) objectStream);
        }

        /// <inheritdoc/>
        public override void PasteFromStream(Stream stream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                // The wrappers turn the caller's project-structure handlers into the view's
                // callbacks, and the first two also receive the structure.
                PasteEventHandlerWrapper pasteHandlerWrapper = new PasteEventHandlerWrapper(_projectStructure, progressHandler);
                PasteConflictEventHandlerWrapper conflictHandlerWrapper = new PasteConflictEventHandlerWrapper(_projectStructure, conflictHandler);
                GetStructuredView().PasteFromStream(GetSVNode(), stream, pasteHandlerWrapper.Call, conflictHandlerWrapper.Call);
            }
        }

        /// <inheritdoc/>
        public override void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                PasteEventHandlerWrapper pasteHandlerWrapper = new PasteEventHandlerWrapper(_projectStructure, progressHandler);
                PasteConflictEventHandlerWrapper conflictHandlerWrapper = new PasteConflictEventHandlerWrapper(_projectStructure, conflictHandler);
                PasteSkipEventHandlerWrapper skipHandlerWrapper = new PasteSkipEventHandlerWrapper(skipHandler);
                GetStructuredView().PasteFromStream(GetSVNode(), stream, archiveReaderGuid, pasteHandlerWrapper.Call, conflictHandlerWrapper.Call, skipHandlerWrapper.Call);
            }
        }

        /// <inheritdoc/>
        public override void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                // The null check runs after the transaction scope has been opened, and a null
                // stream leaves it through disposal.
                if (objectStream == null)
                {
                    throw new ArgumentNullException("objectStream");
                }
                PasteEventHandlerWrapper pasteHandlerWrapper = new PasteEventHandlerWrapper(_projectStructure, progressHandler);
                PasteConflictEventHandlerWrapper conflictHandlerWrapper = new PasteConflictEventHandlerWrapper(_projectStructure, conflictHandler);
                PasteSkipEventHandlerWrapper skipHandlerWrapper = new PasteSkipEventHandlerWrapper(skipHandler);
                // The cast throws InvalidCastException when the stream is not an ISVObjectStream,
                // unlike CanPasteFromStream, which returns false.
                GetStructuredView().PasteFromStream(GetSVNode(), (ISVObjectStream)objectStream, pasteHandlerWrapper.Call, conflictHandlerWrapper.Call, skipHandlerWrapper.Call);
            }
        }

        /// <inheritdoc/>
        public override void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling pasteFolderHandling)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                PasteEventHandlerWrapper pasteHandlerWrapper = new PasteEventHandlerWrapper(_projectStructure, progressHandler);
                PasteConflictEventHandlerWrapper conflictHandlerWrapper = new PasteConflictEventHandlerWrapper(_projectStructure, conflictHandler);
                PasteSkipEventHandlerWrapper skipHandlerWrapper = new PasteSkipEventHandlerWrapper(skipHandler);
                // This overload also passes the folder handling for the paste to the view.
                GetStructuredView().PasteFromStream(GetSVNode(), stream, archiveReaderGuid, pasteHandlerWrapper.Call, conflictHandlerWrapper.Call, skipHandlerWrapper.Call, pasteFolderHandling);
            }
        }

        /// <inheritdoc/>
        public override void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling pasteFolderHandling)
        {
            using (XactScope xaction = SaveCritical.Xaction())
            {
                if (objectStream == null)
                {
                    throw new ArgumentNullException("objectStream");
                }
                PasteEventHandlerWrapper pasteHandlerWrapper = new PasteEventHandlerWrapper(_projectStructure, progressHandler);
                PasteConflictEventHandlerWrapper conflictHandlerWrapper = new PasteConflictEventHandlerWrapper(_projectStructure, conflictHandler);
                PasteSkipEventHandlerWrapper skipHandlerWrapper = new PasteSkipEventHandlerWrapper(skipHandler);
                GetStructuredView().PasteFromStream(GetSVNode(), (ISVObjectStream)objectStream, pasteHandlerWrapper.Call, conflictHandlerWrapper.Call, skipHandlerWrapper.Call, pasteFolderHandling);
            }
        }

        /// <inheritdoc/>
        internal override bool IsRemoved
        {
            // A node of this class always reports that it is not removed, so FindNode never hides
            // it.
            get { return false; }
        }

        #endregion IPSNode Members

        #region ExistingPSNode Members

        /// <summary>
        /// Constructs the <b>ExistingPSNode</b>.
        /// </summary>
        /// <param name="projectStructure"></param>
        /// <param name="objectGuid">The GUID of the object which this node represent.</param>
        internal ExistingPSNode (ProjectStructure projectStructure, Guid objectGuid)
            : base (projectStructure, objectGuid)
        {
        }

        /// <summary>
        /// Gets the SVNode for an existing object.
        /// </summary>
        /// <returns>The SVNode or null if there is no existing object.</returns>
        internal SVNode GetSVNode()
        {
            // Existence is checked first, and null is returned when the object is no longer in the
            // project.
            if (APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
            {
                // The view node is fetched or created on demand, which is why the node itself
                // holds no reference to it.
                return (SVNode) GetStructuredView().GetOrCreateNode(ObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// Gets the StructuredView which contains this node.
        /// </summary>
        private StructuredView GetStructuredView()
        {
            // The structure picks the structured view by object GUID, so different objects can
            // resolve to different views.
            return _projectStructure.GetStructuredView(ObjectGuid);
        }

        #endregion ExistingPSNode Members
    }
}
