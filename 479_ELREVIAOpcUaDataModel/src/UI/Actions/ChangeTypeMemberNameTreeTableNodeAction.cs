/*
 * An undoable rename of a placeholder instance member in the PLC information model. The factory
 * builds an action only when the name really changes, and it treats null and empty as the same
 * name. Redo and Undo pass the new or old name to the presenter's ChangePlaceholderInstanceName
 * for the inherited member id. Both return the action as the tree table position, with the Name
 * column marked as the one affected.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using ELREVIA.OpcUaDataModel.UI.Presenter;
    using System;
    using UI;

    internal sealed class ChangeTypeMemberNameTreeTableNodeAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        internal static IUndoableAction CreateAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, string value, ITreeTableModel model)
        {
            IUndoableAction action = null;

            var stOldName = node.Name;
            var stNewName = value;

            // An action is created when exactly one of the two names is null or empty, or when
            // both are non-empty and differ under ordinal, case-sensitive Equals. For example,
            // null to "" gives no action, "Abc" to "abc" gives one, and "A" to null gives one
            // whose Undo restores "A".
            if (((!string.IsNullOrEmpty(stOldName)) && (string.IsNullOrEmpty(stNewName))) ||
                ((string.IsNullOrEmpty(stOldName)) && (!string.IsNullOrEmpty(stNewName))) ||
                ((!string.IsNullOrEmpty(stOldName)) && (!string.IsNullOrEmpty(stNewName)) && (!stNewName.Equals(stOldName))))
            {
                action = new ChangeTypeMemberNameTreeTableNodeAction(presenter, node, parentNode, model as PlcInformationModelTreeTableModel, stOldName, stNewName);
            }

            return action;
        }

        private ChangeTypeMemberNameTreeTableNodeAction(OpcUADataModelPresenter presenter, PlcInformationModelTypeMemberNode node, PlcInformationModelTypeNode parentNode, PlcInformationModelTreeTableModel model, string stOldName, string stNewName)
            : base(node.TypeMemberNode.Id, parentNode, model)
        {
            _presenter = presenter;
            _stOldName = stOldName;
            _stNewName = stNewName;
        }

        public string Description
        {
            // The description shows both the old and the new name.
            get { return string.Format(Strings.ChangeNameTreeTableNodeAction_Description, _stOldName, _stNewName); }
        }

        public object Undo()
        {
            return SetName(_stOldName);
        }

        public object Redo()
        {
            return SetName(_stNewName);
        }

        private ITreeTableViewPositionDescription SetName(string stName)
        {
            // The rename goes through the presenter rather than setting the node directly, keyed
            // by the member id the base received.
            _presenter.ChangePlaceholderInstanceName(_iTypeMemberNodeId, stName);
            return this;
        }

        protected override int AffectedColumn
        {
            get { return (int)PlcInformationModelColumnIds.Name; }
        }

        private readonly OpcUADataModelPresenter _presenter;
        private readonly string _stOldName;
        private readonly string _stNewName;
    }
}
