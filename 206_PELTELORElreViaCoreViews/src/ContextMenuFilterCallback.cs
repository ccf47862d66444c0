/*
 * Declares a predicate over a command Guid, which IFrame.DisplayContextMenu takes as its
 * filterCallback argument.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedDelegate]
	public delegate bool ContextMenuFilterCallback (Guid commandGuid);
}
