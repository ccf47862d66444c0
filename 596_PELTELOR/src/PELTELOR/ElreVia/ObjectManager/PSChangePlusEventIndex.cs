/*
 * Immutable pair of a change record and an integer event index, exposed as read-only fields.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class PSChangePlusEventIndex
	{
		internal readonly IPSChange Change;
		internal readonly int       EventIndex;

		internal PSChangePlusEventIndex(IPSChange change, int nEventIndex)
		{
			Change = change;
			EventIndex = nEventIndex;
		}
	}
}
