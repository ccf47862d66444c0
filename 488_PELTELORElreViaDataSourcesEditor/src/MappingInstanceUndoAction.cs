/*
 * Base class for undo actions on mapping instances. It keeps the provider the mappings are read
 * from and picks which editor page is shown before each undo or redo.
 */
using System;

using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	abstract class MappingInstanceUndoAction
		: AbstractUndoAction
	{
		IMappingInstancesProvider _provider;

        internal MappingInstanceUndoAction(DataSourceEditor editor, IMappingInstancesProvider provider)
			: base(editor)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			this._provider = provider;
		}

		protected IMappingInstancesProvider Provider
		{
			get
			{
				return _provider;
			}
		}

		internal override DataSourceEditorPageType AffectedPage
		{
			get
			{
				// Only a MappingInstancesProviderToplevel selects the TopLevelInstances page;
				// every other provider selects MappingTypeMembers.
				if (_provider != null && _provider is MappingInstancesProviderToplevel)
					return DataSourceEditorPageType.TopLevelInstances;
				else
					return DataSourceEditorPageType.MappingTypeMembers;
			}
		}
	}
}
