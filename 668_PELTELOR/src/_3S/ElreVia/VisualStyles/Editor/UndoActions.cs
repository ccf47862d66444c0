using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualStyles;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// A generic Undo-Action that inserts a virtual node into the model.
    /// Virtual nodes are used to structure the tree display (Implementation of <see cref="IStyleEntriesTreeNode"/>.
    /// </summary>
    internal class InsertVirtualNodeAction: AbstractUndoAction
    {
        /// <summary>
        /// Id of the parent node; the new node is always appended after its last existing child.
        /// </summary>
        private long _parentNodeId;
        private string _name;
        /// <summary>
        /// Stays -1 until the first redo records the generated node id; later redos reuse it so
        /// that undo and follow-up actions keep finding the same node.
        /// </summary>
        private long _insertedNodeId = -1;

        internal InsertVirtualNodeAction(StyleControlStyles control, long parentNodeId, string name)
            :base(control)
        {
            this._parentNodeId = parentNodeId;
            this._name = name;
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }

        /// <summary>
        /// Returns the inserted node so the caller can select or focus it after redo.
        /// </summary>
        public override object Redo()
        {
            base.Redo();
            return this.StylesControl.StylesModel.FindNodeByNodeId(this._insertedNodeId) as StyleControlStylesNode;
        }

        protected override void DoUndo()
        {
            // Only the tree node is removed; a virtual node has no entry in the data model to
            // undo.
            this.StylesControl.StylesModel.RemoveNodeByNodeId(this._insertedNodeId);
        }

        protected override void DoRedo()
        {
            StyleControlNodeBase parentNode = this.StylesControl.StylesModel.FindNodeByNodeId(this._parentNodeId);
            StyleControlNodeBase insertNode = new StyleControlStylesNode(this.StylesControl.StylesModel, new StyleVirtualEntriesTreeNode(this._name));
            // The first redo keeps the freshly generated id, every later redo forces the node back
            // to that id, because other undo actions may refer to it.
            if (this._insertedNodeId == -1)
            {
                this._insertedNodeId = insertNode.NodeId;
            }
            else
            {
                insertNode.NodeId = this._insertedNodeId;
            }
            // Inserting at ChildCount appends, so redo restores the node to the end of the
            // parent's children.
            this.StylesControl.StylesModel.InsertNode(this._parentNodeId, parentNode.ChildCount, insertNode);
        }
    }

    /// <summary>
    /// A generic Undo-Action that inserts a new style entry object into the underlying data model as well as an associated tree node for the styles entry to the view tree model.
    /// The position of the inserted nodes is determined manually by the caller, thus, the intended insertion must not
    /// be dependent on any attribute values that are subject to sorting.
    /// </summary>
    internal class AddStyleEntryAndNodeAction: AbstractUndoAction
    {
        /// <summary>
        /// The style entry object to be inserted to the underlying data model.
        /// </summary>
        private StyleDataEntry _entry;

        /// <summary>
        /// Id of the entry after which the new entry is inserted, or a negative value to insert at the beginning.
        /// </summary>
        private long _predecessorEntryId;

        /// <summary>
        /// -1 until the first redo, then it holds the node id that every later redo reuses.
        /// </summary>
        private long _insertedNodeId = -1;
        private long _parentNodeId = -1;

        /// <summary>
        /// Constructs a new instance to add a new style entry object.
        /// </summary>
        /// <param name="control">The current <see cref="StyleControlStyles"/> control to work on.</param>
        /// <param name="entry">The style entry object to insert.</param>
        /// <param name="predecessorEntryId">Id of the entry after which the new entry is inserted.</param>
        /// <param name="parentNodeId">Id of the parent node, or a negative value to use the category node of the entry.</param>
        internal AddStyleEntryAndNodeAction(StyleControlStyles control, StyleDataEntry entry, long predecessorEntryId, long parentNodeId)
            :base(control)
        {
            this._entry = entry;
            this._predecessorEntryId = predecessorEntryId;
            this._parentNodeId = parentNodeId;
        }

        /// <summary>
        /// Styles entry data is always displayed on th StyleEntries page.
        /// </summary>
        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }

        protected override void DoUndo()
        {
            // The tree node is removed before the entry so the view never holds a node whose entry
            // is gone from the data model.
            this.StylesControl.StylesModel.RemoveNodeByNodeId(this._insertedNodeId);
            this.DataModel.RemoveEntryById(this._entry.Id);
            // A resort runs after both removals so the tree matches the data model again.
            this.StylesControl.TriggerResortModel();
        }

        protected override void DoRedo()
        {
            StyleControlNodeBase parent;
            int nodePosition = 0;
            int entryPosition = 0;
            // A non-negative parent id wins; otherwise the entry goes under the category node for
            // its type.
            if (this._parentNodeId >= 0)
            {
                parent = this.StylesControl.StylesModel.FindNodeByNodeId(this._parentNodeId);
            }
            else
            {
                parent = this.StylesControl.StylesModel.FindNodeByNodeId(this.StylesControl.GetCategoryNodeId(this._entry.Type));
            }

            // With a predecessor, the parent passed in is ignored: the new node goes directly
            // after the predecessor's node under that node's parent. Example: predecessor at entry
            // index 4 and node index 2 gives entry position 5 and node position 3.
            if (this._predecessorEntryId >= 0)
            {
                entryPosition = this.DataModel.GetEntryIndexById(this._predecessorEntryId) + 1;
                StyleControlStylesNode predecessorNode = this.StylesControl.StylesModel.FindNodeByEntryId(this._predecessorEntryId);
                parent = predecessorNode._Parent;
                nodePosition = parent.GetIndex(predecessorNode)+1;
            }
            // Without a predecessor, both entry and node go to position 0.
            this.DataModel.InsertEntry(entryPosition, this._entry);
            StyleControlStylesNode node = new StyleControlStylesNode(this.StylesControl.StylesModel, this._entry);
            // The node id is captured only once, so that repeated redo recreates a node with the
            // same id.
            if (this._insertedNodeId == -1)
            {
                this._insertedNodeId = node.NodeId;
            }
            else
            {
                node.NodeId = this._insertedNodeId;
            }
            this.StylesControl.StylesModel.InsertNode(parent.NodeId, nodePosition, node);
            this.StylesControl.TriggerResortModel();

        }
    }

    /// <summary>
    /// A generic Undo-Action that moves an existing <see cref="StyleControlStylesNode"/> item inside the tree model of the <see cref="StyleControlStyles"/>control.
    /// The new position within the tree is fixed by position values received at construction time
    /// and is thus only independent of attribute values that are subject to a sorting algorithm.
    /// </summary>
    /// <remarks>
    /// This is a base class to move dependent entries within in the Strings tab, when the visibility of one item changes.
    /// </remarks>
    internal abstract class MoveStyleEntryActionBase : AbstractUndoAction
    {
        /// <summary>
        /// Id of the affected style entry item.
        /// </summary>
        protected readonly long _entryIdToMove;

        /// <summary>
        /// Both old values are captured during redo so undo can put the node back.
        /// </summary>
        protected int _newNodeIndex;
        protected int _oldNodeIndex;
        /// <summary>
        /// Parent node id of the moved node, recorded in redo; the node never leaves this parent.
        /// </summary>
        protected long _parentNodeId;



        /// <summary>
        /// Constructs a new instance to move a style entry object.
        /// </summary>
        /// <param name="control">The current <see cref="StyleControlStyles"/> control to work on.</param>
        /// <param name="entryId">Id of the style entry object to move.</param>
        internal MoveStyleEntryActionBase(StyleControlStyles control, long entryId)
            :base(control)
        {
            this._entryIdToMove = entryId;
        }

        /// <summary>
        /// Styles entry data is always displayed on th StyleEntries page.
        /// </summary>
        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }

        /// <summary>
        /// Convenience helper to work directly with the model.
        /// </summary>
        protected StyleControlStylesModel StylesModel
        {
            get { return this.StylesControl.StylesModel; }
        }
}

    /// <summary>
    /// A generic Undo-Action that moves an existing <see cref="StyleControlStylesNode"/> item inside the tree model of the <see cref="StyleControlStyles"/>control.
    /// The new position within the tree is fixed by position values received at construction time
    /// and is thus only independent of attribute values that are subject to a sorting algorithm.
    /// </summary>
    internal class MoveStyleEntryAction : MoveStyleEntryActionBase
    {
        private int _newEntryIndex;
        private int _oldEntryIndex;

        /// <summary>
        /// Constructs a new instance to move a style entry object.
        /// </summary>
        /// <param name="control">The current <see cref="StyleControlStyles"/> control to work on.</param>
        /// <param name="entryId">Id of the style entry object to move.</param>
        /// <param name="newEntryIndex">Target insertion position within the list of entry model objects.</param>
        /// <param name="newNodeIndex">Target insertion position within the node tree below the parent node in the view tree.</param>
        internal MoveStyleEntryAction(StyleControlStyles control, long entryId, int newEntryIndex, int newNodeIndex)
            :base(control, entryId)
        {
            this._newEntryIndex = newEntryIndex;
            this._newNodeIndex = newNodeIndex;
        }

        /// <summary>
        /// The tree is restored before the data model, the reverse of the order in redo.
        /// </summary>
        protected override void DoUndo()
        {
            // retrieve node
            StyleControlStylesNode node = StylesModel.FindNodeByEntryId(_entryIdToMove);
            StylesModel.RemoveNodeByNodeId(node.NodeId);
            // Uses the parent and index that redo recorded, so undo must not run before a redo.
            StylesModel.InsertNode(this._parentNodeId, this._oldNodeIndex, node);

            // adjust data model
            StyleDataEntry entry = this.DataModel.GetEntryById(this._entryIdToMove);
            this.DataModel.RemoveEntryById(_entryIdToMove);
            this.DataModel.InsertEntry(_oldEntryIndex, entry);

        }

        protected override void DoRedo()
        {
            // adjust data model
            StyleDataEntry entry = this.DataModel.GetEntryById(this._entryIdToMove);
            // The old index is read before removal; reading it afterwards would give the wrong
            // position.
            this._oldEntryIndex = this.DataModel.GetEntryIndexById(this._entryIdToMove);
            this.DataModel.RemoveEntryById(_entryIdToMove);
            // The new index applies to the list after the entry was removed, so it counts without
            // the moved entry.
            this.DataModel.InsertEntry(_newEntryIndex, entry);

            // adjust tree
            StyleControlStylesNode node = StylesModel.FindNodeByEntryId(_entryIdToMove);
            // The old index is read before the node is removed, so it stays valid for undo.
            this._oldNodeIndex = node.Parent.GetIndex(node);
            this._parentNodeId = node._Parent.NodeId;
            this.StylesModel.RemoveNodeByNodeId(node.NodeId);
            // The node goes back under the same parent; only its position among the siblings
            // changes.
            this.StylesModel.InsertNode(this._parentNodeId, this._newNodeIndex, node);
        }
    }

    /// <summary>
    /// A generic Undo-Action that moves an existing <see cref="StyleControlStylesNode"/> item inside the tree model of the <see cref="StyleControlStyles"/>control.
    /// The new position within the tree depends on the attribute value of the entry underlying the styles node to move.
    /// <list type="remarks">
    ///    <item>Changes of this attribute value thus yield to a modified position of the styles entry within the displayed tree.</item>
    ///    <item>This implementation assumes that the displayed tree of styles nodes is sorted by the value of the underlying entry's attribute value
    ///          that is subject to a change. In particular; the new position within the tree cannot be provided as an argument, but is determined by a sort function.</item>
    /// </list>
    /// </summary>
    /// <remarks>
    /// This is used e.g. in Strings tab for displayAfter attributes.
    /// </remarks>
    internal class MoveStyleEntryByAttributeChangeAction : MoveStyleEntryActionBase
    {
        private string _oldAttributes;
        private string _newAttributes;
        /// <summary>
        /// A null value removes the displayAfter attribute instead of setting it.
        /// </summary>
        private string _newDisplayAfterAttributeValue;

        /// <summary>
        /// Constructs a new instance to move a style entry object.
        /// </summary>
        /// <param name="control">The current <see cref="StyleControlStyles"/> control to work on.</param>
        /// <param name="entryId">Id of the style entry object to move.</param>
        /// <param name="newDisplayAfterAttributeValue">New value of the 'displayAfter' attribute of the entry underlying the styles node to move.</param>
        /// <param name="newNodeIndex">Target insertion position within the node tree below the parent node in the view tree. This position is derived from the new value of the 'displayAfter' attribute.</param>
        internal MoveStyleEntryByAttributeChangeAction(StyleControlStyles control, long entryId, string newDisplayAfterAttributeValue, int newNodeIndex)
            :base(control, entryId)
        {
            this._newDisplayAfterAttributeValue = newDisplayAfterAttributeValue;
            this._newNodeIndex = newNodeIndex;
        }

        protected override void DoRedo()
        {
            StyleDataEntry entry = this.DataModel.GetEntryById(this._entryIdToMove);
            // The old and new attribute strings are worked out only on the first redo; later redos
            // reuse them so that redo gives the same result each time.
            this.DeriveAttributeValues(entry);
            // The attribute is set before the node moves, so the new tree position fits the new
            // displayAfter value.
            entry.Attributes = _newAttributes;
            

            // adjust tree
            StyleControlStylesNode node = StylesModel.FindNodeByEntryId(_entryIdToMove);
            this._parentNodeId = node._Parent.NodeId;
            this._oldNodeIndex = node._Parent.GetIndex(node);
            this.StylesModel.RemoveNodeByNodeId(node.NodeId);
            this.StylesModel.InsertNode(this._parentNodeId, this._newNodeIndex, node);
        }

        protected override void DoUndo()
        {
            // adjust tree
            StyleControlStylesNode node = StylesModel.FindNodeByEntryId(_entryIdToMove);
            this.StylesModel.RemoveNodeByNodeId(node.NodeId);
            this.StylesModel.InsertNode(this._parentNodeId, this._oldNodeIndex, node);

            // restore old attributes
            StyleDataEntry entry = this.DataModel.GetEntryById(this._entryIdToMove);
            // The old attribute string is restored whole, not only its displayAfter part.
            entry.Attributes = _oldAttributes;
        }

        private void DeriveAttributeValues(StyleDataEntry entry)
        {
            // Both being null means this is the first redo, so the current attributes are taken as
            // the old state.
            if (( this._oldAttributes == null) && ( this._newAttributes == null))
            {
                this._oldAttributes = entry.Attributes;
                if (this._newDisplayAfterAttributeValue == null)
                {
                    // indicates that we should reload from layer descriptions
                    this._newAttributes = this.RemoveDisplayAfterAttribute(entry.Attributes);
                }
                else
                {
                    this._newAttributes = this.AddOrAdjustDisplayAfterAttribute(entry.Attributes, _newDisplayAfterAttributeValue);
                }
            }
        }

        private string AddOrAdjustDisplayAfterAttribute(string attr, string newDisplayAfterAttributeValue)
        {
            // Any existing displayAfter attribute is removed first, so the result holds at most
            // one. Example: with the value "X", any current displayAfter value is replaced by
            // "displayAfter=X".
            attr = this.RemoveDisplayAfterAttribute(attr);
            return PELTELOR.ElreVia.VisualStyles.Editor.StyleAttributesHelper.AddAttribute(attr, Constants.DisplayAfterAttributePrefix + newDisplayAfterAttributeValue);
        }

        private string RemoveDisplayAfterAttribute(string attr)
        {
            string attrValue, attribute;
            // If there is no displayAfter attribute, the string comes back unchanged.
            if (StyleAttributesHelper.ContainsDisplayAfterAttribute(attr, out attrValue, out attribute))
            {
                attr = StyleAttributesHelper.RemoveAttribute(attr, attribute);
            }
            return attr;
        }
    }


    /// <summary>
    /// Rebuilds the whole tree model on both undo and redo, to bring the view in line with data
    /// model changes made by other actions.
    /// </summary>
    internal class TriggerRebuildModelUndoAction : AbstractUndoAction
    {
        /// <summary>
        /// Constructs a new instance to run a complete rebuild of the underlying tree model.
        /// </summary>
        /// <param name="control">The current <see cref="StyleControlStyles"/> control to work on.</param>
        internal TriggerRebuildModelUndoAction(StyleControlStyles control)
            :base(control)
        {
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }


        protected override void DoRedo()
        {
            this.StylesControl.TriggerRebuildModel();
        }

        protected override void DoUndo()
        {
            this.StylesControl.TriggerRebuildModel();
        }
    }

    /// <summary>
    /// A generic Undo-Action that just selects a set of nodes in the view tree and focuses one node for editing.
    /// Intended to implement the undo/redo behavior of auto-generated selections and focus changes when inserting
    /// nodes into the model (e.g. after copy and paste).
    /// </summary>
    internal abstract class StyleEntrySelectAndFocusActionBase : AbstractUndoAction
    {
        protected int _focusedColumn;
        /// <summary>
        /// When true, redo does nothing and only undo restores the selection.
        /// </summary>
        private bool _forUndoOnly;
        /// <summary>
        /// List of view nodes to select during UNDO.
        /// </summary>
        protected System.Collections.Generic.List<long> _selectedNodeIds = new System.Collections.Generic.List<long>();
        /// <summary>
        /// Node within the view tree to focus.
        /// </summary>
        protected long _focusedNodeId = -1;

        /// <summary>
        /// Constructs a new instance of an Undo-Action that restores a certain selection and focus state.
        /// Intended to be suitable for selection and focus states after additions of entries (e.g. copy and paste).
        /// @note The use of this class for capturing the current selection and focus states is discouraged, instead only use
        /// <see cref="StyleEntryCaptureSelectionAndFocusUndoAction"/> for this purpose.
        /// </summary>
        /// <param name="control">The <see cref="StyleControlStyles"/> instance.</param>
        /// <param name="forUndoOnly">Set to true, if this Undo-Action should only support the UNDO implementation, but not Redo.</param>
        internal StyleEntrySelectAndFocusActionBase(StyleControlStyles control, bool forUndoOnly)
            :base(control)
        {
            this._forUndoOnly = forUndoOnly;
        }

        /// <summary>
        /// Styles entry data is always displayed on th StyleEntries page.
        /// </summary>
        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }

        protected override void DoUndo()
        {
            this.Replay();
        }

        protected override void DoRedo()
        {
            if (!this._forUndoOnly)
            {
                this.Replay();
            }
        }

        private void Replay()
        {
            this.StylesControl.SelectNodesByNodeId(this._selectedNodeIds);
            // Focus is set only if a node and a column were captured; -1 in either one means
            // nothing was focused.
            if ((this._focusedNodeId != -1) && (this._focusedColumn != -1))
            {
                this.StylesControl.FocusNodeByNodeId(this._focusedNodeId, this._focusedColumn);
            }
        }
    }

    /// <summary>
    /// A generic Undo-Action that support the UNDO operation in the case an item has been added to the data model. It replays
    /// the previous selection state including the previously focused node.
    /// </summary>
    internal class StyleEntryCaptureSelectionAndFocusUndoAction : StyleEntrySelectAndFocusActionBase
    {
        internal StyleEntryCaptureSelectionAndFocusUndoAction(StyleControlStyles control, bool forUndoOnly)
            : base(control, forUndoOnly)
        {
            // The state is captured at construction, so the action must be created before the
            // change whose selection it restores.
            this.Capture();
        }

        /// <summary>
        /// Captures the current selection and focus states and stores them inside the instance.
        /// @note Only use this method for UNDO
        /// </summary>
        private void Capture()
        {
           // remember the selection state and currently focused node for undo
            this._selectedNodeIds.Clear();
            StyleControlNodeBase styleNode;
            int styleColumn;
            // Only node ids are kept, so that replay still works after the node objects are
            // recreated with the same ids.
            foreach (StyleControlNodeBase node in this.StylesControl.SelectedNodes)
            {
                this._selectedNodeIds.Add(node.NodeId);
            }
            if (this.StylesControl.GetFocusedNode(out styleNode, out styleColumn))
            {
               this._focusedNodeId = styleNode.NodeId;
               this._focusedColumn = styleColumn;
            }
            else
            {
               this._focusedNodeId = -1;
               this._focusedColumn = -1;
            }
        }
    }

    /// <summary>
    /// A generic Undo-Action that supports the functionality to explicitly set a certain selection and focus state in the view tree.
    /// Intended for adjusting selections that are performed as side-effects of certain complex operations within the dataModel.
    /// </summary>
    internal class StyleEntrySelectExplicitNodesAction : StyleEntrySelectAndFocusActionBase
    {

        /// <summary>
        /// Constructs a new Undo-Action that supports the functionality to explicitly set a certain selection and focus state in the view tree.
        /// </summary>
        /// <param name="control">The <see cref="StyleControlStyles"/> instance.</param>
        /// <param name="nodesToSelect">Set of nodes to select within the view tree.</param>
        /// <param name="optNodeIdToFocus">The node to focus for editing (may be arbitrary within the set of selected nodes).</param>
        internal StyleEntrySelectExplicitNodesAction(StyleControlStyles control, IEnumerable<long> nodesToSelect, long optNodeIdToFocus)
            : base(control, false)
        {
            this._selectedNodeIds.AddRange(nodesToSelect);
            this._focusedNodeId = optNodeIdToFocus;
            // Focus always goes to the first column.
            this._focusedColumn = 0;
        }
    }

    /// <summary>
    /// A generic Undo-Action that links a child entry with a corresponding base entry by setting the LinkedEntryFromBase property
    /// of the model entry. This intends to support styles entries that are based on two entries:
    /// One "Visu Entry" and the corresponding "LayerDescription Entry".
    /// Those entries are NOT to be interchanged.
    /// </summary>
    internal class StyleEntryLinkWithBaseAction : AbstractUndoAction
    {
        private long _entryIdBase;
        private long _entryIdToAssignBase;

        internal StyleEntryLinkWithBaseAction(StyleControlStyles control, long entryIdBase, long entryIdToAssignBase)
            : base(control)
        {
            this._entryIdBase = entryIdBase;
            this._entryIdToAssignBase = entryIdToAssignBase;
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }

        protected override void DoUndo()
        {
            StyleDataEntry toEdit = this.DataModel.GetEntryById(this._entryIdToAssignBase);
            // Undo always clears the link, even if the entry was linked to another base before
            // redo.
            toEdit.LinkedEntryFromBase = null;
        }

        protected override void DoRedo()
        {
            StyleDataEntry toEdit = this.DataModel.GetEntryById(this._entryIdToAssignBase);
            StyleDataEntry baseEntry = this.DataModel.GetEntryById(this._entryIdBase);
            toEdit.LinkedEntryFromBase = baseEntry;
        }
    }


    /// <summary>
    /// A generic Undo-Action that resets the LinkedEntryFromBase property
    /// of the affected model entry to null.
    /// </summary>
    internal class StyleEntryUnlinkBaseAction : AbstractUndoAction
    {
        private long _entryId;
        /// <summary>
        /// Set by redo from the current link; undo uses it to restore the link, so undo needs a
        /// redo first.
        /// </summary>
        private long _entryIdBase;

        internal StyleEntryUnlinkBaseAction(StyleControlStyles control, long entryId)
            : base(control)
        {
            this._entryId = entryId;
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.StyleEntries; }
        }

        protected override void DoUndo()
        {
            StyleDataEntry toEdit = this.DataModel.GetEntryById(this._entryId);
            StyleDataEntry baseEntry = this.DataModel.GetEntryById(this._entryIdBase);
            toEdit.LinkedEntryFromBase = baseEntry;
        }

        protected override void DoRedo()
        {
            StyleDataEntry toEdit = this.DataModel.GetEntryById(this._entryId);
            // The entry must be linked when redo runs; the base id is saved before the link is
            // cleared.
            this._entryIdBase = toEdit.LinkedEntryFromBase.Id;

            toEdit.LinkedEntryFromBase = null;
        }
    }


}
