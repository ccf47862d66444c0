using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    /// <summary>
    /// Base compare provider: builds a tree for each side of the same object type and collects
    /// accepted changes in a modifications table that is written only into the left object.
    /// </summary>
    internal abstract class AbstractDiffContentProvider : IDiffGenericContentProvider
    {
        #region Methods
        protected readonly int _nLeftProjectHandle;
        private readonly int _nRightProjectHandle;
        protected readonly Guid _leftObjectGuid;
        private readonly Guid _rightObjectGuid;

        private IDiffGenericViewer _parentViewer;

        /// <summary>
        /// Collects every accepted change; nothing touches the project until Finish is called with
        /// commit set.
        /// </summary>
        protected readonly IDiffGenericModificationsTable _modifications;

        protected abstract IDiffGenericNode GetTree(int projectHandle, Guid objectGuid);
        #endregion Methods

        #region Constructor(s)
        internal AbstractDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
                                             int nRightProjectHandle, Guid rightObjectGuid)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;

            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;

            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        /// <summary>
        /// Returns whichever side is present, preferring the left; null only if both sides are
        /// missing.
        /// </summary>
        protected IDiffGenericNode GetFirstNode(IDiffGenericNodePair selection)
        {
            if (null == selection.Left)
            {
                return selection.Right;
            }
            return selection.Left;
        }
        #endregion Constructor(s)

        #region IDiffGenericContentProvider Member
        public IDiffGenericViewer ParentViewer
        {
            get
            {
                return _parentViewer;
            }
            set
            {
                // Null is rejected because CanAcceptSingle and GetParentNode rely on the viewer.
                if (null == value)
                {
                    throw new ArgumentNullException("ContainingViewer");
                }
                _parentViewer = value;
            }
        }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_nLeftProjectHandle, _leftObjectGuid);
        }
        
        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_nRightProjectHandle, _rightObjectGuid);
        }

        /// <summary>
        /// Does nothing when commit is false or nothing was accepted, so the left object is only
        /// taken for modification when there are changes.
        /// </summary>
        public virtual void Finish(bool commit)
        {
            if ((false == commit) || (false == IsDirty()))
            {
                return;
            }

            IMetaObject left = null;
            try
            {
                left = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);

                _modifications.AssignModifications(left.Object);

            }
            finally
            {
                if (null != left)
                {
                    // Releases the object even if assigning modifications throws.
                    APEnvironment.ObjectMgr.SetObject(left, commit, this);
                }
            }
        }

        /// <summary>
        /// A node present on one side only is acceptable only when it is a list member marked for
        /// insert or delete; otherwise non-editable nodes are refused and the decision is left to
        /// parents.
        /// </summary>
        public virtual bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if ((null == selection.Left) && (null == selection.Right))
            {
                return false;
            }

            // set one of the selection items as first item to minimize the amount of null checking below
            GetFirstNode(selection);

            // now check if the left or the right node is missing and determine if the list-member-node doesn't
            // support a deletion or insertion
            if (null == selection.Left)
            {
                IDiffGenericNodeWithAttribute rightAttribNode = selection.Right as IDiffGenericNodeWithAttribute;
                return (null != rightAttribNode) &&
                       rightAttribNode.HasAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
            }
            if (null == selection.Right)
            {
                IDiffGenericNodeWithAttribute leftAttribNode = selection.Left as IDiffGenericNodeWithAttribute;
                return (null != leftAttribNode) &&
                       leftAttribNode.HasAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
            }

            // neither left nor right node doesn't exist? now it must be either modified or doesn't have a diff at all

            // we cannot accept NonEditableDiffNodes
            if (selection.Left is NonEditableDiffNode)
            {
                return false;
            }

            // following code snippet delegates the replace of two AlarmNotifiableType-trees to the
            // implementation of the AlarmNotificationActionsDiffNode

            // checked if we are in an AlarmNotifiableType Tree or not
            IDiffGenericNodePair parentNode = GetParentNode(selection.Left);
            // Children of a replaceable node are always acceptable, because accepting replaces the
            // whole subtree rather than a single value.
            if ((null != parentNode) && (parentNode.Left is IDiffGenericNodeWithReplacableChildren))
            {
                return true;
            }

            // ask nameproducing parents for another decision
            IAcceptSingleChecker checkerParent =
                NodeUtilities.GetAcceptSingleCheckerParent(selection.Left, ParentViewer, true);
            // Without a checking parent the pair is accepted by default.
            return (null == checkerParent) || checkerParent.CanAcceptSingle(ParentViewer, selection.Left, selection.Right);
        }

        /// <summary>
        /// Records the accepted change in the modifications table; returns true only for list
        /// insertions, list deletions and child replacement.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if ((null == selection.Left) && (null == selection.Right))
            {
                return false;
            }

            // check if a node is missing and if the parent is a list-node which accepts deletion/insertion of child,
            // we accept it, else this function will not return true
            if ((null == selection.Left) && (null != selection.Right))
            {
                // The parent pair is found through the right member because the inserted member
                // only exists there; its left side is the list that receives the insertion.
                IDiffGenericListNode leftParentListNode = (GetParentNode(selection.Right).Left) as IDiffGenericListNode;
                IDiffGenericListMemberNode rightListMemberNode = selection.Right as IDiffGenericListMemberNode;
                if ((null != leftParentListNode) && (null != rightListMemberNode))
                {
                    _modifications.AcceptInsertionToList(leftParentListNode, rightListMemberNode);
                    return true;
                }
            }

            else if ((null != selection.Left) && (null == selection.Right))
            {
                // The list node comes from the left tree because the deleted member only exists
                // there.
                IDiffGenericListNode leftParentListNode = (GetParentNode(selection.Left).Left) as IDiffGenericListNode;
                IDiffGenericListMemberNode leftListMemberNode = selection.Left as IDiffGenericListMemberNode;
                if ((null != leftParentListNode) && (null != leftListMemberNode))
                {
                    _modifications.AcceptDeletionFromList(leftParentListNode, leftListMemberNode);
                    return true;
                }
            }

            // ask the parent if an acceptSingleChecker changes the behaviour
            else
            {
                // following code snippet delegates the replace of two AlarmNotifiableType-trees to the
                // implementation of the AlarmNotificationActionsDiffNode

                // checked if we are in an AlarmNotifiableType Tree or not
                IDiffGenericNodePair parentNode = GetParentNode(selection.Left);
                if ((null != parentNode) && (parentNode.Left is IDiffGenericNodeWithReplacableChildren))
                {
                    IDiffGenericNodeWithReplacableChildren replaceableNode = (IDiffGenericNodeWithReplacableChildren)parentNode.Left;
                    // Replaces all children of the left parent with those of the right parent, so
                    // sibling values are accepted together with the selected one.
                    _modifications.AcceptChildReplacements(replaceableNode,0, parentNode.Right);
                    return true;
                }

                // Plain value changes are recorded but still return false.
                _modifications.AcceptValueModification(selection);
            }

            return false;
        }


        public virtual bool IsDirty()
        {
            return _modifications.IsDirty();
        }
        #endregion IDiffGenericContentProvider Member

        #region Private Methods
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(ParentViewer != null, "ParentViewer != null");
            // Looks the parent up through the viewer, because nodes do not keep a reference to
            // their parent pair.
            return ParentViewer.GetParentNode(node);
        }
        #endregion Private Methods
    }
}
