/*
 * Carries a logbook read state and a list of entries to LogReader's event handlers; the list is
 * stored by reference, so StateChanged handlers see the reader's live list, and Count reflects it
 * at the moment it is read.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.AddIn.Device9400.Logbook
{
    class LogbookEventArgs : System.EventArgs
    {
        readonly LogbookReadState state;
        readonly List<LogbookEntry> logbookEntries;

        public LogbookEventArgs(LogbookReadState state, List<LogbookEntry> logbookEntries)
        {
            this.state = state;
            this.logbookEntries = logbookEntries;
        }

        public LogbookReadState State
        {
            get { return this.state; }
        }

        public IEnumerable<LogbookEntry> LogbookEntries
        {
            get { return this.logbookEntries; }
        }

        public int Count
        {
            get { return this.logbookEntries.Count; }
        }
    }
}
