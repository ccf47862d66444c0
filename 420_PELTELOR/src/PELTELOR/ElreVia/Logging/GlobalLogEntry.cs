/*
 * Log entry tied to no object, carrying only the time stamp, text and severity kept by
 * LogEntryBase; deserialization uses the parameterless constructor.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Logging
{
	[TypeGuid("{FEC2FD46-7A4A-4c82-A3A6-2D434279C39A}")]
	[StorageVersion("3.3.0.0")]
	public class GlobalLogEntry : LogEntryBase
	{
		public GlobalLogEntry()
		{
		}

		public GlobalLogEntry(DateTime timeStamp, string stText, LogSeverity severity) 
			: base(timeStamp, stText, severity)
		{
		}
	}
}
