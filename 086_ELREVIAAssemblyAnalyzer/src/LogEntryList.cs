/*
 * Collects log entries as a List of LogEntry, with helpers that tag each new entry Info, Warning
 * or Error. A flag fixed at construction decides how reference-check problems are graded.
 */
using System.Collections.Generic;

namespace ELREVIA.AssemblyAnalyzer
{
    internal class LogEntryList : List<LogEntry>
    {
        private readonly bool _bDisableReferenceChecks;

        public LogEntryList(bool bDisableReferenceChecks)
        {
            _bDisableReferenceChecks = bDisableReferenceChecks;
        }

        private void Add(LogEntryType type, string entry)
        {
            base.Add(new LogEntry(type, entry));
        }

        internal void AddWarning(string entry)
        {
            Add(LogEntryType.Warning, entry);
        }

        internal void AddError(string entry)
        {
            Add(LogEntryType.Error, entry);
        }

        /// <summary>
        /// With checks disabled the problem is still recorded, but downgraded to a warning;
        /// otherwise it is logged as an error.
        /// </summary>
        internal void AddReferenceCheckProblem(string entry)
        {
            if (_bDisableReferenceChecks)
            {
                AddWarning(entry);
                return;
            }

            AddError(entry);
        }

        internal void AddInfo(string entry)
        {
            Add(LogEntryType.Info, entry);
        }
    }
}
