/*
 * Compares the trees of a content provider under three ignore switches and returns change counts.
 */
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericComparisonService
	{
		IDiffGenericComparisonResult Compare(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
	}
}
