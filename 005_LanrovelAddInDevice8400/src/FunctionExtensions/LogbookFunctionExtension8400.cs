using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Lanrovel.StrategyLibrary.Device8400.Logbook;
using Lanrovel.StrategyLibrary.Device8400.LogbookBaseLine;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    /// <summary>
    /// Logbook function extension of the 8400 (TopLine, StateLine, HighLine, Motec): reads the device's logbook in the
    /// background through the 8400 logbook reader and hands its entries on as text lines, the column headers first,
    /// each line's cells separated by ';'.
    /// </summary>
    public class LogbookFunctionExtension8400 : ILogbookFunctionExtension, ILogbookReaderObserver
    {
        private ILogbookStrategy reader;
        private int itemsRead;
        private volatile bool aborted;

        public object Context { get; set; }

        public event EventHandler<LogbookDataEventArgs> LogbookEntriesReady;

        public event EventHandler<LogbookDataEventArgs> LogbookEntriesAdded;

        public event EventHandler LogbookAborted;

        /// <summary>
        /// Creates the reader of the device's logbook.
        /// </summary>
        protected virtual ILogbookStrategy CreateReader(IDevice device)
        {
            var logbookReader = new LogbookReaderDevice8400 { Device = device };
            SystemManager.InjectServices(logbookReader);
            return logbookReader;
        }

        public void ReadLogbookEntries()
        {
            this.aborted = false;
            this.itemsRead = 0;
            this.reader = CreateReader(Context as IDevice);
            ILogbookStrategy logbookReader = this.reader;
            Task.Run(() => Read(logbookReader));
        }

        private void Read(ILogbookStrategy logbookReader)
        {
            ILogbook logbook = logbookReader.Read(this);

            // An aborted read has already been reported by Abort.
            if (this.aborted)
            {
                return;
            }

            var lines = new List<string>();
            if (logbook != null)
            {
                lines.Add(string.Join(";", logbook.Columns.Select(column => column.DisplayName)));
                lines.AddRange(logbook.Items.Select(item => string.Join(";", item.Values)));
            }

            LogbookEntriesReady?.Invoke(this, new LogbookDataEventArgs { LogbookEntries = new ReadOnlyCollection<string>(lines), Count = lines.Count });
        }

        public void Abort()
        {
            this.aborted = true;
            this.reader?.Abort();
            LogbookAborted?.Invoke(this, EventArgs.Empty);
        }

        void ILogbookReaderObserver.OnStateChanged(LogbookReaderState state, string text, Image stateImage)
        {
        }

        void ILogbookReaderObserver.OnProgressChanged(int maximum, int progressValue)
        {
        }

        void ILogbookReaderObserver.OnItemRead(ILogbookItem logbookItem)
        {
            LogbookEntriesAdded?.Invoke(this, new LogbookDataEventArgs { Count = ++this.itemsRead });
        }
    }

    /// <summary>
    /// Logbook function extension of the 8400 BaseLine (84AFGB): the same, through the BaseLine logbook reader.
    /// </summary>
    public class LogbookFunctionExtension8400Baseline : LogbookFunctionExtension8400
    {
        protected override ILogbookStrategy CreateReader(IDevice device)
        {
            var logbookReader = new LogbookReaderDevice8400BaseLine { Device = device };
            SystemManager.InjectServices(logbookReader);
            return logbookReader;
        }
    }
}
