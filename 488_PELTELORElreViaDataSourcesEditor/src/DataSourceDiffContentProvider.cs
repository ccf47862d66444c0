/*
 * Builds the comparison trees for two data source objects and records which differences the user
 * accepts, writing them into the left object only at the end. The viewer sets ParentViewer and
 * then calls GetLeftTree and GetRightTree, which the concrete subclass builds from a sentinel root
 * holding mapping instance, mapping type and general setting categories. The CanAccept and Accept
 * calls record insertions, deletions or value changes in one modifications table, which the tree
 * nodes also read to show accepted values. Nothing changes until Finish(true) fetches the left
 * object for modification, assigns the recorded entries and hands the object back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Holds the project handle and object guid for each side, plus one modifications table per
    /// provider instance, shared by every accept call and by the nodes a subclass builds.
    /// </summary>
    internal abstract class DataSourceBaseDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBlockAccept
    {
        protected readonly int _nLeftProjectHandle;

        protected readonly int _nRightProjectHandle;

        protected readonly Guid _leftObjectGuid;

        protected readonly Guid _rightObjectGuid;

        protected IDiffGenericViewer _parentViewer;

        protected readonly IDiffGenericModificationsTable _modifications;

        /// <summary>
        /// Subclasses return the root node of the tree for the object given by handle and guid; the
        /// same method serves the left side and the right side.
        /// </summary>
        protected abstract IDiffGenericNode GetTree(int projectHandle, Guid objectGuid);

        internal DataSourceBaseDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;

            // Created once here; the accept methods add to it, Finish applies it, and subclasses
            // pass the same table into their nodes so GetString can show accepted values.
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        public IDiffGenericViewer ParentViewer
        {
            get { return _parentViewer; }
            set
            {
                // GetParentNode reads this property, so it must be set before CanInsert, Insert or
                // Delete run.
                if (value == null)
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
        /// Returns true only for a mapping instance node whose parent pair has a left side, because
        /// an insertion is recorded against the left parent's list.
        /// </summary>
        private bool CanInsert(IDiffGenericNode node)
        {
            // Currently only node.MappingInstance are insertable;
            IDiffGenericNodePair nodeParent = GetParentNode(node);
            if (nodeParent == null || nodeParent.Left == null)
            {
                // this can happen only if the node and its parent are missing;
                // otherwise it would come in as a moved node.
                return false;
            }

            if (node is MappingInstanceDiffNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike CanInsert, this checks only the node type and does not look up the parent.
        /// </summary>
        private bool CanDelete(IDiffGenericNode node)
        {
            if (node is MappingInstanceDiffNode)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Checks if the current state allows this accept
        /// </summary>
        /// <param name="selection">node pair for which the acceptance is to be checked</param>
        /// <returns>true if acceptance is OK; false if not</returns>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            // The checks below choose by which side is missing: a missing left means insertion, a
            // missing right means deletion.
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // When both sides are present, acceptance needs both to be the same listed node type.
            // For example, ValueDiffNode on both sides gives true, while ValueDiffNode on the left
            // and SentinelCategoryDiffNode on the right gives false.
            if (selection.Left == null)
            {
                // Missing node, must be an insertion
                return CanInsert(selection.Right);
            }
            else if (selection.Right == null)
            {
                // Missing node, must be a deletion
                return CanDelete(selection.Left);
            }

            // If both are set, modification possible if it is a node with value
            else if (!(selection.Left is ValueDiffNode && selection.Right is ValueDiffNode) 
                && !(selection.Left is MappingInstanceDiffNode && selection.Right is MappingInstanceDiffNode)
                && !(selection.Left is MappingInstanceCreateOrMapNode && selection.Right is MappingInstanceCreateOrMapNode) 
                && !(selection.Left is MappingInstanceMappingTypeNameNode && selection.Right is MappingInstanceMappingTypeNameNode) 
                && !(selection.Left is MappingInstanceAccessRightNode && selection.Right is MappingInstanceAccessRightNode) 
                && !(selection.Left is MappingInstanceRemoteVariableNameNode && selection.Right is MappingInstanceRemoteVariableNameNode)
                && !(selection.Left is MappingTypeDiffNode && selection.Right is MappingTypeDiffNode)
                && !(selection.Left is MappingTypeCreateOrMapNode && selection.Right is MappingTypeCreateOrMapNode) 
                && !(selection.Left is MappingTypeMappingTypeNameNode && selection.Right is MappingTypeMappingTypeNameNode) 
                && !(selection.Left is MappingTypeRemoteVariableNameNode && selection.Right is MappingTypeRemoteVariableNameNode)
                && !(selection.Left is SentinelCategoryDiffNode && selection.Right is SentinelCategoryDiffNode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the lookup to the viewer, so ParentViewer must already be set.
        /// </summary>
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            return ParentViewer.GetParentNode(node);
        }

        private void Insert(IDiffGenericNode nodeToInsert)
        {
            // The inserted right-side node is cast to a list member and passed with the parent
            // pair's left list, so the table records the insertion into the left object's list.
            IDiffGenericListMemberNode insertBefore = nodeToInsert as IDiffGenericListMemberNode;
            IDiffGenericListNode parentListNode = GetParentNode(nodeToInsert).Left as IDiffGenericListNode;

            _modifications.AcceptInsertionToList(parentListNode, insertBefore);
        }

        private void Delete(IDiffGenericNode nodeToDelete)
        {
            // Mirrors Insert: the left-side node and its parent's left list are recorded as a
            // deletion.
            IDiffGenericListMemberNode deleteBefore = nodeToDelete as IDiffGenericListMemberNode;
            IDiffGenericListNode parentListNode = GetParentNode(nodeToDelete).Left as IDiffGenericListNode;

            _modifications.AcceptDeletionFromList(parentListNode, deleteBefore);
        }

        /// <summary>
        /// Accept the new value from the right node to the left node or viceversa
        /// </summary>
        /// <remarks>
        /// It means that it will change the object (probably but not necessarily the one on the left side) upon Finish()
        /// If conflicting changes exist in the modityingAccept with this modification, only the latest modifies the latter
        /// </remarks>
        /// <param name="selection">node pair whose difference is to be accepted</param>
        /// <returns>true: Modification was accepted; false: modification was not accepted (value not defined).</returns>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            // This method does no CanAcceptSingle check of its own and returns true in every
            // branch.
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // A node is missing, this is an insertion
            if (selection.Left == null)
            {
                Insert(selection.Right);
            }
            else if (selection.Right == null)
            {
                Delete(selection.Left);
            }
            else
            {
                // Both sides present: the pair is recorded as a value change, which nodes later
                // find through TryGetAcceptValue when building their display string.
                _modifications.AcceptValueModification(selection);
            }

            return true;
        }

        /// <summary>
        /// Whether there are some accepts recorded or not.
        /// Used to ask the user whether to finish only if necessary.
        /// </summary>
        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        /// <summary>
        /// Applies the recorded modifications to the left object.
        /// </summary>
        public void Finish(bool commit)
        {
            // Cancelling, or having nothing recorded, returns before any object is fetched for
            // modification.
            if (!commit || !IsDirty())
                return;

            IMetaObject obj = null;

            // The finally block hands the object back through SetObject with the commit flag even
            // if AssignModifications throws. If GetObjectToModify throws, obj stays null and
            // nothing is handed back.
            try
            {
                obj = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
                _modifications.AssignModifications(obj.Object);
            }
            finally
            {
                if (obj != null)
                {
                    APEnvironment.ObjectMgr.SetObject(obj, commit, this);
                }
            }
        }

        /// <summary>
        /// A pair counts as a block when either side is a mapping instance node or a mapping type
        /// node; each of the two checks can set the flag alone.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            var isBlock = false;
            if (selection.Left != null && selection.Left is MappingInstanceDiffNode)
            {
                isBlock = true;
            }
            else if (selection.Right != null && selection.Right is MappingInstanceDiffNode)
            {
                isBlock = true;
            }

            if (selection.Left != null && selection.Left is MappingTypeDiffNode)
            {
                isBlock = true;
            }
            else if (selection.Right != null && selection.Right is MappingTypeDiffNode)
            {
                isBlock = true;
            }

            return isBlock;
        }

        private void AcceptRecipeNode(IDiffGenericNodePair selection, IDiffGenericNodePair mappingNode, Dictionary<IDiffGenericNodePair, bool> acceptedNodes)
        {
        }

        /// <summary>
        /// Accept a node block, i.e. all sub-nodes as long as they are left+right modified nodes.
        /// </summary>
        /// <param name="selection">start node for acceptance</param>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            // Records the selected pair the same way AcceptSingle does, before deciding what to
            // report back.
            if (selection.Left == null)
            {
                Insert(selection.Right);
            }
            else if (selection.Right == null)
            {
                Delete(selection.Left);
            }
            else
            {
                _modifications.AcceptValueModification(selection);
            }

            // The result holds only the selection itself. For example, a mapping type pair with
            // both sides present gives a recorded value change and the result {selection: true}.
            // Any other node type gives an empty result, and child pairs are never listed
            // separately.
            var	acceptedNodes = new Dictionary<IDiffGenericNodePair, bool>();
            if (selection.Left != null && selection.Left is MappingInstanceDiffNode
                || selection.Right != null && selection.Right is MappingInstanceDiffNode)
            {
                acceptedNodes.Add(selection, true);
                return acceptedNodes;
            }
            if (selection.Left != null && selection.Left is MappingTypeDiffNode
                || selection.Right != null && selection.Right is MappingTypeDiffNode)
            {
                acceptedNodes.Add(selection, true);
                return acceptedNodes;
            }
            return acceptedNodes;
        }
    }

    /// <summary>
    /// Either reads both objects through the object manager by handle and guid, or builds a single
    /// tree from a data source object passed in directly.
    /// </summary>
    internal class DataSourceDiffContentProvider : DataSourceBaseDiffContentProvider
    {
        private IDataSourceObject _dso;

        internal DataSourceDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
            : base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
        {
        }

        /// <summary>
        /// Handles are 0 and guids are Guid.Empty here; GetTree then ignores them because _dso is
        /// set, so the left and right trees come from the same object.
        /// </summary>
        internal DataSourceDiffContentProvider(IDataSourceObject dso)
            : this(0, Guid.Empty, 0, Guid.Empty)
        {
            _dso = dso;
        }

        /// <summary>
        /// Used with the data source object constructor; the arguments passed on have no effect
        /// once _dso is set.
        /// </summary>
        internal IDiffGenericNode GetTree()
        {
            return GetTree(0, Guid.Empty);
        }

        protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
        {
            IDataSourceObject dso = null;

            if (_dso != null)
            {
                dso = _dso;
            }
            else
            {
                dso = (IDataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
            }
            // Tree shape: an undisplayed sentinel root, then one category node named after the
            // object, then mapping instances, mapping types and general settings in that order.
            var rootNode = new SentinelDiffNode(this);

            var root = new SentinelCategoryDiffNode(this, dso.MetaObject.Name, Icons.DataSourceSmall);
            root.AddChild(MappingInstanceTopLevelNodes(dso));
            root.AddChild(MappingTypes(dso));
            root.AddChild(GeneralSettingNodes(dso));
            rootNode.AddChild(root);
            return rootNode;
        }

        private DataSourceDiffNodeBase MappingInstanceTopLevelNodes(IDataSourceObject dso)
        {
            var rootNode = new MappingInstancesDiffNode(this);
            // One child for each top-level mapping, in the collection's order.
            foreach (var mappingChild in dso.Mapping.ToplevelMappings.Mappings)
            {
                rootNode.AddChild(new MappingInstanceDiffNode(this, _modifications, dso, mappingChild));
            }
            return rootNode;
        }

        private DataSourceDiffNodeBase MappingTypes(IDataSourceObject dso)
        {
            var rootNode = new MappingTypesDiffNode(this);
            foreach (var mappingTypeDef in dso.Mapping.MappingTypes)
            {
                rootNode.AddChild(new MappingTypeDiffNode(this, _modifications, dso, mappingTypeDef));
            }

            return rootNode;
        }

        private DataSourceDiffNodeBase GeneralSettingNodes(IDataSourceObject dso)
        {
            var rootNode = new GeneralSettingsDiffNode(this);
            // The general settings category holds only the update rate.
            rootNode.AddChild(new SettingUpdateRateNode(this, _modifications, dso.UpdateRate));
            return rootNode;
        }
    }
}
