/*
 * Holds the top-level menu items, finds a popup by a path of names under a culture or a command
 * item by Guid, and builds popup, command and separator items. Items here and in IPopupMenuItem
 * are mutable lists of IMenuItemBase, so built items can be placed at the top level or under a
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IMenuConfiguration
	{
		IList<IMenuItemBase> Items { get; }
		IPopupMenuItem FindPopupMenuItem (CultureInfo culture, params string[] menuPath);
		ICommandMenuItem FindCommandMenuItem (Guid commandGuid);
		IPopupMenuItem CreatePopupMenuItem (string stDefaultName);
		ICommandMenuItem CreateCommandMenuItem (Guid commandGuid);
		ISeparatorMenuItem CreateSeparatorMenuItem ();
	}
}
