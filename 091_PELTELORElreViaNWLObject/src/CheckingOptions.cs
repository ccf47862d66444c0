using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Descibes different options for checking a network.
	/// </summary>
	[Flags]
	public enum CheckingOptions
	{
		/// <summary>
		/// With [Flags], None is 0 and IgnoreNegativeOnesIds is 1, so IgnoreNegativeOnesIds is the
		/// only option that can be set.
		/// </summary>
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		IgnoreNegativeOnesIds,
	}
}
