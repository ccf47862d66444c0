using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Database format for logger entries.
	/// </summary>
	public class DBLogEntry : ILoggerEntryInternal, ILoggerEntries2, ILoggerEntries
	{
		/// <summary>
		/// <see cref="ILoggerEntryInternal"/> properties
		/// </summary>
		public long ID { get; set; }
		public string Info { get; set; }
		public uint TimestampTick { get; set; }
		public TimeFormat TimeFormat { get; set; }
		public DateTime TimeStamp { get; set; }
		public string LoggerName { get; set; }

		/// <summary>
		/// <see cref="ILoggerEntries2"/> properties
		/// </summary>
		public uint EntryHandle { get; set; }
		public uint CmpID { get; set; }
		public uint ErrorID { get; set; }
		public uint InfoID { get; set; }
		public LogSeverity Severity { get; set; }

		/// <summary>
		/// <see cref="ILoggerEntries2"/> members
		/// </summary>
		public void SetSeverity(uint value) { Severity = (LogSeverity)(int)value; }
		/// <summary>
		/// SetSeverity casts through int, so any uint is accepted as a LogSeverity whether or not
		/// it names a defined member. GetSeverity returns it unchanged.
		/// </summary>
		public LogSeverity GetSeverity() { return Severity; }
	}
}
