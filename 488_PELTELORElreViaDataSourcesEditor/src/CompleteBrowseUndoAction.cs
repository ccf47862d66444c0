using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Undo action for the complete browse operation.
	/// </summary>
	class CompleteBrowseUndoAction : AbstractUndoAction
	{
		private PELTELOR.ElreVia.DataSourcesObject.IDataSourceObject _dsoBefore;
		private PELTELOR.ElreVia.DataSourcesObject.IDataSourceObject _dsoAfter;

		internal CompleteBrowseUndoAction(DataSourceEditor editor, IDataSourceObject dsoBefore, IDataSourceObject dsoAfter)
			: base(editor)
		{
			_dsoBefore = dsoBefore;
			_dsoAfter = dsoAfter;
		}

		protected override object DoUndo(IDataSourceObject dataSourceObject)
		{
			// The whole data source object is swapped, so no per-item state needs to be kept.
			Editor.SetDataSourceObject(_dsoBefore);
			return _dsoBefore;
		}

		protected override object DoRedo(IDataSourceObject dataSourceObject)
		{
			Editor.SetDataSourceObject(_dsoAfter);
			// Returns the "after" object on redo, matching the state that was restored.
			return _dsoAfter;
		}

		internal override DataSourceEditorPageType AffectedPage
		{
			get
			{
				// Follows the page selected when the property is read, so the answer can change
				// between the time the action runs and the time it is undone.
				return Editor.SelectedDataSourceEditorPageType;
			}
		}
	}
}
