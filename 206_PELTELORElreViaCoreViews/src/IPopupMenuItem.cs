/*
 * A menu item that holds child items, with a default name and a dictionary of names per culture;
 * IMenuConfiguration.FindPopupMenuItem returns such items for a path of names.
 */
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IPopupMenuItem : IMenuItemBase
	{
		string DefaultName { get; }
		IDictionary<CultureInfo, string> LocalizedNames { get; }
		IList<IMenuItemBase> Items { get; }
	}
}
