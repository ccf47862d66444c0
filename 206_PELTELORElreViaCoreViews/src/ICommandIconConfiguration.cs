/*
 * Holds a mutable list of command icons, finds one by command Guid, and builds one from a Guid and
 * two icons; IMenuConfiguration2 exposes it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ICommandIconConfiguration
	{
		IList<ICommandIcon> Items { get; }
		ICommandIcon FindCommandIcon (Guid commandGuid);
		ICommandIcon CreateCommandIcon (Guid commandGuid, Icon smallIcon, Icon largeIcon);
	}
}
