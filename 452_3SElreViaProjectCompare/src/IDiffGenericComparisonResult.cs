/*
 * Counts of modifications, deletions and insertions that a generic comparison finds.
 */
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericComparisonResult
	{
		int Modifications { get; }
		int Deletions { get; }
		int Insertions { get; }
	}
}
