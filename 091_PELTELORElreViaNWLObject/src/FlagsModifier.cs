/*
 * Picks a single modifier for a write access, read through IFlags2.Modifier; the values are
 * exclusive choices, not combinable bits.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	public enum FlagsModifier
	{
		[ReleasedEnumMember]
		None	 = 0,
		[ReleasedEnumMember]
		Negation = 1,
		[ReleasedEnumMember]
		Set		 = 2,
		[ReleasedEnumMember]
		Reset	 = 3
	}
}
