/*
 * Undoable deletion of selected alarm notification rows. The constructor pairs each row index with
 * its node. Redo removes those rows from the tree table model and from the alarm class object, and
 * Undo puts the same nodes and their notification actions back at the recorded indices. Both run
 * between BeginUpdate and EndUpdate on the listener and return the editor position of the first
 * cell.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	/// <summary>
	/// Undoable Action to delete AlarmNotificationActions
	/// </summary>
	internal sealed class DeleteAlarmNotificationTreeTableNodeAction : AbstractAction, IUndoableAction
	{
		#region Instance Fields
		
		private AlarmNotificationTreeTableNodeAndLocation[] _selection;
		#endregion

		#region Constructor

		internal DeleteAlarmNotificationTreeTableNodeAction(int[] selection, AlarmNotificationTreeTableNode[] selectedDeletableNodes, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			: base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			// Indices and nodes are paired by position; any surplus in the longer array is
			// dropped.
			int nLines = Math.Min(selection.Length, selectedDeletableNodes.Length);
			_selection = new AlarmNotificationTreeTableNodeAndLocation[nLines];
			for (int iLine = 0; iLine < nLines; iLine++)
				_selection[iLine] = new AlarmNotificationTreeTableNodeAndLocation(selection[iLine], selectedDeletableNodes[iLine]);
		}

		#endregion

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return Strings.DeleteAlarmNotificationTreeTableNodeAction_Description;
			}
		}

		public object Undo()
		{
			AlarmNotificationTreeTableModel treeTableModel = _alarmClassObjectModel.AlarmNotificationTreeTableModel;
			try
			{
				_alarmClassObjectEditorModelListener.BeginUpdate(treeTableModel);
				int iNr = _selection.Length;
				// Rows go back lowest recorded entry first, which restores each row at its own
				// index when the selection is in ascending order. The table row and the object
				// entry are inserted at the same index so they stay aligned.
				for (int i = 0; i < iNr; i++)
				{
					int index = _selection[i].Index;
					treeTableModel.InsertRow(_selection[i].Node, index);
					((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).InsertNotificationActionAt(_selection[i].Node.AlarmNotificationAction, index);
				}
			}
			finally
			{
				// Placed in finally so EndUpdate follows BeginUpdate even when an insert throws.
				_alarmClassObjectEditorModelListener.EndUpdate(treeTableModel);
			}
			return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.NotificationActions, 0, 0);
		}

		public object Redo()
		{
			AlarmNotificationTreeTableModel treeTableModel = _alarmClassObjectModel.AlarmNotificationTreeTableModel;
			try
			{
				_alarmClassObjectEditorModelListener.BeginUpdate(treeTableModel);
				// Deleting from the last entry backwards keeps earlier indices valid for an
				// ascending selection. With rows 1 and 3, removing 3 and then 1 removes the right
				// rows, whereas removing 1 first would move the old row 3 to index 2.
				for (int i = _selection.Length - 1; 0 <= i; i--)
				{
					int index = _selection[i].Index;
					treeTableModel.DeleteRow(index);
					((IAlarmClassObject)_alarmClassObjectModel.AlarmClassObjectToModify).RemoveNotificationActionAt(index);
				}
			}
			finally
			{
				_alarmClassObjectEditorModelListener.EndUpdate(treeTableModel);
			}
			return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.NotificationActions, 0, 0);
		}
		#endregion

		#region Nested type: AlarmNotificationTreeTableNodeAndLocation

		/// <summary>
		/// Keeps a deleted node together with the row index it had, so Undo can put it back at that
		/// index.
		/// </summary>
		private sealed class AlarmNotificationTreeTableNodeAndLocation
		{
			private AlarmNotificationTreeTableNode _node;
			private int _iIndex;

			public AlarmNotificationTreeTableNodeAndLocation(int iIndex, AlarmNotificationTreeTableNode node)
			{
				_node = node;
				_iIndex = iIndex;
			}

			public AlarmNotificationTreeTableNode Node
			{
				get
				{
					return _node;
				}
			}

			public int Index
			{
				get
				{
					return _iIndex;
				}
			}
		}
		#endregion

		
	}
}
