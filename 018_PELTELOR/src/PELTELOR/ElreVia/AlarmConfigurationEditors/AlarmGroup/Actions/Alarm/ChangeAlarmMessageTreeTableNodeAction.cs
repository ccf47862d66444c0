/*
 * Records an edit of the alarm's default message in the text list as an undoable action.
 * CreateAction reads the edited row from the value. A row created new has no old message; a
 * modified row takes its old text from the text list under the alarm ID. Any other state or value
 * gives no action. Undo removes a created entry or writes the old text back. Redo writes the new
 * text with text-list change events detached. Both then refresh the node's row and ignore
 * NonEditableTextListException.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
	/// <summary>
	/// Summary description for ChangeAlarmMessageTreeTableNodeAction. This action is done by 
	/// setting the message string of the textlist entry of the alarm, either existing or
	/// newly created, by filling in the information to be undone and the new message.
	/// </summary>
	internal sealed class ChangeAlarmMessageTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
	{
		/// <summary>
		/// The row state at creation time decides what Undo does.
		/// </summary>
		private TextListRowState             _textListRowState;
		private string                       _stID;
		private string                       _stOldMessage;
		private string                       _stNewMessage;
		
		/// <summary>
		/// Returns null or new created undoable action
		/// </summary>
		internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, 
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) 
		{
			IUndoableAction result             = null;

			string stID                        = null;
			string stOldMessage                = null;
			string stNewMessage                = null;
			// Overwritten when the value is a row adapter; otherwise bIsValid stays false and no
			// action is built.
			TextListRowState textListRowState  = TextListRowState.Existing;
			
			bool bIsValid                      = false;
			
			ITextListRowAdapter textListRowAdapter = value as ITextListRowAdapter;
			if (null != textListRowAdapter)
			{
				stID              = node.Alarm.ID;
				stNewMessage      = textListRowAdapter.Default;
				textListRowState  = textListRowAdapter.State;
				// Only CreatedNew and Modified produce an action; any other state leaves bIsValid
				// false.
				switch (textListRowAdapter.State)
				{
					case TextListRowState.CreatedNew:
						bIsValid = true;
						break;
					case TextListRowState.Modified:
						// The old text is whatever the text list holds under the alarm ID when the
						// action is created.
						stOldMessage = alarmGroupObjectModel.TextListAdapter.GetText(stID).Default;
						bIsValid     = true;
						break;
				}
			}			
			
			if (bIsValid)
			{
				// A created row has a null old message, so it yields an action only when its new
				// default is non-null.
				if ((null == stOldMessage && null != stNewMessage) ||
					(null != stOldMessage && null == stNewMessage) ||
					(null != stOldMessage && null != stNewMessage && false == stNewMessage.Equals(stOldMessage)))
				{
					if (null != alarmGroupObjectModel.AlarmGroupObjectToModify)
					{
						result = new ChangeAlarmMessageTreeTableNodeAction(node, iCol, 
							stID, stOldMessage, stNewMessage, textListRowState, alarmGroupObjectModel, alarmGroupObjectEditorModelListener); 
					}
				}
			} 

			return result;
		}

		#region constructors
		/// <summary>
		/// Initializes a new instance of the ChangeAlarmMessageTreeTableNodeAction class.
		/// </summary>
		private ChangeAlarmMessageTreeTableNodeAction(AlarmTreeTableNode node, int iCol, 
            string stID, string stOldMessage, string stNewMessage, 
			TextListRowState textListRowState, IAlarmGroupObjectModel alarmGroupObjectModel, 
			IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) :
			base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_stID        = stID;
			_stOldMessage = stOldMessage;
			_stNewMessage = stNewMessage;
			_textListRowState = textListRowState;
		}
		#endregion
		
		#region IUndoableAction implementation
		public string Description
		{
			get 
			{
				// A created row has no old message, so the description shows it as empty.
				string stOldMessage = _stOldMessage;
				if (null == stOldMessage)
				{
					stOldMessage = String.Empty;
				}
				return String.Format(Strings.ChangeAlarmMessageTreeTableNodeAction_Description, stOldMessage, _stNewMessage);
			}
		
		}


		public object Undo()
		{
			try
			{
				// A created entry is removed entirely, while a modified one gets its old text
				// back.
				switch (_textListRowState)
				{
					case TextListRowState.CreatedNew:
						_alarmGroupObjectModel.TextListAdapter.RemoveId(_stID);
						break;
					case TextListRowState.Modified:
						_alarmGroupObjectModel.TextListAdapter.SetText(_stID, _stOldMessage);
						break;
				}
				// raise changing to update cell
				_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
			}
			catch (NonEditableTextListException) {}

			return EditorPosition;
		}

		public object Redo()
		{
			try
			{
				// Text list notifications are suspended while the text is set and resumed
				// afterwards, also when SetText throws.
				_alarmGroupObjectModel.DetachFromTextlistChangedEvent();
				try
				{
					_alarmGroupObjectModel.TextListAdapter.SetText(_stID, _stNewMessage);
				}
				finally
				{
					_alarmGroupObjectModel.AttachToTextlistChangedEvent();
				}
				// raise changing to update cell
				_alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
			}
			catch (NonEditableTextListException) {}

			return EditorPosition;
		}
		#endregion
	}
}
