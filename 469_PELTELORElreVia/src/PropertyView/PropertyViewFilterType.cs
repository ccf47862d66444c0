namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Filter results for property view nodes.
	/// </summary>
	public enum PropertyViewFilterType
	{
		/// <summary>
		/// Node is shown.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		SHOW,
		/// <summary>
		/// Node is hidden.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		HIDE,
		/// <summary>
		/// Node and its children are hidden.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		HIDE_ALSO_CHILDS
	}
}
