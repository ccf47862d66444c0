/*
 * Extends the base menu item, which exposes only its parent, with a read-only command Guid.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICommandMenuItem : IMenuItemBase
	{
		Guid CommandGuid { get; }
	}
}
