/*
 * Turns an observation type chosen in the alarm table into a new alarm, wrapped as an undoable
 * action. The constructor prepares everything once. It creates the alarm with a fresh instance of
 * the type, draws an ID for the default message and derives IDs for the additional messages. It
 * adds latch variables, notes which text-list IDs already existed and keeps a snapshot of the node
 * order. Redo puts the prepared alarm into the node, the text list and the group object, and Undo
 * takes it out again. Both ignore NonEditableTextListException.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
	/// <summary>
	/// Summary description for AddAlarmTreeTableNodeAction.
	/// </summary>
	internal sealed class AddAlarmTreeTableNodeAction: AbstractAlarmTreeTableNodeAction, IUndoableAction
	{
		/// <summary>
		/// Slot of the alarm's own message in the ID arrays; additional message n is kept at slot
		/// n-1.
		/// </summary>
		private const int DEFAULT_MESSAGE = 0;
		private IAlarm          _newAlarm;
		private string[]        _stNewIDs;
		/// <summary>
		/// Per ID, whether the text list already held it when the action was built; Undo removes
		/// and Redo adds only IDs flagged false, so entries that already existed are left alone.
		/// </summary>
		private bool[]          _bNewIdsAlreadyExist;
		/// <summary>
		/// Node order as it was before the add; Undo restores it first.
		/// </summary>
		private AlarmTreeTableNode[] _nodesBeforeAdd;
		private readonly AlarmGroupObjectEditorController _alarmGroupObjectEditorController;
		
		/// <summary>
		/// Initializes a new instance of the AddAlarmTreeTableNodeAction class.
		/// </summary>
		internal AddAlarmTreeTableNodeAction(AlarmGroupObjectEditorController alarmGroupObjectEditorController,
			AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel,
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : 
			base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_alarmGroupObjectEditorController = alarmGroupObjectEditorController;

			// For any other value nothing is prepared: the arrays stay null and this constructor
			// does not set _bUndoRedoPossible.
			if (value is IObservationType)
			{
				int iCountMessages = alarmGroupObjectModel.CountMessages; 
				// Taken before the alarm exists, so it holds the rows as they were.
				_nodesBeforeAdd = alarmGroupObjectModel.AlarmTreeTableModel.Nodes;

				_newAlarm = APEnvironment.CreateAlarm();
				_newAlarm.ObservationType = ((IObservationType)value).NewInstance;
				UpdateAlarmIDGenerator();
				// create IDs for alarm and additional messags
				_stNewIDs = new string[iCountMessages];
				// Both arrays are sized by the model's message count. Slot 0 is filled here; slots
				// 1 and up are filled only when the alarm is an IAlarm3, and otherwise stay null
				// and false.
				_bNewIdsAlreadyExist = new bool[iCountMessages];
				// Concatenating with an empty string turns the generator's value into the text ID.
				_stNewIDs[DEFAULT_MESSAGE] = "" + alarmGroupObjectModel.AlarmIDGenerator.GetNext(true);
				_newAlarm.ID = _stNewIDs[DEFAULT_MESSAGE];
				_bNewIdsAlreadyExist[DEFAULT_MESSAGE] = alarmGroupObjectModel.TextListAdapter.ContainsId(_stNewIDs[DEFAULT_MESSAGE]);
				// add additional messages and lvars
				int iCountLatchVariables = alarmGroupObjectModel.CountLatchVariables;
				int prevCountLatchVariables = 0;
				
				IAlarm3 newAlarm3 = _newAlarm as IAlarm3;
				if (null != newAlarm3)
				{
					// Adds iCountLatchVariables - 2 latch variables when that is positive; for
					// example, a model count of 4 runs i = 3 and 4 and adds two, while a count of
					// 2 or less adds none.
					for (int i=3; i <= iCountLatchVariables; i++)
					{
						newAlarm3.AddLatchVariable();
					}

					// Message i goes to slot i-1. For example, a count of 3 fills slots 1 and 2
					// for messages 2 and 3. Each ID is checked against the text list before the
					// message is added and given that ID.
					for (int i=2; i <= iCountMessages; i++)
					{
						int index = i-1;
						string stNewID              = AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(newAlarm3, i);
						_stNewIDs[index]            = stNewID;
						_bNewIdsAlreadyExist[index] = alarmGroupObjectModel.TextListAdapter.ContainsId(stNewID);
						newAlarm3.AddMessage();
						// set id of created message
						newAlarm3.SetMessageID(i, stNewID);
					}
					
					// prevCountLatchVariables is 0, so the controller is told whenever the new
					// alarm has at least one latch variable.
					if (newAlarm3.CountLatchVariables > prevCountLatchVariables)
					{
						_alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
					}
				}
				
				_bUndoRedoPossible = true;
			}
		}

		#region IUndoableAction implementation
		public string Description
		{
			get { return Strings.AddAlarmTreeTableNodeAction_Description;}
		}

		public object Undo()
		{
			_alarmGroupObjectModel.AlarmTreeTableModel.RestoreOrder(_nodesBeforeAdd);

			int iIndex = _node.GetIndex(_node);
			// The node counts as last only when its index equals RowCount - 2; with 5 rows, only
			// index 3 qualifies.
			int iLastNodeIndex = _alarmGroupObjectModel.AlarmTreeTableModel.RowCount-2;
			
			// if alarm is not last, then deletion of this node is inconsistent and should not take place
			if (_bUndoRedoPossible && iIndex >= 0 && iIndex == iLastNodeIndex)
			{
				try
				{
					for (int i = 0; i < _bNewIdsAlreadyExist.Length; i++)
					{
						if (false == _bNewIdsAlreadyExist[i])
						{
							_alarmGroupObjectModel.TextListAdapter.RemoveId(_stNewIDs[i]);
						}
					}
				
					// the following seems weird but should work
					_node.Alarm = null;
					// The row removed is the one after the cleared node, and EnsureEmptyNode runs
					// right after the deletion.
					_alarmGroupObjectModel.AlarmTreeTableModel.DeleteRow(iIndex+1);
					_alarmGroupObjectModel.AlarmTreeTableModel.EnsureEmptyNode();
				
					// The alarm leaves the group object before the latch variable count is
					// refreshed, so the refresh sees the group without it.
					_alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(_newAlarm);
					_alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
				
					_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
				}
				catch (NonEditableTextListException) {}
			}

			return EditorPosition;
		}

		public object Redo()
		{
			if (_bUndoRedoPossible)
			{
				try
				{
					// Mirrors Undo: only IDs that the constructor found missing are added back to
					// the text list.
					for (int i = 0; i < _bNewIdsAlreadyExist.Length; i++)
					{
						if (false == _bNewIdsAlreadyExist[i])
						{
							_alarmGroupObjectModel.TextListAdapter.AddId(_stNewIDs[i]);
						}
					}
				
					// Order: text-list IDs come first, then the node gets the alarm, then the
					// group object gets the same alarm instance.
					_node.Alarm = _newAlarm;
          _alarmGroupObjectModel.AlarmTreeTableModel.EnsureEmptyNode();
					
					_alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(_newAlarm);

					_alarmGroupObjectEditorController.UpdatePrevLatchVarCount();

					_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
				}
				catch (NonEditableTextListException) {}
			}
			return EditorPosition;
		}
		#endregion

	}
}
