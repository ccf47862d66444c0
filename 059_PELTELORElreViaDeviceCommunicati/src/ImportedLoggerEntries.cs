/*
 * Holder for one imported logger line. Component, info and timestamp stay as text, while severity
 * is parsed from a lowercase word.
 */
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
        /// Only exact lowercase words match, the same ones LoggerOnlineDataNode.Severity produces.
        /// Any other text, such as "Error", leaves Severity at its previous value, which on a new
        /// object is the enum's default.
        /// </summary>
        internal void SetSeverity(string p)
        {
            switch (p)
            {
                case "exception":
                    Severity = LogSeverity.Exceptions;
                    break;
                case "information":
                    Severity = LogSeverity.Informations;
                    break;
                case "error":
                    Severity = LogSeverity.Errors;
                    break;
                case "warning":
                    Severity = LogSeverity.Warnings;
                    break;
                case "debug":
                    Severity = LogSeverity.DebugMessages;
                    break;
            }
        }
    }
}
