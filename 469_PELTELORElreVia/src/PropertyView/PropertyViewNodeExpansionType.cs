namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Types of node expansion.
	/// </summary>
	public enum PropertyViewNodeExpansionType
	{
		/// <summary>
		/// All nodes are expanded.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		EXPAND_ALL,
		/// <summary>
		/// All nodes are collapsed.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		COLLAPSE_ALL,
		/// <summary>
		/// Nodes are expanded as before.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		EXPAND_AS_BEFORE
	}
}
