/*
 * Event data carrying the log category that was added, readable only inside the assembly.
 */
using System;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class CategoryAddedEventArgs : EventArgs
	{
		internal CategoryAddedEventArgs(ILogCategory category)
		{
			Category = category;
		}

		internal ILogCategory Category { get; }
	}
}
