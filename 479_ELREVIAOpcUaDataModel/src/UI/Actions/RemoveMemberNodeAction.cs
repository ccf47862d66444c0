/*
 * An undoable removal of a type member from a type node in the PLC information model. The factory
 * refuses members that are not marked removable. The constructor snapshots everything needed to
 * rebuild the member: parent id, member type id, name, IEC type class, OPC UA node class, type
 * node id and dimensionality. Redo removes the member and keeps the position the presenter
 * reports. Undo adds the member back at that position and keeps the id returned for it, so the
 * next Redo removes the recreated member.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;
    using Opc.Ua;
    using UI;
    using UI.Model.PlcInformationModel;

    internal sealed class RemoveMemberNodeAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        internal static IUndoableAction CreateAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model)
        {
            IUndoableAction action = null;

            // Returns null for a member that is not removable, so callers must handle null.
            if (node.TypeMemberNode.IsRemovable)
            {
                action = new RemoveMemberNodeAction(presenter, node, parentNode, model);
            }
            return action;
        }

        private RemoveMemberNodeAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model)
            : base(node.TypeMemberNode.Id, parentNode, model)
        {
            _presenter = presenter;
            _iTypeMemberNodeId = node.TypeMemberNode.Id;
            _iParentTypeNodeId = parentNode.TypeNode.Id;
            _iMemberTypeNodeId = node.TypeMemberNode.PlcModelTypeId;
            _stMemberName = node.Name;
            _typeClass = node.TypeMemberNode.IecTypeClass;
            _nodeClass = node.TypeMemberNode.NodeClass;
            _nodeId = node.TypeMemberNode.TypeNodeId;
            _dimensionality = node.TypeMemberNode.Dimensionality;
        }

        public string Description
        {
            get { return string.Format(Strings.RemoveMemberNodeAction_Description); }
        }

        public object Undo()
        {
            // The re-added member may get a new id, so the id is replaced here and later Redo
            // calls target the member that exists now.
            _iTypeMemberNodeId = _presenter.AddMemberNodeToPlcInformationModel(_iParentTypeNodeId, _iMemberTypeNodeId, _iMemberPosition, _stMemberName, _typeClass, _nodeClass, _nodeId, _dimensionality);
            return this;
        }

        public object Redo()
        {
            // The position returned by the removal is kept so Undo reinserts the member at the
            // same place among its siblings.
            _iMemberPosition = _presenter.RemoveMemberNodeFromPlcInformationModel(_iParentTypeNodeId, _iTypeMemberNodeId);

            return this;
        }

        protected override int AffectedColumn { get { return (int)PlcInformationModelColumnIds.Name; } }

        /// <summary>
        /// Not readonly, because Undo replaces it with the id of the recreated member.
        /// </summary>
        private int _iTypeMemberNodeId;
        private readonly int _iParentTypeNodeId;
        private readonly int _iMemberTypeNodeId;
        /// <summary>
        /// Zero until the first Redo stores the removed member's position.
        /// </summary>
        private int _iMemberPosition;
        private readonly string _stMemberName;
        private readonly TypeClass _typeClass;
        private readonly NodeClass _nodeClass;
        private readonly ExpandedNodeId _nodeId;
        private readonly OpcDimensionality _dimensionality;
        private readonly OpcUADataModelPresenter _presenter;
    }
}
