/*
 * An undoable change of the IEC type associated with a variable type node in the PLC information
 * model. The factory returns null when the old and new type ids match, so an edit that changes
 * nothing yields no action. Redo passes the new id and Undo the old id to the presenter's
 * ChangeIecVariableTypeAssociation, and both return the action as the tree table position. The
 * description text is the same one the member type association action uses.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;

    internal sealed class ChangeIecVariableTypeAssociationAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        /// <summary>
        /// For example, old 3 and new 3 give null, while old 3 and new 8 give an action. Callers
        /// must handle null.
        /// </summary>
        internal static IUndoableAction CreateAction(OpcUADataModelPresenter presenter, PlcInformationModelVariableTypeNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, int iTypeIdOld, int iTypeIdNew)
        {
            IUndoableAction action = null;
            if (iTypeIdOld != iTypeIdNew)
            {
                action = new ChangeIecVariableTypeAssociationAction(presenter, node, parentNode, model, iTypeIdOld, iTypeIdNew);
            }
            return action;
        }

        private ChangeIecVariableTypeAssociationAction(OpcUADataModelPresenter presenter, PlcInformationModelVariableTypeNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, int iTypeIdOld, int iTypeIdNew)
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
            _presenter.ChangeIecVariableTypeAssociation(_iTypeMemberNodeId, iTypeId);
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
