/*
 * An undoable change of the Optional flag on a type member of the PLC information model. The
 * factory returns null when the old and new flags are equal, so only a real toggle creates an
 * action. Redo sets the new flag and Undo the old one through the presenter's ChangeOptionalFlag,
 * keyed by the inherited member id. Both return the action as the tree table position.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;
    using UI;

    internal sealed class ChangeOptionalFlagAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        /// <summary>
        /// For example, false to true gives an action whose Undo sets false again, while true to
        /// true gives null. Callers must handle null.
        /// </summary>
        internal static IUndoableAction CreateAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, bool bFlagOld, bool bFlagNew)
        {
            IUndoableAction action = null;

            if (bFlagOld != bFlagNew)
            {
                action = new ChangeOptionalFlagAction(presenter, node, parentNode, model, bFlagOld, bFlagNew);
            }

            return action;
        }

        private ChangeOptionalFlagAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, bool bFlagOld, bool bFlagNew)
            : base(node.TypeMemberNode.Id, parentNode, model)
        {
            _bFlagOld = bFlagOld;
            _bFlagNew = bFlagNew;
            _presenter = presenter;
        }

        public string Description
        {
            get { return string.Format(Strings.ChangeOptionalFlagAction_Description); }
        }

        public object Undo()
        {
            return ChangeOptionalFlag(_bFlagOld);
        }

        public object Redo()
        {
            return ChangeOptionalFlag(_bFlagNew);
        }

        private ITreeTableViewPositionDescription ChangeOptionalFlag(bool bFlag)
        {
            // _iTypeMemberNodeId is inherited from the base class, which received
            // node.TypeMemberNode.Id in its constructor.
            _presenter.ChangeOptionalFlag(_iTypeMemberNodeId, bFlag);
            return this;
        }

        protected override int AffectedColumn
        {
            // Names the Optional column as the one this action changes.
            get { return (int)PlcInformationModelColumnIds.Optional; }
        }

        private readonly bool _bFlagOld;
        private readonly bool _bFlagNew;
        private readonly OpcUADataModelPresenter _presenter;
    }
}
