/*
 * Undoable deletion of the selected alarm rows. Each row index is kept with its node so that both
 * the table model and AlarmGroupObjectToModify can be restored. Redo and Undo each run inside
 * BeginUpdate/EndUpdate and update the alarm ID generator. Each then calls the controller's
 * UpdatePrevLatchVarCount and returns EditorPosition.Default.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    internal sealed class DeleteAlarmTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// Pairs of row index and deleted node, in the order of the selection array.
        /// </summary>
        private AlarmTreeTableNodeAndLocation[] _selection;
        private readonly AlarmGroupObjectEditorController _alarmGroupObjectEditorController;

        #region Creation
        internal DeleteAlarmTreeTableNodeAction(
            AlarmGroupObjectEditorController alarmGroupObjectEditorController,
            int[] selection,
            AlarmTreeTableNode[] selectedDeletableNodes,
            IAlarmGroupObjectModel alarmGroupObjectModel,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)

            : base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            // Pairs are built only up to the shorter array. Example: three indices and two
            // deletable nodes keep two pairs, and the third index is dropped.
            int iCountToDelete = System.Math.Min(selection.Length, selectedDeletableNodes.Length);
            _selection = new AlarmTreeTableNodeAndLocation[iCountToDelete];
            for (int i = 0; i < iCountToDelete; i++)
                _selection[i] = new AlarmTreeTableNodeAndLocation(selection[i], selectedDeletableNodes[i]);
            _alarmGroupObjectEditorController = alarmGroupObjectEditorController;
        }
        #endregion Creation

        #region IUndoableAction
        public string Description
        {
            get { return Strings.DeleteAlarmTreeTableNodeAction_Description; }
        }

        public object Undo()
        {
            AlarmTreeTableModel model = _alarmGroupObjectModel.AlarmTreeTableModel;
            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(model);
                // Rows are reinserted from first to last at their recorded indices. With indices
                // {2, 5}, row 2 goes back first, so row 5 lands at its old place again.
                for (int i = 0; i < _selection.Length; i++)
                {
                    int iIndex = _selection[i].Index;
                    model.InsertRow(_selection[i].Node, iIndex);
                    _alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(_selection[i].Node.Alarm);
                }
                this.UpdateAlarmIDGenerator();
            }
            finally
            {
                // EndUpdate runs in finally so the listener's update bracket is closed even if an
                // insert throws.
                _alarmGroupObjectEditorModelListener.EndUpdate(model);
            }
            _alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
            return EditorPosition.Default;
        }

        public object Redo()
        {
            AlarmTreeTableModel model = _alarmGroupObjectModel.AlarmTreeTableModel;
            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(model);
                // Rows are deleted from last to first so lower indices stay valid. With {2, 5},
                // row 5 is deleted before row 2, whereas deleting row 2 first would shift the
                // other row to index 4.
                for (int i = _selection.Length - 1; i >= 0; i--)
                {    
                    int iIndex = _selection[i].Index;
                    model.DeleteRow(iIndex);
                    this._alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(_selection[i].Node.Alarm);
                }
                this.UpdateAlarmIDGenerator();
            }
            finally
            {
                _alarmGroupObjectEditorModelListener.EndUpdate(model);
            }
            _alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
            return EditorPosition.Default;
        }
        #endregion IUndoableAction

        private sealed class AlarmTreeTableNodeAndLocation
        {
            private AlarmTreeTableNode _node;
            private int _iIndex;

            public AlarmTreeTableNodeAndLocation(int iIndex, AlarmTreeTableNode node)
            {
                _node = node;
                _iIndex = iIndex;
            }

            public AlarmTreeTableNode Node { get { return _node; } }
            public int Index { get { return _iIndex; } }
        }
    }
}
