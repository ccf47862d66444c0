using System;

namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Cell bounds portion. Node equals Cell when node is no category!
	/// </summary>
	[Serializable()]
	public enum CellBoundsPortion
	{
		/// <summary>
		/// Cell bounds portion.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		Node,
		/// <summary>
		/// Cell bounds portion.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		Cell,
		/// <summary>
		/// Cell bounds portion.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		CellLabel,
		/// <summary>
		/// Cell bounds portion.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		PlusMinus,
		/// <summary>
		/// Cell bounds portion.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember()]
		Editable,
		// The visual editor's (661) names: the cell's contents and its text (the label), the edited part.
		Content = Cell,
		Text = CellLabel,
		Entry = Editable
	}
}
