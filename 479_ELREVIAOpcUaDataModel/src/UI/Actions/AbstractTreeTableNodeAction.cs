using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
using Opc.Ua;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    /// <summary>
    /// Base for undoable edits on tree rows; it keeps ids instead of row objects because a refill
    /// replaces the rows.
    /// </summary>
    abstract class AbstractTreeTableNodeAction : ITreeTableViewPositionDescription
    {
        protected readonly PlcInformationModelTreeTableModel _model;
        private readonly ExpandedNodeId _nodeId;
        private readonly int _iInstanceId;
        protected readonly int _iTypeMemberNodeId;

        /// <summary>
        /// Subclasses must override this property and provide the model column index, where the origin tree table node was located
        /// and where the editing commences.
        /// </summary>
        protected abstract int AffectedColumn { get; }

        protected AbstractTreeTableNodeAction()
        {
            // -1 means the action targets a type row instead of a member.
            this._iTypeMemberNodeId = -1;
        }

        /// <summary>
        /// Store the ID of the tree node and initialize the object
        /// </summary>
        /// <param name="typeMemberNodeId"></param>
        protected AbstractTreeTableNodeAction(int typeMemberNodeId, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model)
            : this(parentNode, model)
        {
            this._iTypeMemberNodeId = typeMemberNodeId;
        }

        /// <summary>
        /// Reading node.TypeNode requires that the type row has its controller type set.
        /// </summary>
        protected AbstractTreeTableNodeAction(PlcInformationModelTypeNode node, PlcInformationModelTreeTableModel model)
        {
            this._model = model;
            this._nodeId = node.TypeNode.TypeNodeId;
            this._iInstanceId = node.TypeNode.Id;
            this._iTypeMemberNodeId = -1;
        }

        protected PlcInformationModelTypeNode FindAffectedTypeNode()
        {
            return _model?.FindNode(_nodeId, _iInstanceId);
        }

        public bool Merge(IUndoableAction action)
        {
            // this action does not manage multiple sub-action instances
            return false;
        }

        /// <summary>
        /// After do or undo, the affected row is searched again by its ids and focused on the
        /// edited column; a row hidden by the filter is not selected.
        /// </summary>
        public void Select(TreeTableView ttv)
        {
            PlcInformationModelNode node;
            if (0 <= this._iTypeMemberNodeId)
            {
                node = this._model?.FindNode(_nodeId, _iInstanceId, _iTypeMemberNodeId);
            }
            else
            {
                node = this._model?.FindNode(_nodeId, _iInstanceId);
            }
            if (null != node)
            {
                TreeTableViewNode viewNode = ttv.GetViewNode(node);
                if (null != viewNode)
                {
                    // The view gets focus first, so the selection and cell focus that follow take
                    // effect.
                    ttv.Focus();
                    viewNode.Selected = true;
                    viewNode.EnsureVisible(this.AffectedColumn);
                    viewNode.Focus(this.AffectedColumn, true);
                }
            }
        }
    } // class AbstractTreeTableNodeAction

} // namespace ELREVIA.OpcUaDataModel.UI.Actions
