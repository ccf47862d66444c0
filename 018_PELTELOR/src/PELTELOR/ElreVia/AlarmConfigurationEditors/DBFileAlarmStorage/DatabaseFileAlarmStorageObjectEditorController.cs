/*
 * Connects a database-file alarm storage object to its editor view. Each view callback (sub
 * directory, limit type, record count, storage size, size unit) is compared with the value read
 * from the object. A changed value becomes an undoable action holding the old and new value, but
 * only when an object to modify is available; otherwise the listener gets the old value back so
 * the view shows it again. LoadObjectForEditing pushes the object's current settings to the
 * listener in a fixed order. Undo and redo events from _undoMgr move focus to the editor position
 * the action returns.
 */
using System;
using System.Linq;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Actions;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	#region DatabaseFileAlarmStorageObjectEditorController

	/// <summary>
	/// DatabaseFileAlarmStorageObjectEditorController 
	/// </summary>
	sealed class DatabaseFileAlarmStorageObjectEditorController: AlarmObjectEditorController, IDatabaseFileAlarmStorageObjectEditorViewListener,
		IDatabaseFileAlarmStorageObjectModel
	{
		#region [private] fields

		/// <summary>
		/// Listener to which we deliver all events.
		/// </summary>
		private IDatabaseFileAlarmStorageObjectEditorModelListener
			_databaseFileAlarmStorageObjectEditorModelListener;

		/// <summary>
		/// Stores whether event handlers are registered.
		/// </summary>
		private bool _bEventHandlerRegistered;
		#endregion

		#region [internal] construction

		/// <summary>
		/// Creates a new DatabaseFileAlarmStorageObjectEditorController instance.
		/// </summary>
		/// <param name="databaseFileAlarmStorageObjectEditorModelListener">
		/// The listener from the view model asking for loaded database file alarm storage model.
		/// </param>
		internal DatabaseFileAlarmStorageObjectEditorController(
			IDatabaseFileAlarmStorageObjectEditorModelListener databaseFileAlarmStorageObjectEditorModelListener)
			: base(databaseFileAlarmStorageObjectEditorModelListener)
		{
			// Kept with its storage-specific type so the sub directory, limit and size callbacks
			// can be called on it; the base class receives the same listener.
			_databaseFileAlarmStorageObjectEditorModelListener = databaseFileAlarmStorageObjectEditorModelListener;
			// NOTE: undo/redo operations.
			_undoMgr.ActionRedone += new UndoEventHandler(OnActionUndoneOrRedone);
			_undoMgr.ActionUndone += new UndoEventHandler(OnActionUndoneOrRedone);
			// Tells UnregisterEventHandler whether to detach; whichever of
			// PresentationLayerDisposed or the finalizer runs first detaches, and the other finds
			// the flag cleared.
			_bEventHandlerRegistered = true;
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="DatabaseFileAlarmStorageObjectEditorController"/> class. 
		/// </summary>
		~DatabaseFileAlarmStorageObjectEditorController()
		{
			// Detaches the undo handlers even when PresentationLayerDisposed was never called.
			UnregisterEventHandler();
		}

		/// <summary>
		/// Check if registered event handlers can be removed.
		/// </summary>
		private void UnregisterEventHandler()
		{
			// The flag makes a second call a no-op, so handlers are not removed twice.
			if (_bEventHandlerRegistered)
			{
				// A new delegate instance still removes the subscription, because C# delegates
				// compare equal when their target and method match.
				_undoMgr.ActionRedone -= new UndoEventHandler(OnActionUndoneOrRedone);
				_undoMgr.ActionUndone -= new UndoEventHandler(OnActionUndoneOrRedone);

				_bEventHandlerRegistered = false;
			}
		}
		#endregion

		/// <summary>
		/// View callbacks are ignored while _bDuringReload is set, and also when there is no
		/// storage object to read.
		/// </summary>
		private bool CanApplyChange
		{
			get
			{
				if (!_bDuringReload)
				{
					if (DatabaseFileAlarmStorageObjectToRead == null)
					{
						return false;
					}
					return true;
				}
				return false;
			}
		}

		#region Implementation of IDatabaseFileAlarmStorageObjectEditorViewListener

		public void SubDirectoryChanged(string stSubDirectory)
		{
			if (CanApplyChange)
			{
				string stOldSubDirectory = DatabaseFileAlarmStorageObjectToRead.SubDirectory;

				// string.Equals is ordinal and case-sensitive, so changing "Logs" to "logs" counts
				// as a change.
				if (!stSubDirectory.Equals(stOldSubDirectory))
				{
					IDatabaseFileAlarmStorageObject dbFileAlarmStorageObjectModify =
						DatabaseFileAlarmStorageObjectToModify;
					// With nothing to modify, the listener receives the stored value again, so the
					// view drops the typed value.
					if (dbFileAlarmStorageObjectModify == null)
					{
						_databaseFileAlarmStorageObjectEditorModelListener.SubDirectoryChanged(stOldSubDirectory);
						return;
					}
					// The action holds both values and the listener, so undo and redo can each
					// restore one side and update the view.
					IUndoableAction action = new ChangeSubDirectoryAction(stOldSubDirectory, stSubDirectory, this,
						_databaseFileAlarmStorageObjectEditorModelListener);
					ExecuteUndoableAction(action);
				}
			}
		}

		public void LimitChanged(FileLimit limit)
		{
			if (CanApplyChange)
			{
				IFileLimit fileLimit = DatabaseFileAlarmStorageObjectToRead.FileLimit;

				// Only the limit type is compared, but the action receives the whole previous
				// limit object rather than just its type.
				if (limit != fileLimit.Type)
				{
					IDatabaseFileAlarmStorageObject dbFileAlarmStorageObjectModify =
						DatabaseFileAlarmStorageObjectToModify;
					if (dbFileAlarmStorageObjectModify == null)
					{
						_databaseFileAlarmStorageObjectEditorModelListener.LimitChanged(fileLimit.Type);
						return;
					}
					IUndoableAction action = new ChangeLimitAction(fileLimit, limit, this,
						_databaseFileAlarmStorageObjectEditorModelListener);
					ExecuteUndoableAction(action);
				}
			}
		}

		public void CountRecordsChanged(ulong ulCountRecords)
		{
			if (CanApplyChange)
			{
				// If the current limit is not a count-records limit, the as-cast yields null and
				// the edit is dropped without feedback.
				ICountRecordsLimit countRecordsLimit = DatabaseFileAlarmStorageObjectToRead.FileLimit as ICountRecordsLimit;
				if (countRecordsLimit != null)
				{
					ulong ulOldCountRecords = countRecordsLimit.CountRecords;

					// Example: stored 1000 and entered 1000 does nothing; entered 5000 creates a
					// ChangeCountRecordsAction with (1000, 5000).
					if (ulCountRecords != ulOldCountRecords)
					{
						IDatabaseFileAlarmStorageObject dbFileAlarmStorageObjectModify =
							DatabaseFileAlarmStorageObjectToModify;

						if (dbFileAlarmStorageObjectModify == null)
						{
							_databaseFileAlarmStorageObjectEditorModelListener.CountRecordsChanged(ulOldCountRecords);
							return;
						}
						IUndoableAction action = new ChangeCountRecordsAction(ulOldCountRecords, ulCountRecords, this,
							_databaseFileAlarmStorageObjectEditorModelListener);
						ExecuteUndoableAction(action);
					}
				}
			}
		}

		public void StorageSizeChanged(ulong ulSize)
		{
			if (CanApplyChange)
			{
				// Size edits apply only while the current limit implements IStorageSizeLimit; any
				// other limit ignores them.
				IStorageSizeLimit storageSizeLimit = DatabaseFileAlarmStorageObjectToRead.FileLimit as IStorageSizeLimit;
				if (storageSizeLimit != null)
				{
					ulong ulOldSize = storageSizeLimit.Size;

					if (ulSize != ulOldSize)
					{
						IDatabaseFileAlarmStorageObject dbFileAlarmStorageObjectModify =
							DatabaseFileAlarmStorageObjectToModify;
						if (dbFileAlarmStorageObjectModify == null)
						{
							_databaseFileAlarmStorageObjectEditorModelListener.StorageSizeChanged(ulOldSize);
							return;
						}
						IUndoableAction action = new ChangeStorageSizeAction(ulOldSize, ulSize, this,
							_databaseFileAlarmStorageObjectEditorModelListener);
						ExecuteUndoableAction(action);
					}
				}
			}
		}

		public void StorageSizeUnitChanged(StorageSizeUnit unit)
		{
			if (CanApplyChange)
			{
				IStorageSizeLimit storageSizeLimit = DatabaseFileAlarmStorageObjectToRead.FileLimit as IStorageSizeLimit;
				if (storageSizeLimit != null)
				{
					// The unit is handled separately from the size, so changing both creates two
					// actions.
					StorageSizeUnit oldUnit = storageSizeLimit.Unit;

					if (unit != oldUnit)
					{
						IDatabaseFileAlarmStorageObject dbFileAlarmStorageObjectModify =
							DatabaseFileAlarmStorageObjectToModify;
						if (dbFileAlarmStorageObjectModify == null)
						{
							_databaseFileAlarmStorageObjectEditorModelListener.StorageSizeUnitChanged(oldUnit);
							return;
						}
						IUndoableAction action = new ChangeStorageSizeUnitAction(oldUnit, unit, this,
							_databaseFileAlarmStorageObjectEditorModelListener);
						ExecuteUndoableAction(action);
					}
				}
			}
		}

		#endregion


		#region IAlarmObjectEditorViewListener Overrides

		/// <inheritdoc/>
		public override void PresentationLayerDisposed()
		{
			// The base class cleans up first, and then the undo handlers are detached.
			base.PresentationLayerDisposed();
			this.UnregisterEventHandler();
		}
		#endregion

		#region Implementation of IDatabaseFileAlarmStorageObjectModel

		/// <inheritdoc />
		public IDatabaseFileAlarmStorageObject DatabaseFileAlarmStorageObjectToModify
		{
			get
			{
				// A failure in GetObjectToModify, or an object that is not a storage object, ends
				// in the empty catch. The getter then returns null, which callers treat as
				// read-only and answer by reverting the view.
				IDatabaseFileAlarmStorageObject dBFileAlarmStorageObj = null;
				try
				{
					IMetaObject objectToModify = this.GetObjectToModify();
					if (objectToModify != null)
					{
						dBFileAlarmStorageObj = (IDatabaseFileAlarmStorageObject)objectToModify.Object;
					}
				}
				catch
				{
					/* NOTE: Nothing to do here. */
				}
				return dBFileAlarmStorageObj;
			}
		}

		/// <summary>
		/// Returns <see cref="IDatabaseFileAlarmStorageObject" /> or <code>null</code>.
		/// </summary>
		private IDatabaseFileAlarmStorageObject DatabaseFileAlarmStorageObjectToRead
		{
			get
			{
				// Unlike the modify path, this one catches nothing: a non-storage object throws
				// InvalidCastException. A meta object whose Object is null yields null, which
				// CanApplyChange treats as false.
				IMetaObject objectToRead = this.GetObjectToRead();
				Debug.Assert(objectToRead != null);
				return (IDatabaseFileAlarmStorageObject)objectToRead.Object;
			}
		}
	
		#endregion

		protected override void LoadObjectForEditing()
		{
			// Only listeners that also implement the second listener interface are asked to reload
			// with the target settings, and only when a target object exists.
			var databaseFileAlarmStorageObjectEditorModelListener = _databaseFileAlarmStorageObjectEditorModelListener as IDatabaseFileAlarmStorageObjectEditorModelListener2;
			if (databaseFileAlarmStorageObjectEditorModelListener != null)
			{
				var objectToRead = GetObjectToRead();
				if (objectToRead != null && objectToRead.Object != null)
				{
					databaseFileAlarmStorageObjectEditorModelListener.ReloadEditorWithTargetSettings(objectToRead);
				}
			}
			// Values are then pushed in this order: sub directory (skipped when null), unit
			// choices, limit type, component enabling, and the limit-specific values.
			IDatabaseFileAlarmStorageObject databaseFileAlarmStorage = DatabaseFileAlarmStorageObjectToRead;
      string subDirectory = databaseFileAlarmStorage.SubDirectory;
      if (subDirectory != null)
      {
        _databaseFileAlarmStorageObjectEditorModelListener.SubDirectoryChanged(subDirectory);
      }

      // Copies the enum values into a typed array in the order Enum.GetValues returns them, which
      // fills the unit choices; a unit of several names (the versions' aliases) is offered once.
      Array units = Enum.GetValues(typeof (StorageSizeUnit)).Cast<StorageSizeUnit>().Distinct().ToArray();
      // SetStorageSizeUnits takes a typed StorageSizeUnit[], so the elements are copied from the
      // Array in the same order.
      StorageSizeUnit[] unitsArr = new StorageSizeUnit[units.Length];
      int i = 0;

      foreach (StorageSizeUnit unit in units)
      {
        unitsArr[i] = unit;
        i++;
      }
      _databaseFileAlarmStorageObjectEditorModelListener.SetStorageSizeUnits(unitsArr);

			IFileLimit limit = databaseFileAlarmStorage.FileLimit;
			// The limit type is sent before EnableComponents receives the same type, so the view's
			// selection and its enabled controls agree.
			_databaseFileAlarmStorageObjectEditorModelListener.LimitChanged(limit.Type);

			ChangeLimitAction.EnableComponents(limit.Type, _databaseFileAlarmStorageObjectEditorModelListener);

			// Limit types other than these two push no extra values. If a limit's type and
			// interface disagree, the as-cast fails and nothing is sent.
			switch (limit.Type)
			{
				case FileLimit.NumberOfRecords:
					ICountRecordsLimit countRecordsLimit = limit as ICountRecordsLimit;

					if (countRecordsLimit == null)
						break;
					_databaseFileAlarmStorageObjectEditorModelListener.CountRecordsChanged(
						countRecordsLimit.CountRecords);
					break;
				case FileLimit.StorageSize:
					IStorageSizeLimit storageSizeLimit = limit as IStorageSizeLimit;
					if (storageSizeLimit != null)
					{
						// The size is sent before its unit.
						_databaseFileAlarmStorageObjectEditorModelListener.StorageSizeChanged(storageSizeLimit.Size);
						_databaseFileAlarmStorageObjectEditorModelListener.StorageSizeUnitChanged(storageSizeLimit.Unit);
					}
					break;
			}
		}

		private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
		{
			// Only undo or redo results that are an EditorPosition move the focus; any other
			// result, including null, is ignored.
			if (e.Result is EditorPosition)
			{
				EditorPosition newPosition = (EditorPosition)e.Result;
				this._databaseFileAlarmStorageObjectEditorModelListener.SetFocus(newPosition);
			}
		}
	}

	#endregion
}
