/*
 * Asks, for each standard command Guid, whether the view handles that command itself, answered as
 * a bool.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface ISuppressStandardControlHandling
	{
		bool HandleStandardCommandByView (Guid gdStandardCommand);
	}
}
