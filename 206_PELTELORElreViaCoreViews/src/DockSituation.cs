/*
 * Declares four released states, None, Docked, Document and Floating, which take the default
 * values 0 to 3 in that order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	public enum DockSituation
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Docked,
		[ReleasedEnumMember]
		Document,
		[ReleasedEnumMember]
		Floating
	}
}
