using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Undo of a modification in the Comm page of the editor.
	/// This class points its construction into a real undo action and calls *Undo and *Redo
	/// functions of this underlying undo action.
	///
	/// The explicit diff is neccessary to set the name of the provider editor when the
	/// provider or one of its upper containers is changed.
	/// See also DataSourceEditor.AdjustProviderName().
	/// </summary>
	class CommPageModificationAction : AbstractUndoAction
		{
			/// <summary>
			/// This instance holds the undoable action that was executed in the BrowseEditor 
			/// </summary>
			private IUndoableAction _underlyingAction;

			internal CommPageModificationAction( DataSourceEditor editor, IUndoableAction underlyingAction )
				: base( editor )
			{
				// Undo and redo are passed straight to this action, and its result is handed back
				// unchanged.
				_underlyingAction = underlyingAction;
			}

			protected override object DoUndo(IDataSourceObject dataSourceObject)
			{
				object result = _underlyingAction.Undo();
				// Runs after every undo and redo, because the provider or one of its containers
				// may have changed and the provider editor's name has to follow it.
				Editor.AdjustProviderName();

				return result;
			}

			protected override object DoRedo(IDataSourceObject dataSourceObject)
			{
				object result = _underlyingAction.Redo();
				Editor.AdjustProviderName();

				return result;
			}

			/// <summary>
			/// Always the Comm page, whatever page was selected when the action ran.
			/// </summary>
			internal override DataSourceEditorPageType AffectedPage
			{
				get { return DataSourceEditorPageType.Communication; }
			}
		}
}
