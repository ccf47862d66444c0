/*
 * Undoable addition of a notification action to a row of the alarm notification tree table. The
 * constructor builds the action from the supplied value but does not attach it. Redo attaches it
 * to the node and the alarm class object, and Undo detaches it and deletes the row below. Both
 * directions then notify the table model.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	internal sealed class AddAlarmNotificationTreeTableNodeAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
	{
		private IAlarmNotificationAction _newAlarmNotificationAction;

		internal AddAlarmNotificationTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			// Any value that is not an IAlarmNotifiable leaves _bUndoRedoPossible false, so both
			// Undo and Redo become no-ops.
			IAlarmNotifiable alarmNotifiable = value as IAlarmNotifiable;
			if (alarmNotifiable != null)
			{
				// The action is created for the acknowledge method held by the table model at
				// construction time.
				this._newAlarmNotificationAction = APEnvironment.AlarmNotificationActionFactory.CreateInstance(alarmClassObjectModel.AlarmNotificationTreeTableModel.AcknowledgeMethod);
				this._newAlarmNotificationAction.Executable = alarmNotifiable.NewInstance;
				// Every transition of the action's state graph is marked relevant, so a fresh
				// action reacts to all transitions.
				AlarmStateTransition[] transitions = this._newAlarmNotificationAction.StateGraph.Transitions;
				for (int i = 0; i < transitions.Length; i++)
				{
					this._newAlarmNotificationAction.AddRelevantTransition(transitions[i]);
				}
				// Every transition wrapper of the node is marked selected here, at construction,
				// and neither Undo nor Redo changes these marks.
				for (int j = 0; j < node.AlarmStateTransitionWrappers.Length; j++)
				{
					node.AlarmStateTransitionWrappers[j].Selected = true;
				}
				// Set only after the action has been fully prepared.
				this._bUndoRedoPossible = true;
			}
		}

		public string Description
		{
			get
			{
				return Strings.AddAlarmNotificationTreeTableNodeAction_Description;
			}
		}

		public object Undo()
		{
			if (this._bUndoRedoPossible)
			{
				this._node.AlarmNotificationAction = null;
				// Removes the row after the node's own row. Then EnsureEmptyNode runs before the
				// action is removed from the object, and RaiseChanged comes last so listeners see
				// the final state.
				this._alarmClassObjectModel.AlarmNotificationTreeTableModel.DeleteRow(this._iRow + 1);
				this._alarmClassObjectModel.AlarmNotificationTreeTableModel.EnsureEmptyNode();
				this._alarmClassObjectModel.AlarmClassObjectToModify.RemoveNotificationAction(this._newAlarmNotificationAction);
				this._alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(this._node);
			}
			return this._editorPosition;
		}

		/// <summary>
		/// Reuses the same action instance created in the constructor on each redo; no new instance
		/// is built.
		/// </summary>
		public object Redo()
		{
			if (this._bUndoRedoPossible)
			{
				this._node.AlarmNotificationAction = this._newAlarmNotificationAction;
				// Unlike Undo, no row is deleted or added explicitly; EnsureEmptyNode runs after
				// the node gets its action.
				this._alarmClassObjectModel.AlarmNotificationTreeTableModel.EnsureEmptyNode();
				this._alarmClassObjectModel.AlarmClassObjectToModify.AddNotificationAction(this._newAlarmNotificationAction);
				this._alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(this._node);
			}
			return this._editorPosition;
		}
	}
}
