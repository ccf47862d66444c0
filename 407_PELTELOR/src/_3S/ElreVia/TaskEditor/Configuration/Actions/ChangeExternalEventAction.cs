/*
 * Records a change to the external event setting as an old and a new string. Undo passes the old
 * string and Redo the new one to ExternalEventChangedUndoRedo. Each returns the editor position
 * that method produces, so this class builds no position of its own.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the external event property</summary>
	internal sealed class ChangeExternalEventAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// Kept exactly as given; no check is made here, so an empty or null name is passed through
		/// to the performer and into the description text.
		/// </summary>
		private string _stExternalEventOld;
		private string _stExternalEventNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing external event attribute.</summary>
		/// <param name="stExternalEventOld">Old external event.</param>
		/// <param name="stExternalEventNew">New external event.</param>
		internal ChangeExternalEventAction(string stExternalEventOld, string stExternalEventNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stExternalEventOld = stExternalEventOld;
			_stExternalEventNew = stExternalEventNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionChangeExternalEvent_Description, _stExternalEventOld, _stExternalEventNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.ExternalEventChangedUndoRedo(_stExternalEventOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.ExternalEventChangedUndoRedo(_stExternalEventNew);
		}

		#endregion // IActionExchanger implementation
	}
}
