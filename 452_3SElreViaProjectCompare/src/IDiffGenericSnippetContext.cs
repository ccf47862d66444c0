using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Context handed to a snippet provider when it builds its part of the diff tree.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericSnippetContext
	{
		IDiffGenericViewer ParentViewer { get; set; }
	}

	/// <summary>
	/// Common base of the assignments (a value or a list member) that make up a resulting list.
	/// </summary>
	[ReleasedInterface]
	public interface IDiffGenericListModificationAssignmentBase
	{
	}
}
