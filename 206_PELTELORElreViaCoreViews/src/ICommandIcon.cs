/*
 * Pairs a command Guid with a small and a large icon; ICommandIconConfiguration lists, finds and
 * creates such items.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICommandIcon
	{
		Guid CommandGuid { get; }
		Icon SmallIcon { get; }
		Icon LargeIcon { get; }
	}
}
