/*
 * Adapts LogReader to the ILogbookFunctionExtension contract. ReadLogbookEntries creates one
 * reader for the device in Context on first use and starts it, and ignores calls while a read is
 * running. The reader's per-entry progress is forwarded as LogbookEntriesAdded. Its finished rows
 * are copied, given a header row, and raised as LogbookEntriesReady. Abort asks the worker to
 * cancel and raises LogbookAborted at once; because the reader is kept, each later read delivers
 * only entries newer than the previous read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Lanrovel.AddIn.DeviceIPC.Logbook;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceIPC.FunctionExtensions
{
    public class LogbookFunctionExtensionIPC : ILogbookFunctionExtension
    {
        /// <summary>
        /// Created on the first ReadLogbookEntries call and kept, so its last-read index carries
        /// over between reads.
        /// </summary>
        private LogReader logReader;
        private List<string> logbookEntries = new List<string>();

        public object Context { get; set; }

        public void ReadLogbookEntries()
        {
            if (logReader == null)
            {
                // Context is read only here, so setting it after the first read doesn't change the
                // reader; a Context that isn't an IDevice passes null.
                logReader = new LogReader(Context as IDevice);
                logReader.LogbookEntriesReady += logReader_LogbookEntriesReady;
                logReader.ProgressChanged += logReader_ProgressChanged;
            }

            // RunWorkerAsync on a busy worker would throw, so an overlapping request is dropped.
            if (logReader.IsBusy)
                return;

            // Call BackgroundWorker.RunWorkerAsync
            logReader.RunWorkerAsync();
        }

        private void logReader_LogbookEntriesReady(object sender, LogbookDataEventArgs e)
        {
            // Copies the rows so the header inserted later doesn't alter the reader's collection.
            logbookEntries = new List<string>(e.LogbookEntries);
            NotifyReadOperationComplete();
        }

        private void logReader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the zero-based index of the entry just parsed, not a
            // percentage.
            NotifyLoglinesAdded(e.ProgressPercentage);
        }

        private void NotifyLoglinesAdded(int logEntriesAdded)
        {
            LogbookDataEventArgs logbookEntriesAddedEventArgs = new LogbookDataEventArgs{Count= logEntriesAdded};
            LogbookEntriesAdded?.Invoke(this, logbookEntriesAddedEventArgs);
        }

        public void Abort()
        {
            // Call BackgroundWorker.CancelAsync
            if (logReader != null)
                logReader.CancelAsync();
            // Raised whether or not a reader exists, and before the worker has actually stopped.
            LogbookAborted?.Invoke(this, new EventArgs());
        }

        private void NotifyReadOperationComplete()
        {
            // The header goes first, so Count is the row count plus one: 10 entries give 11.
            logbookEntries.Insert(0, CreateHeaderText());
            LogbookDataEventArgs logbookEntriesReadyEventArgs = new LogbookDataEventArgs{
                LogbookEntries = new ReadOnlyCollection<string>(logbookEntries), Count = logbookEntries.Count
            };
            LogbookEntriesReady?.Invoke(this, logbookEntriesReadyEventArgs);
        }

        private string CreateHeaderText()
        {
            CultureInfo.CurrentUICulture.ClearCachedData();

            // Seven columns in the same order in which LogReader.InsertLogEntries joins an entry's
            // fields.
            return StringResources.Number + ";" +
            StringResources.Time + ";" +
            StringResources.Event + ";" +
            StringResources.Application + ";" +
            StringResources.ProcessID + ";" +
            StringResources.Facility + ";" +
            StringResources.Severity;
        }

        public event EventHandler<LogbookDataEventArgs> LogbookEntriesReady;

        public event EventHandler<LogbookDataEventArgs> LogbookEntriesAdded;

        public event EventHandler LogbookAborted;
    }
}
