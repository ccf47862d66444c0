/*
 * Hook that edits the list of embedded diff viewer factory guids kept for an object type and its
 * embedded types.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface ICustomizedEmbeddedDiffViewerFactorySelector
	{
		void EditEmbeddedDiffViewerFactoryList(IList<Guid> embeddedDiffViewerFactoryGuids, Type objectType, Type[] embeddedObjectTypes);
	}
}
