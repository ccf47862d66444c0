/*
 * An undoable change of the IEC type associated with a type member in the PLC information model.
 * The factory returns null when the old and new type ids are equal, so an edit that changes
 * nothing produces no action. Redo applies the new id and Undo the old one, both through one
 * helper that calls the presenter and returns the action itself as the tree table position.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;

    internal sealed class ChangeIecTypeAssociationAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        /// <summary>
        /// For example, old 5 and new 5 give null, while old 5 and new 7 give an action whose Undo
        /// sets 5 back. Callers must handle null.
        /// </summary>
        internal static IUndoableAction CreateAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, int iTypeIdOld, int iTypeIdNew)
        {
            IUndoableAction action = null;
            if (iTypeIdOld != iTypeIdNew)
            {
                action = new ChangeIecTypeAssociationAction(presenter, node, parentNode, model, iTypeIdOld, iTypeIdNew);
            }
            return action;
        }

        private ChangeIecTypeAssociationAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, int iTypeIdOld, int iTypeIdNew)
            : base(node.TypeMemberNode.Id, parentNode, model)
        {
            _iTypeIdOld = iTypeIdOld;
            _iTypeIdNew = iTypeIdNew;
            _presenter = presenter;
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeIecTypeAssociationAction_Description); }
        }

        public object Undo()
        {
            return ChangeIecTypeAssociation(_iTypeIdOld);
        }

        public object Redo()
        {
            return ChangeIecTypeAssociation(_iTypeIdNew);
        }

        private ITreeTableViewPositionDescription ChangeIecTypeAssociation(int iTypeId)
        {
            // _iTypeMemberNodeId is not declared here. It is inherited from
            // AbstractTreeTableNodeAction, whose constructor was given node.TypeMemberNode.Id.
            _presenter.ChangeIecTypeAssociation(_iTypeMemberNodeId, iTypeId);
            return this;
        }

        protected override int AffectedColumn
        {
            // Names the IEC type association column as the one this action changes.
            get { return (int)PlcInformationModelColumnIds.IECTypeAssociation; }
        }

        private readonly int _iTypeIdOld;
        private readonly int _iTypeIdNew;
        private readonly OpcUADataModelPresenter _presenter;
    }
}
