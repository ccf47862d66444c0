using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Enumerates possible kinds of edges.
	/// </summary>
	public enum Edge
	{
		/// <summary>
		/// Values 1 and 2 are distinct bits, but the enum has no [Flags] attribute, so each edge
		/// kind is used on its own.
		/// </summary>
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		Rising = 1,
		[ReleasedEnumMember]
		Falling = 2
	}
}
