/*
 * Records adding one POU call so it can be undone and redone through the shared performer. Undo
 * removes the call at the stored table position, and Redo asks the performer to add a call by name
 * and keeps the object it returns. Both return an editor position that packs the POUs flag with
 * that row and column 0.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of adding POU call</summary>
	internal sealed class AddPOUAction : AbstractTreeTableAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private PouToAdd _pouToAdd;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for adding POU call</summary>
		/// <param name="iPosition">Position in table.</param>
		/// <param name="stPOUName">Name of POU.</param>
		internal AddPOUAction(int iPosition, string stPOUName, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_pouToAdd = new PouToAdd(iPosition, stPOUName);
		}

		#endregion // constructors

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionAddPOU_Description, _pouToAdd.POUName, _pouToAdd.Position);
			}
		}

		public object Undo()
		{
			_taskConfigUndoRedoPerformer.RemovePOURedo(_pouToAdd.Position);
			return GetEditorPosition(_pouToAdd.Position, 0, EEditorPosition.POUs);
		}

		public object Redo()
		{
			// Only the name is passed to the performer; the stored position is used only for the
			// editor position that is returned.
			_pouToAdd.POU = _taskConfigUndoRedoPerformer.AddPOUCallRedo(_pouToAdd.POUName);
			return GetEditorPosition(_pouToAdd.Position, 0, EEditorPosition.POUs);
		}
	}
}
