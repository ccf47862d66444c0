/*
 * Node of a properties tree: its own id, its parent's id, its child nodes, a data entry and an
 * equality test.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalPropertiesNodeBase : IGenericObject
	{
		long Id { get; set; }

		long ParentId { get; set; }

		IEnumerable<IHierarchicalPropertiesNodeBase> Children { get; }

		IHierarchicalPropertiesDataEntry DataEntry { get; set; }

		bool IsEqual(IHierarchicalPropertiesNodeBase otherNode);
	}
}
