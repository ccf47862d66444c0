/*
 * Undoable insertion of a block of alarm notification rows at one position. The constructor builds
 * notification actions from the given ones, using the alarm class object's acknowledge method, and
 * wraps each in a tree table node. Redo inserts those same nodes into the tree table model and the
 * alarm class object, and Undo removes them again. When exactly one row was selected, both methods
 * move that selection to follow the change.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	/// <summary>
	/// Undoable Action to insert AlarmNotificationActions
	/// </summary>
	internal sealed class InsertAlarmNotificationTreeTableNodeAction : AbstractAction, IUndoableAction
	{
		#region Instance Fields
		
		private AlarmNotificationTreeTableNode[] _nodesToInsert;
		private int _iInsertPosition;
		private bool _bExactlyOneRowSelected;
		#endregion

		#region Constructor

		internal InsertAlarmNotificationTreeTableNodeAction(IAlarmNotificationAction[] alarmNotificationActions, int iInsertPosition, bool bExactlyOneRowSelected, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_iInsertPosition = iInsertPosition;
			_bExactlyOneRowSelected = bExactlyOneRowSelected;

			int count = alarmNotificationActions.Length;
			_nodesToInsert = new AlarmNotificationTreeTableNode[count];
			for (int i = 0; i < count; i++)
			{
				// The factory builds each action from a given one with the object's acknowledge
				// method. The resulting nodes are kept so every Redo inserts the same nodes.
				IAlarmNotificationAction alarmNotificationAction = APEnvironment.AlarmNotificationActionFactory.CreateInstance(((IAlarmClassObject)alarmClassObjectModel.AlarmClassObjectToModify).AcknowledgeMethod, alarmNotificationActions[i]);
				_nodesToInsert[i] = new AlarmNotificationTreeTableNode(alarmNotificationAction, alarmClassObjectModel.AlarmNotificationTreeTableModel, _alarmClassObjectEditorModelListener);
			}
		}

		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return Strings.InsertAlarmNotificationTreeTableNodeAction_Description;
			}
		}

		public object Undo()
		{
			AlarmNotificationTreeTableModel treeTableModel = _alarmClassObjectModel.AlarmNotificationTreeTableModel;
			try
			{
				_alarmClassObjectEditorModelListener.BeginUpdate(treeTableModel);
				int iNr = _nodesToInsert.Length;
				// Each deletion at the insert position removes one inserted row and moves the next
				// one into that slot, so iNr deletions remove the whole block.
				for (int i = 0; i < iNr; i++)
				{
					treeTableModel.DeleteRow(_iInsertPosition);
					((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).RemoveNotificationActionAt(_iInsertPosition);
				}
				// Selects the row that sat at the insert position before the insertion, which is
				// the same row Redo selects just below the block.
				if (_bExactlyOneRowSelected)
					_alarmClassObjectModel.SelectedNotificationActionsChanged(new int[] { _iInsertPosition });
			}
			finally
			{
				_alarmClassObjectEditorModelListener.EndUpdate(treeTableModel);
			}
			return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.NotificationActions, _iInsertPosition, 0);
		}

		public object Redo()
		{
			int iInsertedAtIndex = 0;
			AlarmNotificationTreeTableModel treeTableModel = _alarmClassObjectModel.AlarmNotificationTreeTableModel;
			try
			{
				_alarmClassObjectEditorModelListener.BeginUpdate(treeTableModel);
				int iNr = _nodesToInsert.Length;
				// Inserting in reverse at one position leaves the nodes in their given order. For
				// A, B and C at position 2, C goes in first, then B and A go in front of it,
				// giving A, B, C at rows 2 to 4.
				for (int i = iNr - 1; 0 <= i; i--)
				{
					treeTableModel.InsertRow(_nodesToInsert[i], _iInsertPosition);
					((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).InsertNotificationActionAt(_nodesToInsert[i].AlarmNotificationAction, _iInsertPosition);
				}
				if (_bExactlyOneRowSelected)
				{
					// Selects the row just below the inserted block, which is the row that was at
					// the insert position before; inserting three rows at position 2 selects row
					// 5.
					iInsertedAtIndex = _iInsertPosition + iNr;
					_alarmClassObjectModel.SelectedNotificationActionsChanged(new int[] { iInsertedAtIndex });
				}
			}
			finally
			{
				_alarmClassObjectEditorModelListener.EndUpdate(treeTableModel);
			}
			// When exactly one row was not selected, iInsertedAtIndex stays 0 and the position
			// points at the first row.
			return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.NotificationActions, iInsertedAtIndex, 0);
		}
		#endregion

	}
}
