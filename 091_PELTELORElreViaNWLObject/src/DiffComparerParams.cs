/*
 * Comparison options passed to INWLDiffComparer.Initialize; as a Flags enum, the values combine
 * bitwise.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	[Flags]
	public enum DiffComparerParams
	{
		[ReleasedEnumMember]
		None=0,
		/// <summary>Ignore net work dependency blocks</summary>
		[ReleasedEnumMember]
		IgnoreDependencies=1,
	}
}
