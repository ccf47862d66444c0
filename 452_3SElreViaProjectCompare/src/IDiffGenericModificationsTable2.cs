/*
 * Extends the modifications table with a Reset of its recorded state.
 */
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	[ReleasedInterface]
	public interface IDiffGenericModificationsTable2 : IDiffGenericModificationsTable
	{
		void Reset();
	}
}
