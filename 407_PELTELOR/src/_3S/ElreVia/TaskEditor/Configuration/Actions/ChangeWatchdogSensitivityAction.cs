/*
 * Records a change to the watchdog sensitivity as an old and a new string. Undo passes the old
 * text and Redo the new text to WatchdogSensitivityChangedUndoRedo, and each returns the editor
 * position that method produces.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the watchdog sensitivity property</summary>
	internal sealed class ChangeWatchdogSensitivityAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// The sensitivity is stored as text and not parsed here, so any value, including an empty
		/// one, is handed to the performer as it was captured.
		/// </summary>
		private string _stSensitivityOld;
		private string _stSensitivityNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing Watchdog sensitivity attribute.</summary>
		/// <param name="stSensitivityOld">Old sensitivity.</param>
		/// <param name="stSensitivityNew">New sensitivity.</param>
		internal ChangeWatchdogSensitivityAction(string stSensitivityOld, string stSensitivityNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stSensitivityOld = stSensitivityOld;
			_stSensitivityNew = stSensitivityNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionChangeWatchdogSensitivity_Description, _stSensitivityOld, _stSensitivityNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.WatchdogSensitivityChangedUndoRedo(_stSensitivityOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.WatchdogSensitivityChangedUndoRedo(_stSensitivityNew);
		}

		#endregion // IActionExchanger implementation
	}
}
