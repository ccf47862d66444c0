/*
 * Records toggling the watchdog enable flag by keeping its old and new value. Undo passes the old
 * value and Redo the new one to EnableWatchdogChangedUndoRedo. Each returns whatever editor
 * position that method gives back, rather than building one here.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the watchdog enable property</summary>
	internal sealed class ChangeEnableWatchdogAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private bool _bEnabledOld;
		private bool _bEnabledNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing watchDogEnabled attribute.</summary>
		/// <param name="bEnabledOld">Old value.</param>
		/// <param name="bEnabledNew">New value.</param>
		internal ChangeEnableWatchdogAction(bool bEnabledOld, bool bEnabledNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer) : base(taskConfigUndoRedoPerformer)
		{
			_bEnabledOld = bEnabledOld;
			_bEnabledNew = bEnabledNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				// string.Format turns the booleans into their text form, True or False, before
				// they are placed in the description.
				return string.Format(Strings.ActionChangeEnableWatchdog_Description, _bEnabledOld, _bEnabledNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.EnableWatchdogChangedUndoRedo(_bEnabledOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.EnableWatchdogChangedUndoRedo(_bEnabledNew);
		}

		#endregion // IActionExchanger implementation
	}
}
