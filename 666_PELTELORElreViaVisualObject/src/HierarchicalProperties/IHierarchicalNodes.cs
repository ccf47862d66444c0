using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	// The kinds of node in the hierarchical properties (no part declared them): written from their implementers in
	// HierarchicalProperties and their callers, which tell the nodes apart by these types alone.

	/// <summary>A property of the hierarchy: a named value with its editor.</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalPropertyNode : IHierarchicalPropertiesNodeBase
	{
	}

	/// <summary>A category that groups the nodes below it.</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalRootNode : IHierarchicalPropertiesNodeBase
	{
	}

	/// <summary>The descriptive text of the properties (one at most).</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalDescriptionNode : IHierarchicalPropertiesNodeBase
	{
	}

	/// <summary>A standard property, named by the caller.</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalStandardPropertyNode : IHierarchicalPropertiesNodeBase
	{
	}
}
