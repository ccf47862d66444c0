using System.Diagnostics;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Writes entries of the running program into the "Lanrovel Engineering" event log, under the
    /// program's <see cref="EventSource"/> as the event source (set once at the start).
    /// </summary>
    public static class EventLogging
    {
        public const string EventLogName = "Lanrovel Engineering";

        public static EventSource CurrentEventSource { get; set; }

        /// <summary>
        /// Writes an entry; with no program set (None) nothing is written, and a user without the
        /// right to write the event log writes nothing either.
        /// </summary>
        public static void WriteLog(EventLogEntryType entryType, string message, int eventId)
        {
            if (CurrentEventSource == EventSource.None)
            {
                return;
            }

            try
            {
                EventLog.WriteEntry(CurrentEventSource.ToString(), message, entryType, eventId);
            }
            catch
            {
                // the event source could not be created or the event log not be written
            }
        }
    }
}
