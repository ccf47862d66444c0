/*
 * A toolbar with a default name, names per culture and a mutable list of toolbar items, in the
 * same shape as IPopupMenuItem for menus.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IToolbar
	{
		string DefaultName { get; }
		IDictionary<CultureInfo, string> LocalizedNames { get; }
		IList<IToolbarItemBase> Items { get; }
	}
}
