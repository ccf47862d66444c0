/*
 * Undoable edits to an alarm group, a text list and object names, each exposing Description, Undo
 * and Redo. Redo performs the change and Undo reverses it; UndoRepoSupportService calls Redo for
 * the first run and then hands the action to the undo manager. Group and text-list edits go
 * through the base class ModifyObject, passing a delegate that receives the target object.
 * Renaming calls the object manager directly. Removal actions keep what their last Redo removed so
 * Undo can put it back, while ID changes keep the old and new ID strings taken at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
	/// <summary>
	/// Undoable action to change an event ID inside an alarm group
	/// </summary>
	internal sealed class ChangeEventIdAction : AbstractAlarmGroupModifyingAction, IUndoableAction
	{
		/// <summary>
		/// Taken from the event at construction; Undo looks for the new ID and turns it back into
		/// this one.
		/// </summary>
		private readonly string _stOldEventId;
		private readonly string _stNewEventId;

		internal ChangeEventIdAction(int iProjectHandle, Guid gdAlarmGroup, PublishedEvent @event, string stNewEventId) : base(iProjectHandle, gdAlarmGroup)
		{
			_stNewEventId = stNewEventId;
			_stOldEventId = @event.EventId;
		}

		// Undoable actions need to be self contained,
		// therefore no reference to the PublishedEvent type
		private void UpdateAlarmId(IAlarmGroupObject4 alarmGroup, string stOldEventId, string stNewEventId)
		{
			// Looks the alarm up by its current ID; when no alarm has that ID the method does
			// nothing, so a missing alarm never fails the action.
			IAlarm alarm = alarmGroup.GetAlarm(stOldEventId);
			if (null != alarm)
			{
				// The alarm is removed before its ID changes and added back after, so the group
				// receives it under the new ID rather than having it renamed in place.
				alarmGroup.RemoveAlarm(alarm);
				alarm.ID = stNewEventId;
				alarmGroup.AddAlarm(alarm);
			}
		}

		#region IUndoableAction Members

		public string Description
		{
			get { return Strings.ChangeEventIdAction_Description; }
		}

		public object Undo()
		{
			this.ModifyObject(delegate(IAlarmGroupObject4 alarmGroup)
			{
				// The arguments are swapped relative to Redo: with old ID "A" and new ID "B", Redo
				// turns A into B and this turns B back into A.
				this.UpdateAlarmId(alarmGroup, this._stNewEventId, this._stOldEventId);
			});
			return this;
		}

		public object Redo()
		{
			this.ModifyObject(delegate(IAlarmGroupObject4 alarmGroup)
			{
				this.UpdateAlarmId(alarmGroup, this._stOldEventId, this._stNewEventId);
			});
			return this;
		}

		#endregion
	}

	/// <summary>
	/// Undoable action to change an ID inside an existing textlist (inside the alarm configuration)
	/// </summary>
	internal sealed class ChangeTextListRowIDAction : AbstractTextListModifyingAction, IUndoableAction
	{
		private readonly string _stOldEventId;
		private readonly string _stNewEventId;

		internal ChangeTextListRowIDAction(int iProjectHandle, Guid gdTextList, PublishedEvent @event, string stNewEventId) : base(iProjectHandle, gdTextList)
		{
			_stNewEventId = stNewEventId;
			_stOldEventId = @event.EventId;
		}

		// Undoable actions need to be self contained,
		// therefore no reference to the PublishedEvent type
		private void ChangeTextListRowId(ITextListObject3 textlist, string stOldId, string stNewId)
		{
			int iPosition;
			// The row position is not used here; only the row found under the old ID is changed,
			// and nothing happens when none matches.
			ITextListRow textlistRow = this.FindTextListRow(textlist, stOldId, out iPosition);
			if (textlistRow != null)
			{
				textlistRow.ID = stNewId;
			}
		}

		#region IUndoableAction Members

		public string Description
		{
			get { return Strings.ChangeTextListRowIDAction_Description; }
		}

		public object Undo()
		{
			this.ModifyObject(delegate(ITextListObject3 textlist)
			{
				this.ChangeTextListRowId(textlist, this._stNewEventId, this._stOldEventId);
			});
			return this;
		}

		public object Redo()
		{
			this.ModifyObject(delegate(ITextListObject3 textlist)
			{
				this.ChangeTextListRowId(textlist, this._stOldEventId, this._stNewEventId);
			});
			return this;
		}

		#endregion
	}

	/// <summary>
	/// Undoable action to remove alarms from an alarmgroup
	/// </summary>
	internal sealed class RemoveEventsFromAlarmGroupAction : AbstractAlarmGroupModifyingAction, IUndoableAction
	{
		private readonly IEnumerable<PublishedEvent> _eventsToRemove;
		/// <summary>
		/// Filled by Redo with the alarms it actually removed; Undo adds exactly these back, so
		/// Redo must have run before Undo.
		/// </summary>
		private IEnumerable<IAlarm> _alarmsToAdd;

		internal RemoveEventsFromAlarmGroupAction(int iProjectHandle, Guid gdAlarmGroup, IEnumerable<PublishedEvent> eventsToRemove)
			:base(iProjectHandle, gdAlarmGroup)
		{
			_eventsToRemove = eventsToRemove;
		}

		#region IUndoableAction Members

		public string Description
		{
			get { return Strings.RemoveEventsFromAlarmGroupAction_Description; }
		}

		public object Undo()
		{
			// For undo simply add previously removed events
			this.ModifyObject(delegate(IAlarmGroupObject4 alarmGroup)
			{
				foreach (IAlarm alarm in this._alarmsToAdd)
				{
					alarmGroup.AddAlarm(alarm);
				}
			});
			
			return this;
		}

		public object Redo()
		{
			// first remove the events, but store them temporary for redo/undo actions
			this.ModifyObject(delegate(IAlarmGroupObject4 alarmGroup)
			{
				ICollection<IAlarm> alarmsToAdd = new List<IAlarm>();
				// Events with no alarm of that ID are skipped and not recorded, so Undo never adds
				// an alarm that was not in the group.
				foreach (PublishedEvent @event in _eventsToRemove)
				{
					IAlarm alarm = alarmGroup.GetAlarm(@event.EventId);
					if (null != alarm)
					{
						alarmsToAdd.Add(alarm);
						alarmGroup.RemoveAlarm(alarm);
					}
				}

				// Replaced on every Redo, so a Redo after an Undo records the alarms removed this
				// time.
				_alarmsToAdd = alarmsToAdd;
			});

			return this;
		}

		#endregion
	}

	/// <summary>
	/// Undoable action to remove textlist rows from an existing textlist
	/// </summary>
	internal sealed class RemoveTextListTextsAction : AbstractTextListModifyingAction, IUndoableAction
	{
		private readonly IEnumerable<PublishedEvent> _eventsToRemove;
		/// <summary>
		/// Rows returned by RemoveTextListRows during the last Redo; Undo inserts these same row
		/// objects again.
		/// </summary>
		private IEnumerable<ITextListRow> _removedTextListRows;

		internal RemoveTextListTextsAction(int iProjectHandle, Guid gdTextList, IEnumerable<PublishedEvent> eventsToRemove) : base(iProjectHandle, gdTextList)
		{
			_eventsToRemove = eventsToRemove;
		}

		#region IUndoableAction Members

		public string Description
		{
			get { return Strings.SynchronizeTextListAction_Description; }
		}

		public object Undo()
		{
			// For undo simply add previously removed textlist rows
			this.ModifyObject(delegate(ITextListObject3 textlist)
			{
				foreach (ITextListRow textlistRow in this._removedTextListRows)
				{
					// Each row goes in at position 0, so rows captured as R1, R2 end up at the top
					// as R2, R1.
					textlist.InsertRow(textlistRow, 0);
				}
			});

			return this;
		}

		public object Redo()
		{
			// first remove the textlist rows, but store them temporary for redo/undo actions
			this.ModifyObject(delegate(ITextListObject3 textlist)
			{
				// The rows returned here are what Undo later inserts, so Undo must follow a Redo.
				_removedTextListRows = this.RemoveTextListRows(textlist, _eventsToRemove);
			});

			return this;
		}

		#endregion
	}

	/// <summary>
	/// Undoable action to add textlist rows to an existing textlist
	/// </summary>
	internal sealed class AddTextListTextsAction : AbstractTextListModifyingAction, IUndoableAction
	{
		private readonly IEnumerable<PublishedEvent> _eventsToAdd;

		internal AddTextListTextsAction(int iProjectHandle, Guid gdTextList, IEnumerable<PublishedEvent> eventsToAdd) : base(iProjectHandle, gdTextList)
		{
			_eventsToAdd = eventsToAdd;
		}

		private void AddTextListRows(ITextListObject3 textlist, IEnumerable<PublishedEvent> eventsToAdd)
		{
			foreach (PublishedEvent newEvent in eventsToAdd)
			{
				ITextListRow textlistRow = APEnvironment.TryCreateTextListRow();
				textlistRow.ID = newEvent.EventId;
				// The new row's default text is the event ID itself, e.g. event ID "Overheat"
				// gives both ID and default text "Overheat".
				textlistRow.Default = newEvent.EventId;
				// Inserted at the top; adding E1 then E2 leaves E2 first, then E1.
				textlist.InsertRow(textlistRow, 0);
			}
		}
		
		#region IUndoableAction Members

		public string Description
		{
			get { return Strings.SynchronizeTextListAction_Description; }
		}

		public object Undo()
		{
			this.ModifyObject(delegate(ITextListObject3 textlist)
			{
				// Undo removes rows by the same event list Redo added from, since no created row
				// objects are kept.
				this.RemoveTextListRows(textlist, this._eventsToAdd);
			});

			return this;
		}

		public object Redo()
		{
			this.ModifyObject(delegate(ITextListObject3 textlist)
			{
				this.AddTextListRows(textlist, this._eventsToAdd);
			});

			return this;
		}

		#endregion
	}

	/// <summary>
	/// Undoable action that undo/redoes renaming actions of configured objects (OpcUaSymbolPublishing/ServerConfig/AlarmConfiguration).
	/// </summary>
	internal sealed class RenameObjectAction : IUndoableAction
	{
		private readonly int _iProjectHandle;
		private readonly Guid _gdObject;
		private readonly string _stOldObjectName;
		private readonly string _stNewObjectName;

		internal RenameObjectAction(int iProjectHandle, Guid gdObject, string stOldObjectName, string stNewObjectName)
		{
			_iProjectHandle = iProjectHandle;
			_gdObject = gdObject;
			_stOldObjectName = stOldObjectName;
			_stNewObjectName = stNewObjectName;
		}

		#region IUndoableAction Members

		public string Description
		{
			// The new name fills the format placeholder, so the same text describes both Undo and
			// Redo of this rename.
			get { return string.Format(Strings.RenameObjectAction_Description, _stNewObjectName); }
		}

		public bool Merge(IUndoableAction action)
		{
			// Declines every merge, whatever action is passed.
			return false;
		}

		public object Undo()
		{
			// Undo and Redo differ only in which stored name they pass; both address the object by
			// guid, so it is found whatever its current name.
			APEnvironment.ObjectMgr.RenameObject(_iProjectHandle, _gdObject, this._stOldObjectName);

			return this;
		}

		public object Redo()
		{
			APEnvironment.ObjectMgr.RenameObject(_iProjectHandle, _gdObject, this._stNewObjectName);

			return this;
		}

		#endregion
	}
}
