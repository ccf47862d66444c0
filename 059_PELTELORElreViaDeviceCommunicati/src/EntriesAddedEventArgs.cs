/*
 * Event data carrying a list of logger entries; the list reference is stored as given.
 */
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class EntriesAddedEventArgs : EventArgs
	{
		public EntriesAddedEventArgs(List<ILoggerEntries> entries)
		{
			Entries = entries;
		}

		public List<ILoggerEntries> Entries { get; private set; }
	}
}
