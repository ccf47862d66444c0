using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface declares functions for comparison between two elements.
	/// </summary>
	[ReleasedInterface]
	public interface INWLDiffComparer : IDiffComparer
	{
		/// <summary>Sets DiffComparerParams for comparison</summary>
		void Initialize(DiffComparerParams diffComparerParams);								
	}
}
