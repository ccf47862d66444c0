/*
 * Supplies a generic diff viewer with two trees built from library-manager objects and turns the
 * user's accept actions into entries in a shared modifications table. Each side is read from a
 * project handle and object guid pair. An accepted selection records either a list deletion or
 * insertion for parented list members, or a value change for a pair of simple-value nodes.
 * Finish(commit) writes the collected changes into the left object only, and returns that object
 * to the object manager.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
    using System;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManEditor.GenericDiffNodes;
    using PELTELOR.ElreVia.ProjectCompare;

    public class LibManDiffContentProvider : IDiffGenericContentProvider2, IDiffGenericContentProvider
    {
        /// <summary>
        /// Holds every accepted change until Finish applies it; the constructor rejects null, so
        /// this is never null.
        /// </summary>
        public readonly IDiffGenericModificationsTable _modifications;
        private readonly int _nLeftProjectHandle;
        private readonly int _nRightProjectHandle;
        private readonly Guid _leftObjectGuid;
        private readonly Guid _rightObjectGuid;

        public LibManDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, IDiffGenericModificationsTable modificationTable)
        {
            this._nLeftProjectHandle = nLeftProjectHandle;
            this._leftObjectGuid = leftObjectGuid;
            this._nRightProjectHandle = nRightProjectHandle;
            this._rightObjectGuid = rightObjectGuid;
            if (modificationTable == null)
            {
                throw new ArgumentNullException("modificationTable");
            }
            this._modifications = modificationTable;
        }

        public IDiffGenericViewer ParentViewer { get; set; }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            // AcceptSingle and CanAcceptSingle share one decision, so a selection reported as
            // acceptable is exactly one that this method applies.
            var accepter = TryGetSingleAccepter(selection);
            if (accepter != null)
            {
                accepter(_modifications);
                return true;

            }

            return false;
        }

        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            return TryGetSingleAccepter(selection) != null;
        }

        /// <summary>
        /// Builds the action for a selection, or returns null when none applies. With a left list
        /// member and an empty right side, only a deletion is recorded. With members on both sides,
        /// the left deletion comes before the right insertion. Two simple-value nodes record one
        /// value modification for the pair.
        /// </summary>
        private static Action<IDiffGenericModificationsTable> TryGetSingleAccepter(IDiffGenericNodePair selection)
        {
            if (selection.Left == null && selection.Right == null)
            {
                return null;
            }

            IDiffGenericListMemberNodeWithParent leftMember = selection.Left as IDiffGenericListMemberNodeWithParent;
            IDiffGenericListMemberNodeWithParent rightMember = selection.Right as IDiffGenericListMemberNodeWithParent;
            // A non-null side that is not a list member skips this branch and falls through to the
            // simple-value check.
            if (rightMember != null || selection.Right == null)
            {
                if (leftMember != null || selection.Left == null)
                {
                    return (table) =>
                    {
                        if(leftMember != null)
                        {
                            table.AcceptDeletionFromList(leftMember.Parent, leftMember);
                        }
                        if(rightMember != null)
                        {
                            table.AcceptInsertionToList(rightMember.Parent, rightMember);
                        }
                    };
                }
            }

            // The `is` test is false for null, so both sides must be present here.
            if (selection.Left is IDiffGenericNodeWithSimpleValue && selection.Right is IDiffGenericNodeWithSimpleValue
                )
            {
                return delegate(IDiffGenericModificationsTable table)
                {
                    table.AcceptValueModification(selection);
                };
            }

            return null;
        }

        public void Finish(bool commit)
        {
            // Returning early means no object is taken for modification when the viewer is
            // cancelled or nothing was accepted.
            if (!commit || !this.IsDirty())
            {
                return;
            }
            IMetaObject objectToModify = null;
            try
            {
                // Changes always go into the left object; the right side is only ever read.
                objectToModify = APEnvironment.ObjectMgr.GetObjectToModify(this._nLeftProjectHandle, this._leftObjectGuid);
                this.Finish(objectToModify.Object);
            }
            finally
            {
                // SetObject still runs when applying the changes throws, provided
                // GetObjectToModify returned an object.
                if (objectToModify != null)
                {
                    APEnvironment.ObjectMgr.SetObject(objectToModify, true, null);
                }
            }
        }

        /// <summary>
        /// Lets a caller apply the table to an object it already holds, without involving the
        /// object manager.
        /// </summary>
        public void Finish(IObject objectToModify)
        {
            this._modifications.AssignModifications(objectToModify);
        }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(this._nLeftProjectHandle, this._leftObjectGuid);
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(this._nRightProjectHandle, this._rightObjectGuid);
        }

        public IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
        {
            IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            // The cast throws InvalidCastException if the stored object does not implement
            // ILibManObject.
            LibManObject.ILibManObject libManObject = (LibManObject.ILibManObject)objectToRead.Object;
            return LibManDiffGenericNode.Create(libManObject);
        }

        public bool IsDirty()
        {
            return this._modifications.IsDirty();
        }

        public void ResetModifications()
        {
            // Reset exists only on the extended table interface, so any other table makes this
            // throw InvalidOperationException.
            IDiffGenericModificationsTable2 table = this._modifications as IDiffGenericModificationsTable2;
            if (table == null)
            {
                throw new InvalidOperationException("Requires IDiffGenericModificationsTable2");
            }
            table.Reset();
        }
    }
}
