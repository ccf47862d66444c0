using System;
using System.Diagnostics;
using System.Globalization;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Class for handling trigger of windws event log.
    /// </summary>
    internal static class EventLogWriter
    {
        #region Static Fields

        private static EventLog eventLog;

        internal const string EventLogName = "Lanrovel Engineering";

        #endregion

        #region Static Properties

        /// <summary>
        /// Gets or sets the current event source.
        /// </summary>
        public static ApplicationKind CurrentEventSource { get; set; }

        #endregion

        #region Static Methods

        /// <summary>
        /// Creates the event sources.
        /// </summary>
        public static void CreateEventSources()
        {
            // Tries to create one source per ApplicationKind name. Each one fails silently without
            // admin rights, and the others are still attempted.
            string[] names = Enum.GetNames(typeof(ApplicationKind));
            foreach (string name in names)
            {
                try
                {
                    if (EventLog.SourceExists(name) == false)
                    {
                        EventLog.CreateEventSource(name, EventLogName);
                    }
                }
                catch 
                {
                    // this action needs admin right and here is no admin required
                }
            }
        }

        /// <summary>
        /// Writes a log into the EventLoggng with the default <see cref="ApplicationKind"/> (please set <see cref="CurrentEventSource"/> first).
        /// If no default is set, nothing will be happens.
        /// </summary>
        /// <param name="entryType">Type of the log entry.</param>
        /// <param name="format">The format of the message string.</param>
        /// <param name="args">An object array that contains formatting arguments.</param>
        /// <exception cref="ArgumentNullException"><paramref name="format"/> is <c>null</c>.</exception>
        /// <exception cref="FormatException"><paramref name="format"/> is invalid.
        /// -or-
        /// The number indicating an argument to format is less than zero, or greater than or equal to the length of the args array.</exception>
        public static void WriteLog(EventLogEntryType entryType, string format, params object[] args)
        {
            WriteLog(CurrentEventSource, entryType, format, args);
        }

        /// <summary>
        /// Writes a log into the EventLoggng with the specified <see cref="ApplicationKind"/>.
        /// </summary>
        /// <param name="eventSource">The event source.</param>
        /// <param name="entryType">Type of the log entry.</param>
        /// <param name="format">The format of the message string.</param>
        /// <param name="args">An object array that contains formatting arguments.</param>
        /// <exception cref="ArgumentNullException"><paramref name="format"/> is <c>null</c>.</exception>
        /// <exception cref="FormatException"><paramref name="format"/> is invalid.
        /// -or-
        /// The number indicating an argument to format is less than zero, or greater than or equal to the length of the args array.</exception> 
        public static void WriteLog(ApplicationKind eventSource, EventLogEntryType entryType, string format, params object[] args)
        {
            // A blank format throws ArgumentNullException as well, even though it is not null.
            // This check runs before the source check, so it throws even for None.
            if (string.IsNullOrWhiteSpace(format))
            {
                throw new ArgumentNullException("format");
            }

            // None is the "not configured" value and disables logging quietly.
            if (eventSource == ApplicationKind.None)
            {
                return;
            }

            try
            {
                // The EventLog is created once with the first source that is used. Later calls
                // with a different eventSource still write under that first source.
                if (eventLog == null)
                {
                    eventLog = new EventLog();
                    eventLog.Source = eventSource.ToString();
                }

                // Formatting uses the invariant culture so that log text does not depend on the UI
                // settings. Format errors are swallowed by the catch.
                eventLog.WriteEntry(string.Format(CultureInfo.InvariantCulture, format, args), entryType);
            }
            catch
            {
                // ignore it when user has not the right to create event sources or to write in eventlog
            }
        }

        #endregion
    }
}
