/*
 * An undoable action that adds a placeholder instance member to a type node in the PLC information
 * model through the presenter. Redo asks the presenter to add the instance and keeps the id of the
 * member it created. Undo removes that member from the parent type by the kept id, so Undo needs a
 * Redo to have run first. The three ids taken in the constructor stay fixed across repeated Redo
 * and Undo.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;

    internal sealed class AddMemberForPlaceholderAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        internal AddMemberForPlaceholderAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, PlcInformationModelTypeNode item)
            :base(node.TypeMemberNode.Id, parentNode, model)
        {
            _iTypeMemberNodeId = node.TypeMemberNode.Id;    
            _iParentTypeNodeId = parentNode.TypeNode.Id;
            // This is the id of the type node passed as item, and the presenter receives it
            // together with the member and parent ids.
            _iTypeNodeId = item.TypeNode.Id;
            _presenter = presenter;
        }

        public string Description
        {
            get { return string.Format(Strings.AddMemberForPlaceholderAction_Description); }
        }

        public object Undo()
        {
            _presenter.RemoveMemberNodeFromPlcInformationModel(_iParentTypeNodeId, _iTypeMemberNodeIdAdded);
            return this;
        }

        public object Redo()
        {
            // A new id is stored on every Redo, because each add may create a member with a
            // different id than before.
            _iTypeMemberNodeIdAdded = _presenter.AddPlaceholderInstanceToPlcInformationModel(_iTypeMemberNodeId, _iParentTypeNodeId, _iTypeNodeId);

            return this;
        }

        protected override int AffectedColumn { get { return (int)PlcInformationModelColumnIds.Name; } }

        private readonly int _iTypeMemberNodeId;
        private readonly int _iParentTypeNodeId;
        private readonly int _iTypeNodeId;
        /// <summary>
        /// Stays zero until the first Redo.
        /// </summary>
        private int _iTypeMemberNodeIdAdded;
        private readonly OpcUADataModelPresenter _presenter;
    }
}
