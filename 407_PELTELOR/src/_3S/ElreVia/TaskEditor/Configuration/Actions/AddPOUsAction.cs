/*
 * Records adding several POU calls as one undoable step. Redo adds them in list order through the
 * performer and keeps each returned object in its PouToAdd. Undo removes their positions in
 * reverse list order. Each returns an editor position for the last position it handled, under the
 * POUs flag with column 0.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of adding POU call</summary>
	internal sealed class AddPOUsAction : AbstractTreeTableAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private List<PouToAdd> _lstPousToAdd;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for adding POU call</summary>
		internal AddPOUsAction(List<PouToAdd> lstPousToAdd, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_lstPousToAdd = lstPousToAdd;
		}

		#endregion // constructors

		public string Description
		{
			get
			{
				StringBuilder str = new StringBuilder();
				// The flag becomes true once an entry is written, so a line break comes before
				// every entry but the first; an empty list gives an empty string.
				bool bIsFirst = false;

				foreach (PouToAdd pouToAdd in _lstPousToAdd)
				{
					if (bIsFirst)
						str.AppendLine();

					str.Append(string.Format(Strings.ActionAddPOU_Description, pouToAdd.POUName, pouToAdd.Position));
					bIsFirst = true;
				}

				return str.ToString();
			}
		}

		public object Undo()
		{
			int index = _lstPousToAdd.Count;
			int iPosition = 0;

			while (0 < index)
			{
				index--;
				
				iPosition = _lstPousToAdd[index].Position;
				_taskConfigUndoRedoPerformer.RemovePOURedo(iPosition);
			}

			// Because the loop runs backwards, this is the position of the first list entry; with
			// an empty list it stays 0.
			return GetEditorPosition(iPosition, 0, EEditorPosition.POUs);
		}

		public object Redo()
		{
			int iPosition = 0;
			foreach (PouToAdd pouToAdd in _lstPousToAdd)
			{
				pouToAdd.POU = _taskConfigUndoRedoPerformer.AddPOUCallRedo(pouToAdd.POUName);
				iPosition = pouToAdd.Position;
			}

			return GetEditorPosition(iPosition, 0, EEditorPosition.POUs);
		}
	}
}
