/*
 * Declares the edits that undo actions replay on a task configuration, with one method per kind of
 * action. The methods that return EEditorPosition let the action pass that position on, while the
 * void ones leave the action to build or store the position itself.
 */
using PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.TaskEditor.Configuration
{
	/// <summary>
	/// Interface for a redo performer of the undoable actions on a task configuration object
	/// </summary>
	public interface ITaskConfigUndoRedoPerformer
	{
		#region -----+----- methods -----+-----

		void RemovePOURedo(int iWhichPOU);
		void InsertPOU(int iWhichPOU, IPouObject removedPou);
		void MovePOUUndoRedo(int iPositionOld, int iPositionNew);
		void ChangePOUCallUndoRedo(int iWhichPOU, string stPOUName);

		/// <summary>
		/// Takes no position; the add actions keep the returned object in PouToAdd.POU.
		/// </summary>
		IPouObject AddPOUCallRedo(string stPOUName);
		EEditorPosition PriorityChangedUndoRedo(string stPriority);
		EEditorPosition WatchdogSensitivityChangedUndoRedo(string stSensitivity);
		EEditorPosition EnableWatchdogChangedUndoRedo(bool bEnabled);
		EEditorPosition TaskGroupChangedUndoRedo(string stTaskGroup);
		/// <summary>
		/// Time and unit are passed together, so a value and its unit are applied as one change.
		/// </summary>
		void IntervalTimeChangedUndoRedo(string stInterval, string stUnit);
		void WatchDogTimeChangedUndoRedo(string stInterval, string stUnit);
		EEditorPosition ExternalEventChangedUndoRedo(string stExternalEvent);
		EEditorPosition EventChangedUndoRedo(string stEvent);
		EEditorPosition TaskTypeChangedUndoRedo(KindOfTask eKindOfTask);
		EEditorPosition ParentApplicationTaskChangedUndoRedo(string stParentSynchronTask);
		void CommentChangedUndoRedo(int iWhichPOU, string stComment);

		#endregion // methods
	}
}
