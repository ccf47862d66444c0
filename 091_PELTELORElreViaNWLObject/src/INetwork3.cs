/*
 * Extends INetwork2 with a code-offset-to-id lookup that also takes an item.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	[ReleasedInterface]
	public interface INetwork3 : INetwork2
	{
		long[] GetIdSetByCodeOffset(INWLItem item, int iOffset);
	}
}
