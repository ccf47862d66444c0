/*
 * Pairs a replacement node with the index of the child it replaces.
 */
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericChildReplacement
	{
		IDiffGenericNode Replacement { get; }
		int ChildIndex { get; }
	}
}
