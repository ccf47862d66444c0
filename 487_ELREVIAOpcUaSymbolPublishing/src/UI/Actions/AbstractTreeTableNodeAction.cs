using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// Base implementation for tree/table node actions.
    /// </summary>
    internal abstract class AbstractTreeTableNodeAction : ITreeTableViewPositionDescription
    {
        #region Fields

        /// <summary>
        /// The corresponding model.
        /// </summary>
        protected readonly ISearchableTreeTableModel _model;

        /// <summary>
        /// The unique identifier of the affected published item.
        /// </summary>
        private readonly int _iId;

        #endregion


        #region Construction

        /// <summary>
        /// A null item gives id -1, so the node lookup for selection can only find a node if the
        /// model has one with that id.
        /// </summary>
        protected AbstractTreeTableNodeAction(ISearchableTreeTableModel model, IPublishedItem item)
        {
            _model = model;
            _iId = (null == item) ? -1 : item.Id;
        }

        /// <summary>
        /// Used when only the id of the affected item is known, not the item itself.
        /// </summary>
        protected AbstractTreeTableNodeAction(ISearchableTreeTableModel model, int iId)
        {
            _model = model;
            _iId = iId;
        }

        #endregion


        #region Properties

        protected abstract int AffectedColumn
        {
            get;
        }

        #endregion


        #region Operations

        /// <summary>
        /// The node is looked up by id on each call rather than held, so a node rebuilt after undo
        /// or redo can still be found. Gives null without a model.
        /// </summary>
        protected ITreeTableNode FindAffectedNode()
        {
            return _model?.FindNode(_iId);
        }

        #endregion


        #region IUndoableAction

        /// <summary>
        /// This action shall not be merged with another action.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        /// <summary>
        /// This action is associated with the node and selects it in the GUI.
        /// </summary>
        public void Select(TreeTableView ttv)
        {
            // Selection quietly does nothing when the node or its view node cannot be found.
            var node = FindAffectedNode();
            if (null != node)
            {
                var viewNode = ttv.GetViewNode(node);
                if (null != viewNode)
                {
                    // The view takes focus before the node is selected and opened for editing in
                    // the affected column.
                    ttv.Focus();
                    viewNode.Selected = true;
                    viewNode.EnsureVisible(AffectedColumn);
                    viewNode.Focus(AffectedColumn, EditOn: true);
                }
            }
        }

        #endregion
    }
}
