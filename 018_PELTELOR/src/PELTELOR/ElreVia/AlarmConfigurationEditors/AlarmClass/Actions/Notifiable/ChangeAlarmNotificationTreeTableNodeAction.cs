/*
 * Undoable edit of one cell of an alarm notification row. The column decides what changes: the
 * notifiable, the deactivation text, or one alarm state transition whose wrapper index is the
 * column minus one. The constructor records the old and new values and sets _bUndoRedoPossible
 * only for a value of the expected type; it refuses to deselect the last selected transition. Undo
 * and Redo apply the values to both the node's notification action and the action stored in the
 * alarm class object, then refresh the node.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	/// <summary>
	/// Undoable Action to change an alarm notification
	/// </summary>
	internal sealed class ChangeAlarmNotificationTreeTableNodeAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
	{
		#region Instance fields

		private IAlarmNotifiable _oldAlarmNotifiable;
		private AlarmStateTransitionWrapper _alarmStateTransitionWrapper;
		private string _stOldDeactivation;

		private IAlarmNotifiable _newAlarmNotifiable;
		private bool _bNewSelected;
		private string _stNewDeactivation;

		#endregion 

		#region Construction

		internal ChangeAlarmNotificationTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			// The stored action at the same row index supplies the old notifiable and the old
			// deactivation text.
			IAlarmNotificationAction actionToModify = ((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[_iRow];
			if (_node.IsColumnIndex(_iCol, 0))
			{
				// change AlarmNotifiable
				var newNotifiable = value as IAlarmNotifiable;

				if (newNotifiable != null)
				{
					_newAlarmNotifiable = newNotifiable;
					// The old notifiable is taken from the stored action, not from the node.
					_oldAlarmNotifiable = actionToModify.Executable;
					_bUndoRedoPossible = true;
					return;
				}
			}
			else if(_node.IsColumnIndex(_iCol, -1))
			{
				if (value is string)
				{
					_stNewDeactivation = (string)value;
					_stOldDeactivation = actionToModify.Deactivation;
					_bUndoRedoPossible = true;
					return;
				}
			}
			else
			{
				// change Transition
				if (value is bool)
				{
					// The wrapper index is the column minus one, so column 3 maps to wrapper 2.
					_alarmStateTransitionWrapper = _node.AlarmStateTransitionWrappers[_iCol - 1];

					_bNewSelected = (bool)value;
					// Selecting a transition is always allowed.
					if (_bNewSelected)
					{
						_bUndoRedoPossible = true;
					}
					else
					{
						// check whether there is at least one is still selected
						bool bAnySelected = false;
						// Looks for a selected wrapper other than the one being cleared and stops
						// at the first it finds. For example, with three wrappers where only
						// wrapper 1 is selected, clearing column 2 checks wrappers 0 and 2, finds
						// none selected, and the change is refused.
						int iEnumerator = 0;
						int iCount = _node.AlarmStateTransitionWrappers.Length;
						while (!bAnySelected && iEnumerator < iCount)
						{
							if (iEnumerator != _iCol - 1)
								bAnySelected = _node.AlarmStateTransitionWrappers[iEnumerator].Selected;
							if (!bAnySelected)
								iEnumerator++;
						}
						_bUndoRedoPossible = bAnySelected;
						if (!bAnySelected)
						{
							// The refusal is reported as an error message placed at this row and
							// column of the notification actions.
							EditorPosition editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.NotificationActions, iRow, (byte)iCol);
							AlarmConfigurationEditors.Common.Utils.AddMessage(Strings.SelectAtLeastOneTransistion_Error, ((IObject)_alarmClassObjectModel.AlarmClassObjectToModify).MetaObject.ProjectHandle, ((IObject)_alarmClassObjectModel.AlarmClassObjectToModify).MetaObject.ObjectGuid, editorPosition, Severity.Error);
						}
					}
				}
			}
		}

		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return Strings.ChangeAlarmNotificationTreeTableNodeAction_Description;
			}
		}

		public object Undo()
		{
			// Only the field that matches the column recorded at construction is restored. For a
			// transition, the old state is taken as the opposite of the new one, because only the
			// new state was recorded.
			if (_bUndoRedoPossible)
			{
				IAlarmNotificationAction newAlarmNotificationAction = _node.AlarmNotificationAction;
				IAlarmNotificationAction oldAlarmNotificationAction = ((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[_iRow];
				
				if (_node.IsColumnIndex(_iCol, 0))
				{
					// Both the node's action and the stored action are updated so the table and
					// the alarm class object agree. The model is then told which notifiable they
					// now hold.
					newAlarmNotificationAction.Executable = _oldAlarmNotifiable;
					oldAlarmNotificationAction.Executable = _oldAlarmNotifiable;
					_alarmClassObjectModel.HandleAlarmNotifableChanged(_oldAlarmNotifiable);
				}
				else if (_node.IsColumnIndex(_iCol, -1))
				{
					newAlarmNotificationAction.Deactivation = _stOldDeactivation;
					oldAlarmNotificationAction.Deactivation = _stOldDeactivation;
				}
				else
					HandleChangeAlarmStateTransition(!_bNewSelected);
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		}

		public object Redo()
		{
			if (_bUndoRedoPossible)
			{
				IAlarmNotificationAction newAlarmNotificationAction = _node.AlarmNotificationAction;
				IAlarmNotificationAction oldAlarmNotificationAction = ((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[_iRow];
				
				if (_node.IsColumnIndex(_iCol, 0))
				{
					newAlarmNotificationAction.Executable = _newAlarmNotifiable;
					oldAlarmNotificationAction.Executable = _newAlarmNotifiable;
					_alarmClassObjectModel.HandleAlarmNotifableChanged(_newAlarmNotifiable);
				}
				else if (_node.IsColumnIndex(_iCol, -1))
				{
					newAlarmNotificationAction.Deactivation = _stNewDeactivation;
					oldAlarmNotificationAction.Deactivation = _stNewDeactivation;
				}
				else
					HandleChangeAlarmStateTransition(_bNewSelected);
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Sets the wrapper's check state and adds or removes its transition on both the node's
		/// action and the stored action, so the table and the object list the same relevant
		/// transitions.
		/// </summary>
		private void HandleChangeAlarmStateTransition(bool bSelected)
		{
			IAlarmNotificationAction node = _node.AlarmNotificationAction;
			IAlarmNotificationAction actionToModify = ((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).NotificationActions[_iRow];
			_alarmStateTransitionWrapper.Selected = bSelected;
			AlarmStateTransition transition = _alarmStateTransitionWrapper.AlarmStateTransition;
			if (bSelected)
			{
				node.AddRelevantTransition(transition);
				actionToModify.AddRelevantTransition(transition);
			}
			else
			{
				node.RemoveRelevantTransition(transition);
				actionToModify.RemoveRelevantTransition(transition);
			}
		}

		#endregion
	}
}
