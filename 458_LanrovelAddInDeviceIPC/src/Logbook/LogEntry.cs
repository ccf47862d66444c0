/*
 * Holds one decoded logbook row built by LogReader.ReadLogEntry: number, time, expanded message,
 * and the application, process, facility and severity already turned into display text.
 */
using System;

namespace Lanrovel.AddIn.DeviceIPC.Logbook
{
    class LogEntry
    {
        public LogEntry(uint number, DateTime time, string message, string applicationText, string process, string facility, string severity)
        {
            Number = number;
            Time = time;
            Message = message;
            ApplicationText = applicationText;
            Process = process;
            Facility = facility;
            Severity = severity;
        }

        public uint Number { get; private set; }

        /// <summary>
        /// Comes from FromFileTimeUtc, so its Kind is Utc.
        /// </summary>
        public DateTime Time { get; private set; }

        public string Message { get; private set; }

        public string ApplicationText { get; private set; }

        public string Process { get; private set; }

        public string Facility { get; private set; }

        public string Severity { get; private set; }
    }
}
