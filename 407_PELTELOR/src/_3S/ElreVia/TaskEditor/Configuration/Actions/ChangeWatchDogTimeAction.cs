/*
 * Records a change to the watchdog time, keeping the time text and its unit for both the old and
 * the new state. Undo and Redo pass the matching pair to WatchDogTimeChangedUndoRedo, which
 * returns nothing. Each then returns the control flag captured at construction, so the row and
 * column bits stay empty.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the watchdog time property</summary>
	internal sealed class ChangeWatchDogTimeAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private string _stIntervalOld;
		private string _stUnitOld;
		private string _stIntervalNew;
		private string _stUnitNew;
		/// <summary>
		/// The caller supplies the edited control, for example WatchdogTime or WatchdogTimeUnit. It
		/// is returned unchanged by both Undo and Redo.
		/// </summary>
		private EEditorPosition _eIntervalOrUnit;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing watchdog time attribute.</summary>
		/// <param name="stIntervalOld">Old time.</param>
		/// <param name="stUnitOld">Old time unit.</param>
		/// <param name="stIntervalNew">New time.</param>
		/// <param name="stUnitNew">New time unit.</param>
		/// <param name="eIntervalOrUnit">Affected control.</param>
		internal ChangeWatchDogTimeAction(string stIntervalOld, string stUnitOld, string stIntervalNew, string stUnitNew, EEditorPosition eIntervalOrUnit, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stIntervalOld = stIntervalOld;
			_stUnitOld = stUnitOld;
			_stIntervalNew = stIntervalNew;
			_stUnitNew = stUnitNew;
			_eIntervalOrUnit = eIntervalOrUnit;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				// The four values are passed as one array, in the order old time, old unit, new
				// time, new unit, to match the format string's placeholders.
				return string.Format(Strings.ActionChangeWatchdogTime_Description, new object[] { _stIntervalOld, _stUnitOld, _stIntervalNew, _stUnitNew });
			}
		}

		public object Undo()
		{
			_taskConfigUndoRedoPerformer.WatchDogTimeChangedUndoRedo(_stIntervalOld, _stUnitOld);
			return _eIntervalOrUnit;
		}

		public object Redo()
		{
			_taskConfigUndoRedoPerformer.WatchDogTimeChangedUndoRedo(_stIntervalNew, _stUnitNew);
			return _eIntervalOrUnit;
		}

		#endregion // IActionExchanger implementation
	}
}
