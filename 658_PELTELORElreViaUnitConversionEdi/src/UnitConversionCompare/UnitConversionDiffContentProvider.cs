/*
 * Compares two unit conversion objects as diff trees and applies the user's accepted differences
 * back to the left object. GetLeftTree and GetRightTree each build a sentinel root with one
 * ConversionDiffNode per conversion. The viewer then asks CanAccept* and Accept*, which are
 * forwarded to the provider that owns the selected node. Accepts only record changes in a
 * modifications table, and Finish later writes them into the left object. ParentViewer must be set
 * before any accept, because every parent lookup goes through it, and GetLeftTree must run before
 * block inserts or deletes, which target the stored left root.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare {

    /// <summary>A difference content provider for unit conversion objects.</summary>
    /// 
    internal class UnitConversionDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBlockAccept {
        /// <summary>
        /// Set by the viewer through ParentViewer and used by every parent walk below; it stays
        /// null until then.
        /// </summary>
        private IDiffGenericViewer _parentViewer = null;
        /// <summary>
        /// Collects every accepted change; IsDirty and Finish read it, and Finish uses it to
        /// rewrite the left object.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;
        /// <summary>
        /// Source of the left tree and the only object written back in Finish.
        /// </summary>
        private readonly IObjectProvider _leftProvider;
        /// <summary>
        /// Only read, through GetToRead in GetRightTree.
        /// </summary>
        private readonly IObjectProvider _rightProvider;
        
        // Reference to the left root node, used as target for the list operations
        private IDiffGenericListNode _LeftListNode;

        internal UnitConversionDiffContentProvider(IObjectProvider leftProvider, IObjectProvider rightProvider) {
            _leftProvider = leftProvider;
            _rightProvider = rightProvider;
            // Each provider gets its own table, so IsDirty reflects only accepts made through this
            // instance.
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }
        
        internal IDiffGenericModificationsTable ModificationsTable {
            get {return _modifications;}
        }

        #region IDiffGenericContentProvider functions

        public IDiffGenericViewer ParentViewer {
            get {
                return _parentViewer;
            }

            set {
                // Rejecting null means that, once assigned, the viewer used for parent lookups
                // cannot be cleared through this setter.
                if (value == null) {
                    throw new ArgumentNullException("ContainingViewer");
                }
                _parentViewer = value;
            }
        }

        /// Constructs the left tree from the data in the left ObjectProvider
        public IDiffGenericNode GetLeftTree() {
            // The cast holds because GetTree always returns a SentinelDiffNode, which implements
            // IDiffGenericListNode; the root is kept as the list target for DeleteBlock and
            // InsertBlock.
            _LeftListNode = (IDiffGenericListNode)GetTree(_leftProvider.GetToRead());
            return _LeftListNode;
        }            

        /// Constructs the right tree from the data in the right ObjectProvider
        public IDiffGenericNode GetRightTree () {
            // The right root is not stored; right-side nodes reach this class only as halves of a
            // selected pair.
            return GetTree(_rightProvider.GetToRead());
        }

        /// Write the modified data to the left ObjectProvider
        public void Finish(bool commit) {
            // Nothing is written unless the caller commits and at least one accept was recorded,
            // so cancelling or accepting nothing leaves the left object untouched.
            if (!commit || !IsDirty()) {
                return;	}

            IObject o = null;
            try {
                // Applies all recorded insertions, deletions and value changes to the editable
                // left object in one pass.
                o = _leftProvider.GetToModify();
                _modifications.AssignModifications(o);                
            }
            finally {
                // The finally block hands the object back through SetObject even if
                // AssignModifications throws; the null check covers the case where GetToModify
                // itself failed.
                if (o != null)
                    APEnvironment.ObjectMgr.SetObject(o.MetaObject, commit, this);
            }

        }

        public bool CanAcceptSingle(IDiffGenericNodePair selection) {
            if (selection == null) {
                throw new ArgumentNullException("selection");
            }
            
            if ((selection.Left == null) && (selection.Right == null)) {
                return false;
            }

            // The owning provider comes from the left node when present, else the right; when
            // another provider owns it the question is forwarded, so DoCanAcceptSingle only sees
            // this instance's nodes.
            IDiffGenericContentProviderBase p = ((selection.Left != null) ? selection.Left as IDiffGenericNodeWithProvider : selection.Right as IDiffGenericNodeWithProvider).Provider;
            if((selection==null) || (p==null)) {
                return false;
            }
            
            if(p==this) {
                return DoCanAcceptSingle(selection);
            }
            else {
                return p.CanAcceptSingle(selection);
            }
        }

        public bool AcceptSingle(IDiffGenericNodePair selection) {
            if (selection == null) {
                throw new ArgumentNullException("selection");
            }
            
            if ((selection.Left == null) && (selection.Right == null)) {
                return false;
            }

            // Uses the same owner dispatch as CanAcceptSingle, so a single accept is applied by
            // the provider that built the node.
            IDiffGenericContentProviderBase p = ((selection.Left != null) ? selection.Left as IDiffGenericNodeWithProvider : selection.Right as IDiffGenericNodeWithProvider).Provider;
            if (p == this) {
                return DoAcceptSingle(selection);
            }
            else {
                return p.AcceptSingle(selection);
            }
        }
        #endregion // IDiffGenericContentProvider functions

        public bool IsDirty() {
            return _modifications.IsDirty();
        }

        #region  IDiffGenericContentProviderBlockAccept funcitons
        /// <summary>
        /// Block accepts are offered only when the owning provider also implements the block
        /// interface; otherwise the answer is false.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection) {

            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if ((selection.Left == null) && (selection.Right == null))
            {
                return false;
            }

            IDiffGenericNodeWithProvider o = ((selection.Left != null) ? selection.Left : selection.Right) as IDiffGenericNodeWithProvider;
            IDiffGenericContentProviderBlockAccept p = null;
            if (o.Provider is IDiffGenericContentProviderBlockAccept)
                p = o.Provider as IDiffGenericContentProviderBlockAccept;

            if ((selection == null) || (p == null))
            {
                return false;
            }

            if (p == this)
            {
                return DoCanAcceptBlock(selection);
            }
            else
            {
                return p.CanAcceptBlock(selection);
            }
        }

        
        /// <summary>
        /// Returns the affected node pairs, each with a flag; ModifyBlock sets it true for
        /// whole-conversion replacements and false for value changes, while InsertBlock and
        /// DeleteBlock set it true. Null is returned when both sides are empty.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if ((selection.Left == null) && (selection.Right == null))
            {
                return null;
            }

            IDiffGenericNodeWithProvider nodeCheck = ((selection.Left != null) ? selection.Left : selection.Right) as IDiffGenericNodeWithProvider;
            IDiffGenericContentProviderBlockAccept prov = null;
            if (nodeCheck.Provider is IDiffGenericContentProviderBlockAccept)
                prov = nodeCheck.Provider as IDiffGenericContentProviderBlockAccept;

            // This provider handles its own nodes directly, and anything else goes to the owning
            // provider's AcceptBlock.
            if (prov == this)
            {
                return DoAcceptBlock(selection);
            }
            else
            {
                return prov.AcceptBlock(selection);
            }

        }
        #endregion // IDiffGenericContentProviderBlockAccept functions



        #region Modify via private functions

        // Block Accept in General
        private bool DoCanAcceptBlock(IDiffGenericNodePair singleSelection)
        {
            if ((singleSelection.Left == null) && (singleSelection.Right == null))
            {
                return false;
            }

            // A node present only on the right is an insertion candidate.
            if (singleSelection.Left == null)
            {
                return CanInsertBlock(singleSelection.Right);
            }
            // A node present only on the left is a deletion candidate.
            if (singleSelection.Right == null)
            {
                return CanDeleteBlock(singleSelection.Left);
            }

            // With both sides present the block is a modification.
            return CanModifyBlock(singleSelection.Left, singleSelection.Right);
        }
        
        /// <summary>
        /// A single accept only changes a value in place, so pairs missing either side are refused.
        /// </summary>
        private bool DoCanAcceptSingle(IDiffGenericNodePair singleSelection)
        {
            if ((singleSelection.Left == null) && (singleSelection.Right == null))
            {
                return false;
            }

            if (singleSelection.Left == null)
            {
                return false;
            }
            if (singleSelection.Right == null)
            {
                return false;
            }

            // Values of a conversion whose type uses a condition setting need a block accept.
            if (OwningConversionUsesConditionSetting(singleSelection.Left))
            {
                return false;
            }

            // Decides by node kind, with the coupled type and condition pairs checked against
            // their siblings.
            return CanModifySingle(singleSelection.Left, singleSelection.Right);
        }

        /// <summary>
        /// Walks up to the conversion that owns the node and tells whether its type uses a
        /// condition setting.
        /// </summary>
        private bool OwningConversionUsesConditionSetting(IDiffGenericNode node)
        {
            // Starts at the node's parent and climbs by the left half until it finds a
            // ConversionDiffNode; nodes becomes null if the walk runs out first.
            IDiffGenericNodePair nodes = _parentViewer.GetParentNode(node);
            while (nodes != null)
            {
                if (nodes.Left is ConversionDiffNode)
                    break;
                else
                    nodes = _parentViewer.GetParentNode(nodes.Left);
            }
            // True only when an owning conversion was found and its conversion type implements
            // IConversionTypeUsesConditionSetting2.
            return nodes != null && (nodes.Left as ConversionDiffNode).Conversion.ConversionType is IConversionTypeUsesConditionSetting2;
        }

        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> DoAcceptBlock(IDiffGenericNodePair singleSelection)
        {
            // Left missing means the right node is added; right missing means the left node is
            // removed; otherwise the values are modified.
            if (singleSelection.Left == null)
            {
                return InsertBlock(singleSelection.Right);
            }
            else if (singleSelection.Right == null)
            {
                return DeleteBlock(singleSelection.Left);
            }
            else if ((singleSelection.Left != null) && (singleSelection.Right != null))
            {
                return ModifyBlock(singleSelection);
            }
            else
            {
                return new Dictionary<IDiffGenericNodePair, bool>();
            }
        }
        
        private bool DoAcceptSingle(IDiffGenericNodePair singleSelection)
        {
            // Values of a conversion whose type uses a condition setting are refused here and must
            // be accepted as a block.
            if (OwningConversionUsesConditionSetting(singleSelection.Left))
                return false;

            // Pairs with a missing side fall through to false without any change being recorded.
            return ((singleSelection.Left != null) && (singleSelection.Right != null)) ? ModifySingle(singleSelection) : false;
        }



        // ########################################################### Block Accept


        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> ModifyBlock(IDiffGenericNodePair nodes)
        {
            // Finds the owning conversion by the same left-side climb as
            // OwningConversionUsesConditionSetting.
            IDiffGenericNodePair nodeConvParent = _parentViewer.GetParentNode(nodes.Left);
            while (nodeConvParent != null)
            {
                if (nodeConvParent.Left is ConversionDiffNode)
                    break;
                else
                    nodeConvParent = _parentViewer.GetParentNode(nodeConvParent.Left);
            }
            if (nodeConvParent != null)
            {
                IUnitConversionBase convType = (nodeConvParent.Left as ConversionDiffNode).Conversion;
                IConversionTypeUsesConditionSetting2 hasCondition = convType.ConversionType as IConversionTypeUsesConditionSetting2;
                // For condition-using types the whole conversion is replaced, whatever child was
                // selected: the value change on the conversion pair is recorded, then the left
                // conversion is deleted and the right one inserted.
                if (hasCondition != null)
                {
                    ConversionNodePair msg = new ConversionNodePair(nodeConvParent.Left, nodeConvParent.Right);
                    _modifications.AcceptValueModification(msg);

                    DeleteBlock(nodeConvParent.Left);
                    InsertBlock(nodeConvParent.Right);

                    // Only the conversion pair is reported, flagged true; the results of
                    // DeleteBlock and InsertBlock are dropped.
                    return new Dictionary<IDiffGenericNodePair, bool>() { { nodeConvParent, true } };
                }
            }

            // Holds the sibling pair accepted together with the selected one, if any.
            IDiffGenericNodePair otherAffectedNode = null;

            // The type setting and the conversion type are accepted as a couple, and so are the
            // condition setting and the condition type. For example, accepting a
            // SingleNodeTypeSetting pair also records its SingleNodeConversionType sibling, and
            // both pairs come back flagged false.
            if (nodes.Left is SingleNodeTypeSetting)
            {
                otherAffectedNode = ModifyConversionType(nodes);
            }
            if (nodes.Left is SingleNodeConversionType)
            {
                otherAffectedNode = ModifyTypeSetting(nodes);
            }
            if (nodes.Left is SingleNodeConditionSetting)
            {
                otherAffectedNode = ModifyConditionType(nodes);
            }
            if (nodes.Left is SingleNodeConditionType)
            {
                otherAffectedNode = ModifyConditionSetting(nodes);
            }


            // Two conversion nodes are handled by replacement, not by a value change, so the
            // function returns before AcceptValueModification is called.
            if (nodes.Left is ConversionDiffNode)
            {
                DeleteBlock(nodes.Left);
                InsertBlock(nodes.Right);

                return new Dictionary<IDiffGenericNodePair, bool>() { { nodes, true } };
            }
            
            // Records the selected value change after any sibling change.
            _modifications.AcceptValueModification(nodes);

            Dictionary<IDiffGenericNodePair, bool> ret = new Dictionary<IDiffGenericNodePair, bool>();
            ret.Add(nodes, false);
            if (otherAffectedNode != null)
                ret.Add(otherAffectedNode, false);

            return ret;
        }



        // ########################################################### Single Accept

        private bool ModifySingle(IDiffGenericNodePair nodes)
        {

            // Only the setting nodes reach here, since CanModifySingle refuses conversion-type and
            // condition-type nodes. Each setting pulls its matching type sibling along, and the
            // method returns false after recording.
            if (nodes.Left is SingleNodeTypeSetting)
            {
                ModifyConversionType(nodes);
            }
            if (nodes.Left is SingleNodeConditionSetting)
            {
                ModifyConditionType(nodes);
            }

            _modifications.AcceptValueModification(nodes);

            return false;
        }

        #endregion
        // ########################################################### Helpers

        private IDiffGenericNodePair ModifyConditionType(IDiffGenericNodePair nodes)
        {
            // Finds the SingleNodeConditionType sibling under the same parent on each side and
            // records that pair; it returns the pair, or null when either side has none.
            IDiffGenericNodePair parent = ParentViewer.GetParentNode(nodes.Left);
            SingleNodeConditionType sntLeft = null;
            SingleNodeConditionType sntRight = null;

            // A parent with a single child holds only the selected node, so it has no sibling to
            // search.
            if (parent.Left.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Left.ChildNodes)
                {
                    if (n is SingleNodeConditionType)
                    {
                        sntLeft = n as SingleNodeConditionType;
                        break;
                    }
                }
            }

            if (parent.Right.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Right.ChildNodes)
                {
                    if (n is SingleNodeConditionType)
                    {
                        sntRight = n as SingleNodeConditionType;
                        break;
                    }
                }
            }

            if ((sntLeft != null) && (sntRight != null))
            {
                ConversionNodePair condTypeMsg = new ConversionNodePair(sntLeft, sntRight);
                _modifications.AcceptValueModification(condTypeMsg);
                return condTypeMsg;
            }
            return null;
        }

        /// <summary>
        /// Mirrors ModifyConditionType, pairing the SingleNodeConditionSetting siblings instead.
        /// </summary>
        private IDiffGenericNodePair ModifyConditionSetting(IDiffGenericNodePair nodes)
        {
            IDiffGenericNodePair parent = ParentViewer.GetParentNode(nodes.Left);
            SingleNodeConditionSetting sntLeftSetting = null;
            SingleNodeConditionSetting sntRightSetting = null;

            if (parent.Left.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Left.ChildNodes)
                {
                    if (n is SingleNodeConditionSetting)
                    {
                        sntLeftSetting = n as SingleNodeConditionSetting;
                        break;
                    }
                }
            }

            if (parent.Right.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Right.ChildNodes)
                {
                    if (n is SingleNodeConditionSetting)
                    {
                        sntRightSetting = n as SingleNodeConditionSetting;
                        break;
                    }
                }
            }

            if ((sntLeftSetting != null) && (sntRightSetting != null))
            {
                ConversionNodePair condSettingMsg = new ConversionNodePair(sntLeftSetting, sntRightSetting);
                _modifications.AcceptValueModification(condSettingMsg);
                return condSettingMsg;
            }
            return null;
        }

        /// <summary>
        /// Mirrors ModifyConditionType, pairing the SingleNodeTypeSetting siblings instead.
        /// </summary>
        private IDiffGenericNodePair ModifyTypeSetting(IDiffGenericNodePair nodes)
        {
            IDiffGenericNodePair parent = ParentViewer.GetParentNode(nodes.Left);
            SingleNodeTypeSetting sntLeftSetting = null;
            SingleNodeTypeSetting sntRightSetting = null;

            if (parent.Left.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Left.ChildNodes)
                {
                    if (n is SingleNodeTypeSetting)
                    {
                        sntLeftSetting = n as SingleNodeTypeSetting;
                        break;
                    }
                }
            }

            if (parent.Right.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Right.ChildNodes)
                {
                    if (n is SingleNodeTypeSetting)
                    {
                        sntRightSetting = n as SingleNodeTypeSetting;
                        break;
                    }
                }
            }

            if ((sntLeftSetting != null) && (sntRightSetting != null))
            {
                ConversionNodePair typeSettingMsg = new ConversionNodePair(sntLeftSetting, sntRightSetting);
                _modifications.AcceptValueModification(typeSettingMsg);
                return typeSettingMsg;
            }
            return null;
        }

        /// <summary>
        /// Mirrors ModifyConditionType, pairing the SingleNodeConversionType siblings instead.
        /// </summary>
        private IDiffGenericNodePair ModifyConversionType(IDiffGenericNodePair nodes)
        {
            IDiffGenericNodePair parent = ParentViewer.GetParentNode(nodes.Left);
            SingleNodeConversionType sntLeft = null;
            SingleNodeConversionType sntRight = null;

            if (parent.Left.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Left.ChildNodes)
                {
                    if (n is SingleNodeConversionType)
                    {
                        sntLeft = n as SingleNodeConversionType;
                        break;
                    }
                }
            }

            if (parent.Right.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in parent.Right.ChildNodes)
                {
                    if (n is SingleNodeConversionType)
                    {
                        sntRight = n as SingleNodeConversionType;
                        break;
                    }
                }
            }

            if ((sntLeft != null) && (sntRight != null))
            {
                ConversionNodePair convTypeMsg = new ConversionNodePair(sntLeft, sntRight);
                _modifications.AcceptValueModification(convTypeMsg);
                return convTypeMsg;
            }
            return null;
        }

        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> DeleteBlock(IDiffGenericNode nodeToDelete)
        {
            IDiffGenericNodePair nodePairToDelete = null;
            // For a child node, the climb by left halves goes up to the enclosing
            // ConversionDiffNode, so the whole conversion is deleted, not just the child.
            if (!(nodeToDelete is ConversionDiffNode))
            {
                nodePairToDelete = ParentViewer.GetParentNode(nodeToDelete);
                while (!(nodePairToDelete.Left is ConversionDiffNode))
                {
                    nodePairToDelete = ParentViewer.GetParentNode(nodePairToDelete.Left);
                }
            }

            IDiffGenericListMemberNode listNodeAffected = null;

            if (nodePairToDelete != null)
            {
                listNodeAffected = nodePairToDelete.Left as IDiffGenericListMemberNode;
            }
            else // The node is a conversion node itself
            {
                // A conversion node itself gets a new pair with an empty right side to describe
                // the deletion.
                nodePairToDelete = new ConversionNodePair(nodeToDelete, null);
                listNodeAffected = nodeToDelete as IDiffGenericListMemberNode;
            }
            // Deletions are recorded against the left root kept by GetLeftTree, with the left
            // conversion as the list member.
            _modifications.AcceptDeletionFromList(_LeftListNode, listNodeAffected);

            return new Dictionary<IDiffGenericNodePair, bool>() { { nodePairToDelete, true } };
        }

        private IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> InsertBlock(IDiffGenericNode nodeToInsert)
        {
            IDiffGenericNodePair nodePairToInsert = null;
            // For a child node, the climb follows right halves to the enclosing
            // ConversionDiffNode, so the whole right conversion is inserted.
            if (!(nodeToInsert is ConversionDiffNode))
            {
                nodePairToInsert = ParentViewer.GetParentNode(nodeToInsert);
                while (!(nodePairToInsert.Right is ConversionDiffNode))
                {
                     nodePairToInsert = ParentViewer.GetParentNode(nodePairToInsert.Right);
                }
            }

            IDiffGenericListMemberNode listNodeAffected = null;

            if (nodePairToInsert != null)
            {
                listNodeAffected = nodePairToInsert.Right as IDiffGenericListMemberNode;
            }
            else // The node is a conversion node itself
            {

                // A conversion node itself gets a new pair with an empty left side to describe the
                // insertion.
                nodePairToInsert = new ConversionNodePair(null, nodeToInsert);
                listNodeAffected = nodeToInsert as IDiffGenericListMemberNode;
            }
            // The target is still the left root, because right conversions are added into the left
            // object's list.
            _modifications.AcceptInsertionToList(_LeftListNode, listNodeAffected);

            return new Dictionary<IDiffGenericNodePair, bool>() { { nodePairToInsert, true } };
        }

        /// <summary>
        /// Allows an insert only when the whole enclosing conversion is missing on the left. A
        /// child whose parent pairs all have an empty left side, up to the conversion, yields true.
        /// If any ancestor pair has a left half, the conversion exists on both sides and the result
        /// is false.
        /// </summary>
        private bool CanInsertBlock(IDiffGenericNode nodeRight)
        {
            if (nodeRight is ConversionDiffNode)
                return true;

            IDiffGenericNodePair nodePairToInsert = ParentViewer.GetParentNode(nodeRight);
            if (nodePairToInsert.Left == null)
            {
                while (!(nodePairToInsert.Right is ConversionDiffNode))
                {
                     nodePairToInsert = ParentViewer.GetParentNode(nodePairToInsert.Right);

                    // Stops at the first ancestor with a left counterpart; the check after the
                    // loop then returns false.
                    if (nodePairToInsert.Left != null)
                        break;
                }
            }
            if (nodePairToInsert.Left == null)
                return true;

            return false;
        }

        /// <summary>
        /// Mirrors CanInsertBlock: allows a delete only when the whole enclosing conversion is
        /// missing on the right.
        /// </summary>
        private bool CanDeleteBlock(IDiffGenericNode nodeLeft)
        {
            if (nodeLeft is ConversionDiffNode)
                return true;

            IDiffGenericNodePair nodePairToDelete = ParentViewer.GetParentNode(nodeLeft);
            if (nodePairToDelete.Right == null)
            {
                while (!(nodePairToDelete.Left is ConversionDiffNode))
                {
                     nodePairToDelete = ParentViewer.GetParentNode(nodePairToDelete.Left);

                     if (nodePairToDelete.Right != null)
                        break;
                }
            }
            if (nodePairToDelete.Right == null)
                return true;

            return false;
        }

        /// <summary>
        /// A type setting may be accepted alone only if both sides have the same class of
        /// conversion type, and a condition setting only if both condition types are equal.
        /// Conversion-type and condition-type nodes are never accepted alone, and conversion nodes
        /// always are.
        /// </summary>
        private bool CanModifySingle(IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            if (nodeLeft is SingleNodeTypeSetting)
            {
                return RelatedConversionTypesAreTheSame(nodeLeft, nodeRight);
            }
            if (nodeLeft is SingleNodeConditionSetting)
            {
                return RelatedConditionTypesAreTheSame(nodeLeft, nodeRight);
            }
            if (nodeLeft is SingleNodeConversionType)
            {
                return false;
            }
            if (nodeLeft is SingleNodeConditionType)
            {
                return false;
            }
            if (nodeLeft is ConversionDiffNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Block rules complement the single ones. A type setting under conversion types of the
        /// same class is single only, while under different classes it is block only. Any node
        /// inside a condition-using conversion is block accepted.
        /// </summary>
        private bool CanModifyBlock(IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {   // can always modify two conversion nodes, they get deleted and inserted, or do not differ
            if ((nodeLeft is ConversionDiffNode) && (nodeRight is ConversionDiffNode))
            {
                return true;
            }

            // Uses the same left-side climb to the owning conversion as ModifyBlock, so
            // CanModifyBlock and ModifyBlock agree on which conversions are replaced whole.
            IDiffGenericNodePair nodesConvParent = _parentViewer.GetParentNode(nodeLeft);
            while (nodesConvParent != null)
            {
                if (nodesConvParent.Left is ConversionDiffNode)
                    break;
                else
                    nodesConvParent = _parentViewer.GetParentNode(nodesConvParent.Left);
            }
            if (nodesConvParent != null)
            {
                IUnitConversionBase convType = (nodesConvParent.Left as ConversionDiffNode).Conversion;
                IConversionTypeUsesConditionSetting2 hasCondition = convType.ConversionType as IConversionTypeUsesConditionSetting2;
                if(hasCondition != null)
                    return true;
            }
            

            if (nodeLeft is SingleNodeTypeSetting)
            {
                // Block accept is allowed exactly when the single accept is refused, so the two
                // accept kinds never both apply to a type setting.
                return !RelatedConversionTypesAreTheSame(nodeLeft, nodeRight);
            }
            if (nodeLeft is SingleNodeConversionType)
            {
                return true;
            }
            if (nodeLeft is SingleNodeConditionSetting)
            {
                return !RelatedConditionTypesAreTheSame(nodeLeft, nodeRight);
            }
            if (nodeLeft is SingleNodeConditionType)
            {
                return true;
            }
            return false;
        }

        private bool RelatedConditionTypesAreTheSame(IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            // Reads the SingleNodeConditionType sibling on each side under the parent of the left
            // node.
            IDiffGenericNodePair par = ParentViewer.GetParentNode(nodeLeft);
            // Both sides default to the zero value, so if neither side has a condition-type
            // sibling they compare equal and the result is true.
            ConversionCondition typeLeft = 0;
            ConversionCondition typeRight = 0;

            if (par.Left.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in par.Left.ChildNodes)
                {
                    if (n is SingleNodeConditionType)
                    {
                        typeLeft = (ConversionCondition)(n as SingleNodeConditionType).Value;
                        break;
                    }
                }
            }
            if (par.Right.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in par.Right.ChildNodes)
                {
                    if (n is SingleNodeConditionType)
                    {
                        typeRight = (ConversionCondition)(n as SingleNodeConditionType).Value;
                        break;
                    }
                }
            }

            // Compares the enum values directly; one side missing compares its default 0 against
            // the other's value.
            return (typeLeft == typeRight);
        }
        private bool RelatedConversionTypesAreTheSame(IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            // Reads the SingleNodeConversionType sibling on each side under the parent of the left
            // node.
            IDiffGenericNodePair par = ParentViewer.GetParentNode(nodeLeft);
            IConversionType typeLeft = null;
            IConversionType typeRight = null;

            if (par.Left.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in par.Left.ChildNodes)
                {
                    if (n is SingleNodeConversionType)
                    {
                        typeLeft = (IConversionType)(n as SingleNodeConversionType).Value;
                        break;
                    }
                }
            }
            if (par.Right.ChildNodes.Count > 1)
            {
                foreach (IDiffGenericNode n in par.Right.ChildNodes)
                {
                    if (n is SingleNodeConversionType)
                    {
                        typeRight = (IConversionType)(n as SingleNodeConversionType).Value;
                        break;
                    }
                }
            }

            // A missing conversion type on either side counts as different.
            if ((typeRight == null) || (typeLeft == null))
            {
                return false;
            }

            // Compares runtime classes, not instances, so two distinct objects of the same
            // conversion type class count as the same type.
            return (typeLeft.GetType() == typeRight.GetType());
        }

        /// Find the parent node of this.
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node) {
            return ParentViewer.GetParentNode(node);
        }

        /// Build tree of diff nodes
        private IDiffGenericNode GetTree(IObject obj) {
            // Create the root:
            SentinelDiffNode returnVal = new SentinelDiffNode(this);

            // Set fields
            if (obj is IUnitConversionObject)
            {
                // Adds one ConversionDiffNode per conversion, in list order; any other object type
                // yields a root with no children.
                foreach (IUnitConversionBase conv in (obj as IUnitConversionObject).ConversionList)
                {
                    returnVal.AddChild(new ConversionDiffNode(this, conv) );
                }
            }
    
            return returnVal;
        }

    } // class
} // namespace
