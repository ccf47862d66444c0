/*
 * Builds an event log message through chained calls and writes it to one Windows event log shared
 * by every instance. RegisterEventSource must run before any Write, because Write uses the static
 * log it sets.
 */
namespace Lanrovel.Engineering.Logging.EventLogging
{
	using System.Diagnostics;
	using System.Globalization;
	using System.Text;

	public class EventLogger
	{
		private static EventLog eventLog;

		private readonly StringBuilder messageText = new StringBuilder();

		/// <summary>
		/// Initializes a new instance of the <see cref="EventLogger"/> class.
		/// </summary>
		public EventLogger()
		{
			this.EntryType = EventLogEntryType.Information;
			this.EventId = 0;
		}

		private EventLogEntryType EntryType { get; set; }

		private int EventId { get; set; }

		public static void RegisterEventSource(string eventLogName, string eventSourceName)
		{
			EventLogger.eventLog = new EventLog(eventLogName) { Source = eventSourceName };
		}

		public EventLogger AddText(string format, params object[] args)
		{
			// Each call adds one line, formatted with invariant culture, so the entry ends with a
			// line break.
			_ = this.messageText.AppendLine(string.Format(CultureInfo.InvariantCulture, format, args));
			return this;
		}

		public void Write()
		{
			// Text is never cleared, so a second Write logs all earlier lines again.
			EventLogger.eventLog.WriteEntry(this.messageText.ToString(), this.EntryType, this.EventId);
		}

		public EventLogger WithId(int id)
		{
			this.EventId = id;
			return this;
		}

		public EventLogger AsError()
		{
			this.EntryType = EventLogEntryType.Error;
			return this;
		}
	}
}
