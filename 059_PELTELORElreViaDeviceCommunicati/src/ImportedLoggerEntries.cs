using PELTELOR.ElreVia.Core.Online;
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class ImportedLoggerEntries : IImportedLoggerEntries
    {
        public string Component
        {
            get;
            set;
        }

        public string Info
        {
            get;
            set;
        }

        public string TimeStamp
        {
            get;
            set;
        }

        public LogSeverity Severity
        {
            get;
            private set;
        }

        /// <summary>
        /// Unknown strings leave Severity unchanged, so an unmatched value keeps the default or an
        /// earlier one. Matching is case-sensitive and uses the same lowercase words
        /// LoggerOnlineDataNode.Severity produces.
        /// </summary>
        internal void SetSeverity(string p)
        {
            switch (p)
            {
                case "exception":
                    Severity = LogSeverity.Exception;
                    break;
                case "information":
                    Severity = LogSeverity.Information;
                    break;
                case "error":
                    Severity = LogSeverity.Error;
                    break;
                case "warning":
                    Severity = LogSeverity.Warning;
                    break;
                case "debug":
                    Severity = LogSeverity.Debug;
                    break;
            }
        }
    }
}
