/*
 * Adds a read-only command Guid to IToolbarItemBase, in the same shape as ICommandMenuItem does
 * for menu items.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICommandToolbarItem : IToolbarItemBase
	{
		Guid CommandGuid { get; }
	}
}
