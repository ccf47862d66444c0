/*
 * Receives a mutable list of editor view factory Guids with the object type and embedded object
 * types; with a void result, any edit must be made in that list itself.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICustomizedEditorViewFactorySelector
	{
		void EditEditorViewFactoryList (IList<Guid> editorViewFactoryGuids, Type objectType, Type[] embeddedObjectTypes);
	}
}
