/*
 * An undoable rename of a type node in the PLC information model's tree table. It uses the same
 * factory rule as member renames: an action is built only when exactly one name is null or empty,
 * or when both are non-empty and differ under ordinal comparison. Unlike the member rename, it
 * does not use the presenter. SetName finds the affected type node through the base class, writes
 * the name directly and raises a change event on the model.
 */
namespace ELREVIA.OpcUaDataModel.UI.Actions
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.Objects;
    using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;
    using UI;

    internal sealed class ChangeTypeNameTreeTableNodeAction : AbstractTreeTableNodeAction, IUndoableAction
    {
        internal static IUndoableAction CreateAction(PlcInformationModelTypeNode node, string value, ITreeTableModel model)
        {
            IUndoableAction action = null;

            var stOldName = node.Name;
            var stNewName = value;
            
            // For example, "" to null gives no action, "Pump" to "pump" gives one, and null to "X"
            // gives one whose Undo sets null back.
            if (((!string.IsNullOrEmpty(stOldName)) && (string.IsNullOrEmpty(stNewName))) ||
                ((string.IsNullOrEmpty(stOldName)) && (!string.IsNullOrEmpty(stNewName))) ||
                ((!string.IsNullOrEmpty(stOldName)) && (!string.IsNullOrEmpty(stNewName)) && (!stNewName.Equals(stOldName))))
            {
                action = new ChangeTypeNameTreeTableNodeAction(node, model as PlcInformationModelTreeTableModel, stOldName, stNewName);
            }

            return action;
        }

        private ChangeTypeNameTreeTableNodeAction(PlcInformationModelTypeNode node, PlcInformationModelTreeTableModel model, string stOldName, string stNewName)
            : base(node, model)
        {
            _stOldName = stOldName;
            _stNewName = stNewName;
        }

        public string Description
        {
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
            PlcInformationModelTypeNode affectedTypeNode = FindAffectedTypeNode();

            // If the node can no longer be found, the name is left as it is, but the action is
            // still returned as the position.
            if (affectedTypeNode != null)
            {
                affectedTypeNode.Name = stName;
                // The event carries the renamed type node with a null first argument and -1, so
                // the view can refresh that node.
                _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, affectedTypeNode));
            }
            return this;
        }

        protected override int AffectedColumn { get { return (int)PlcInformationModelColumnIds.Name; } }

        private readonly string _stOldName;
        private readonly string _stNewName;
    }
}
