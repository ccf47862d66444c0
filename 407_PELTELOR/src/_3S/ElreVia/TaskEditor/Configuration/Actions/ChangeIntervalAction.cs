/*
 * Records a change to the cyclic interval. It keeps both the time text and its unit for the old
 * and the new state, so a value and its unit are restored together. Undo and Redo pass the
 * matching pair to IntervalTimeChangedUndoRedo, which returns nothing. Each then returns the
 * control flag captured at construction.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the interval property</summary>
	internal sealed class ChangeIntervalAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private string _stIntervalOld;
		private string _stUnitOld;
		private string _stIntervalNew;
		private string _stUnitNew;
		/// <summary>
		/// The caller sets this to the control that was edited, for example Interval or
		/// IntervalUnit. It is returned unchanged, with no row or column bits added.
		/// </summary>
		private EEditorPosition _eIntervalOrUnit;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing interval attribute.</summary>
		/// <param name="stIntervalOld">Old interval.</param>
		/// <param name="stUnitOld">Old interval unit.</param>
		/// <param name="stIntervalNew">New interval.</param>
		/// <param name="stUnitNew">New interval unit.</param>
		/// <param name="eIntervalOrUnit">Affected control.</param>
		internal ChangeIntervalAction(string stIntervalOld, string stUnitOld, string stIntervalNew, string stUnitNew, EEditorPosition eIntervalOrUnit, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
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
				// The four format arguments are given in the order old time, old unit, new time,
				// new unit.
				return string.Format(Strings.ActionChangeInterval_Description, new object[] { _stIntervalOld, _stUnitOld, _stIntervalNew, _stUnitNew });
			}
		}

		public object Undo()
		{
			_taskConfigUndoRedoPerformer.IntervalTimeChangedUndoRedo(_stIntervalOld, _stUnitOld);
			return _eIntervalOrUnit;
		}

		public object Redo()
		{
			_taskConfigUndoRedoPerformer.IntervalTimeChangedUndoRedo(_stIntervalNew, _stUnitNew);
			return _eIntervalOrUnit;
		}

		#endregion // IActionExchanger implementation
	}
}
