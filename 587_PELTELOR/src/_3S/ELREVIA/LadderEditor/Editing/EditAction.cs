/*
 * Undo entry for one ladder edit, holding the editor state before it and the modification result
 * after it. Undo and Redo both save the editor without commit, install the matching data and
 * identification models in the implementation object, and reload the editor.
 */
using PELTELOR.ELREVIA.LadderObject.Modification;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ELREVIA.LadderEditor.Editing
{
    using LadderEditor = PELTELOR.ELREVIA.LadderEditor.LadderEditor;
	class EditAction : IUndoableAction
	{
		readonly EditorState _oldEditorState;
        readonly ModificationResult _newModResult;

		readonly LadderEditor _editor;

		public EditAction(LadderEditor editor, EditorState oldState, ModificationResult result)
		{
			_editor = editor;
			_oldEditorState = oldState;
			_newModResult = result;
		}

		#region IUndoableAction Members

		public string Description
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Never merges, so each edit stays its own undo step.
		/// </summary>
		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		public object Redo()
		{
			_editor.Save(false);
			ChangeModels(_newModResult.DataModel, _newModResult.IdentificationModel);
			_editor.Reload();

			return string.Empty;
		}

		public object Undo()
		{
            _editor.Save(false);
            ChangeModels(_oldEditorState.DataModel, _oldEditorState.IdentificationModel);
            _editor.Reload();
            

			return string.Empty;
		}

		#endregion

		/// <summary>
		/// The final save commits only when SetModels returned without throwing; an exception is
		/// swallowed and the save passes false.
		/// </summary>
		void ChangeModels(PELTELOR.ELREVIA.LadderObject.LadderDataModel dataModel, PELTELOR.ELREVIA.LadderObject.Identification.IIdentificationModel identificationModel)
		{
			bool saved = false;
			try
			{
				_editor.GetImplementationObject(true).SetModels(dataModel, identificationModel);
				saved = true;
				return;
			}
			catch
			{
				saved = false;
			}
			finally
			{
				_editor.Save(saved);
			}
			
		}

	}
}
