/*
 * Records a rename of an alarm ID, carrying it over to the IDs of the alarm's additional messages
 * and their text-list entries. CreateAction checks the new ID, rejects duplicates with an error
 * message and derives the new message IDs. It then decides for each slot whether the text-list
 * entry is kept, renamed or created. Redo and Undo apply these steps in opposite directions. They
 * re-key the alarm in the group object, rewrite the message IDs on the alarm and the node, and
 * update the text list. They also refresh the ID generator and repoint HigherPrioAlarm references.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
	/// <summary>
	/// Summary description for ChangeAlarmIDTreeTableNodeAction. This action is not only done on the alarm but
	/// also on the textlist textlist adapter entry.
	/// </summary>
	internal sealed class ChangeAlarmIDTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
	{
		private const int DEFAULT_MESSAGE = 0;
		/// <summary>
		/// UseExistingID leaves the text list untouched, ChangeExistingID renames the entry, and
		/// CreateNewID adds it on Redo and removes it on Undo.
		/// </summary>
		private enum TextListAction {UseExistingID, ChangeExistingID, CreateNewID};
		private TextListAction[] _textListActions;
		private string[]         _stNewIDs;
		private string[]         _stOldIDs;
		

		/// <summary>
		/// Returns null or new created undoable action
		/// </summary>
		internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, 
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) 
		{
			IUndoableAction result = null;
			
			// The arrays take the larger of the model's and the alarm's message count, so every
			// message of this alarm has a slot; spare slots stay null and become UseExistingID.
			int iCountMessages = alarmGroupObjectModel.CountMessages; 
			IAlarm3 alarm3     = node.Alarm as IAlarm3;
			if (null != alarm3)
			{
				iCountMessages = Math.Max(iCountMessages, alarm3.CountMessages);
			}
			
			string stNewID       = value as string;
			string stOldID       = null;
			string[] stNewIDs    = new string[iCountMessages];
			stNewIDs[DEFAULT_MESSAGE] = stNewID;
			string[] stOldIDs    = new string[iCountMessages];
			TextListAction[] textListActions = new TextListAction[iCountMessages];
			// Preset for the main slot; the loop below overwrites it once the new ID is accepted.
			textListActions[DEFAULT_MESSAGE] = TextListAction.ChangeExistingID;
			
			bool bIsValid        = false;
			if (null != stNewID)
			{
				// An invalid ID shows an error and returns null at once.
				if (false == AlarmConfigurationEditors.Common.Utils.IsValidAlarmID(stNewID))
				{
					APEnvironment.MessageService.Error(String.Format(Strings.InvalidID_Error, stNewID), String.Empty, null);
					return null;
				}
				stOldID = node.Alarm.ID;
				stOldIDs[DEFAULT_MESSAGE] = stOldID;
				// An unchanged ID leaves bIsValid false, so no action is returned and no error is
				// shown.
				if (false == stNewID.Equals(stOldID))
				{
					// The duplicate check uses AlarmGroupObjectToRead; an alarm already found
					// under the new ID leads to the error below.
					if (null == alarmGroupObjectModel.AlarmGroupObjectToRead.GetAlarm(stNewID))
					{
						stOldIDs[DEFAULT_MESSAGE] = node.Alarm.ID;
						if (null != alarm3 && 1 < alarm3.CountMessages)
						{
							// Message n goes to slot n-1: with new ID A and 3 messages, slots 1
							// and 2 get GetAdditionalTextID(A, 2) and GetAdditionalTextID(A, 3).
							for (int iMessage = 2; iMessage <= alarm3.CountMessages; iMessage++)
							{
								stOldIDs[iMessage - 1] = alarm3.GetMessageID(iMessage);
								stNewIDs[iMessage - 1] = AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(stNewID, iMessage);
							}
						}
						bIsValid = true;
						for (int i = 0; i < iCountMessages; i++)
						{
							if (null == stNewIDs[i])
							{
								textListActions[i] = TextListAction.UseExistingID;
								continue;
							}
							// If the new ID is already in the text list, the slot is
							// UseExistingID. Otherwise, an existing old ID is renamed, and with
							// neither present a new entry is created.
							if (alarmGroupObjectModel.TextListAdapter.ContainsId(stOldIDs[i]))
							{
								if (alarmGroupObjectModel.TextListAdapter.ContainsId(stNewIDs[i]))
								{
									textListActions[i] = TextListAction.UseExistingID;
								}
								else
								{
									textListActions[i] = TextListAction.ChangeExistingID;
								}
							}
							else // old textlist id is not available
							{
								if (alarmGroupObjectModel.TextListAdapter.ContainsId(stNewIDs[i]))
								{
									textListActions[i] = TextListAction.UseExistingID;
								}
								else
								{
									textListActions[i] = TextListAction.CreateNewID;
								}
							}
						}
					}
					else
					{
						APEnvironment.MessageService.Error(String.Format(Strings.AlarmIDAlreadyExists_Error, stNewID), String.Empty, null);
					}
				}
			}			
			
			if (bIsValid)
			{
				// When bIsValid is set, the new ID is non-null and differs from the old one, so
				// this test passes; an action still needs a group object to modify.
				if ((null == stOldID && null != stNewID) ||
					(null != stOldID && null == stNewID) ||
					(null != stOldID && null != stNewID && false == stNewID.Equals(stOldID)))
				{
					if (null != alarmGroupObjectModel.AlarmGroupObjectToModify)
					{
						result = new ChangeAlarmIDTreeTableNodeAction(node, iCol, 
							stOldIDs, stNewIDs, textListActions, alarmGroupObjectModel, alarmGroupObjectEditorModelListener); 
					}
				}
			} 

			return result;
		}
		
		#region constructors
		/// <summary>
		/// Initializes a new instance of the ChangeAlarmIDTreeTableNodeAction class.
		/// </summary>
		private ChangeAlarmIDTreeTableNodeAction(AlarmTreeTableNode node, int iCol, 
			string[] stOldIDs, string[] stNewIDs, TextListAction[] textListActions, 
			IAlarmGroupObjectModel alarmGroupObjectModel, 
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) : 
			base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_stNewIDs = stNewIDs;
			_stOldIDs = stOldIDs;
			_textListActions = textListActions;
		}
		#endregion
		
		#region IUndoableAction implementation
		public string Description
		{
			get { return String.Format(Strings.ChangeAlarmIDTreeTableNodeAction_Description, _stOldIDs[DEFAULT_MESSAGE], _stNewIDs[DEFAULT_MESSAGE]);}
		}


		public object Undo()
		{
			try
			{
				IAlarmGroupObject alarmGroupObject = _alarmGroupObjectModel.AlarmGroupObjectToModify;
                // The group alarm is still stored under the new ID at this point.
                IAlarm alarm                       = alarmGroupObject.GetAlarm(_stNewIDs[0]);
				IAlarm3 alarm3                     = alarm as IAlarm3;
				
				// update node data
				_node.Alarm.ID = _stOldIDs[0];
				
				if (null != alarm)
				{
					// The ID is set to the key the alarm is stored under before RemoveAlarm, then
					// changed and added back, which re-keys it in the group object.
					alarm.ID = _stNewIDs[0];
					alarmGroupObject.RemoveAlarm(alarm);
					alarm.ID = _stOldIDs[0];
					alarmGroupObject.AddAlarm(alarm);
				}

				if (null != alarm3)
				{
					// Uses the group alarm's own message count; message i maps to slot i-1 on both
					// the alarm and the node.
					for (int i = 2; i <= alarm3.CountMessages; i++)
					{
						alarm3.SetMessageID(i, _stOldIDs[i-1]);
						_node.SetMessageID(i, _stOldIDs[i-1]);
					}
				}

				
				for (int i = 0; i < _textListActions.Length; i++)
				{
					// continue skips text-list work; only CreateNewID breaks out to RemoveId, and
					// a renamed entry is renamed back from new to old.
					switch (_textListActions[i])
					{
						case TextListAction.UseExistingID:
						continue;
						case TextListAction.ChangeExistingID: 
							_alarmGroupObjectModel.TextListAdapter.RenameId(_stNewIDs[i], _stOldIDs[i]); 
							continue;
						case TextListAction.CreateNewID: 
						break;
						default:
						continue;
					}
					_alarmGroupObjectModel.TextListAdapter.RemoveId(_stNewIDs[i]);
				}
				
				// update alarm id generator
				UpdateAlarmIDGenerator();
				
				// Alarms whose HigherPrioAlarm names the new ID are pointed back to the old one.
				UpdateAlarmReferences(_stNewIDs[0], _stOldIDs[0]);
				
				// adjust alarm tree table model for displaying
				_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
			}
			catch (NonEditableTextListException) {}
			
			// The editor position comes from the hash of the ID now in effect.
			return GetEditorPosition(_stOldIDs[0]);
		}

		public object Redo()
		{
			try
			{
				IAlarmGroupObject alarmGroupObject = _alarmGroupObjectModel.AlarmGroupObjectToModify;
				
                // The group alarm is still stored under the old ID at this point.
                IAlarm alarm  = alarmGroupObject.GetAlarm(_stOldIDs[0]);
				IAlarm3 alarm3 = alarm as IAlarm3;
				
				// update node data
				_node.Alarm.ID = _stNewIDs[0];
	
				if (null != alarm)
				{
					alarm.ID       = _stOldIDs[0];
					alarmGroupObject.RemoveAlarm(alarm);
					alarm.ID       = _stNewIDs[0];
					alarmGroupObject.AddAlarm(alarm);
				}
				if (null != alarm3)
				{
					for (int i = 2; i <= alarm3.CountMessages; i++)
					{
						alarm3.SetMessageID(i, _stNewIDs[i-1]);
						_node.SetMessageID(i, _stNewIDs[i-1]);
					}
				}
			
				for (int i = 0; i < _textListActions.Length; i++)
				{
					switch (_textListActions[i])
					{
						case TextListAction.UseExistingID:
						continue;
						case TextListAction.ChangeExistingID: 
							// Mirror of Undo: renames old to new, and only CreateNewID falls
							// through to AddId.
							_alarmGroupObjectModel.TextListAdapter.RenameId(_stOldIDs[i], _stNewIDs[i]); 
							continue;
						case TextListAction.CreateNewID: 
						break;
						default:
						continue;
					}
					_alarmGroupObjectModel.TextListAdapter.AddId(_stNewIDs[i]);
				}
				
				// update alarm id generator
				UpdateAlarmIDGenerator();
				
				UpdateAlarmReferences(_stOldIDs[0], _stNewIDs[0]);
				
				// adjust alarm tree table model for displaying
				_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
			}
			catch (NonEditableTextListException) {}
			
			return GetEditorPosition(_stNewIDs[0]);
		}
		#endregion
	
		/// <summary>
		/// Both the table nodes' alarms and the group object's alarms are scanned, each with its
		/// own check, and only changed nodes are refreshed. stOldID must not be null, since Equals
		/// is called on it.
		/// </summary>
		private void UpdateAlarmReferences(string stOldID, string stNewID)
		{
			AlarmTreeTableNode[] nodes = _alarmGroupObjectModel.AlarmTreeTableModel.Nodes;
			if (null != nodes)
			{
				for (int i=0; i < nodes.Length; i++)
				{
					IAlarm alarm = nodes[i].Alarm;
					if (null != alarm && stOldID.Equals(alarm.HigherPrioAlarm))
					{
						alarm.HigherPrioAlarm = stNewID;
						_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(nodes[i]);
					}
				}
			}

			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			if (null != alarms)
			{
				for (int i=0; i < alarms.Length; i++)
				{
					if (stOldID.Equals(alarms[i].HigherPrioAlarm))
					{
						alarms[i].HigherPrioAlarm = stNewID;
					}
				}
			}
		}

		/// <summary>
		/// Hashes the ID and passes the hash with the PrioName subelement to the position
		/// calculator.
		/// </summary>
		private EditorPosition GetEditorPosition(string stID)
		{
			int hash = stID.GetHashCode();
			return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(
				EmbeddedSubelement.PrioName, hash, 0);
		}
	}
}
