/*
 * Gives top-level mapping access to the editor's current object, reading ObjectToRead on each
 * property get so results follow whatever object the editor holds.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	class MappingInstancesProviderToplevel : IMappingInstancesProvider
	{
		private readonly DataSourceEditor _owningEditor;

		internal MappingInstancesProviderToplevel(DataSourceEditor editor)
		{
			_owningEditor = editor;
		}

		public IMappingInstances Mapping
		{
			get { return _owningEditor.ObjectToRead.Mapping.ToplevelMappings; }
		}

		public IMappingTypeStructured StructuredMapping
		{
			// Null: there is no owning structured type here.
			get { return null; }
		}

		public IEnumerable<IMappingTypeBase> AllMappingTypes
		{
			get { return _owningEditor.ObjectToRead.Mapping.MappingTypes; }
		}
	}
}
