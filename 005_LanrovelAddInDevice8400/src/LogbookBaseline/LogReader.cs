// Written for the build: the reader of the BaseLine logbook page (LogBookControl) and the entries' error types,
// declared by no part. The reader reads the device's logbook in the background through 650's BaseLine logbook reader,
// keeps each item as the page's entry (LogBookEntry8400BL, from the item's raw data) and tells the page when its
// entries, its state or the connection change; a reset request deletes the logbook and reads it anew.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.StrategyLibrary.Device8400.LogbookBaseLine;

namespace Lanrovel.AddIn.Device8400.LogbookBaseline
{
    /// <summary>The reaction of a logbook entry: bits 29-26 of its error number.</summary>
    public enum ErrorType
    {
        NoReaction = 0,
        PulseLock = 1,
        Trouble = 2,
        Unknown3 = 3,
        ArretWarning = 4,
        Unknown5 = 5,
        Unknown6 = 6,
        Unknown7 = 7,
        Unknown8 = 8,
        Unknown9 = 9,
        Unknown10 = 10,
        Unknown11 = 11,
        Unknown12 = 12,
        Unknown13 = 13,
        Unknown14 = 14,
        Unknown15 = 15
    }

    public class LogReader : ILogbookReaderObserver
    {
        public enum Status
        {
            Idle,
            Reading,
            Done,
            Error
        }

        private readonly object entriesLock = new object();
        private IDevice device;
        private LogbookReaderDevice8400BaseLine reader;
        private volatile Status status = Status.Idle;

        public event EventHandler<EventArgs> UpdateBackColor;

        public event EventHandler<EventArgs> UpdateDataGrid;

        public event EventHandler<EventArgs> UpdateStatusLabel;

        /// <summary>The connection manager, taken at construction: the page asks it for the connection before Init.</summary>
        public IConnectionManager ConnectionManager { get; } = SystemManager.GetService<IConnectionManager>();

        public DorsaVo.LXDErrorList LXDErrorList { get; private set; }

        /// <summary>The entries read, in the order the device gives them.</summary>
        public List<LogBookEntry8400BL> LogbookEntries { get; } = new List<LogBookEntry8400BL>();

        public bool LogbookFullyRead { get; private set; }

        /// <summary>Set by the page to delete the device's logbook; the reader then reads it anew.</summary>
        public bool CmdResetLogBook
        {
            get { return false; }
            set
            {
                if (value && this.reader != null)
                {
                    LogbookReaderDevice8400BaseLine logbookReader = this.reader;
                    Task.Run(() =>
                    {
                        logbookReader.DeleteLogbook();
                        this.Read();
                    });
                }
            }
        }

        public bool IsStatus(Status value)
        {
            return this.status == value;
        }

        /// <summary>Takes the device's error texts and connection, and reads its logbook where it is connected.</summary>
        public void Init(IDevice deviceLanrovel)
        {
            this.device = deviceLanrovel;
            this.LXDErrorList = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(deviceLanrovel)?.ErrorList;
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionStateChanged;
            this.reader = new LogbookReaderDevice8400BaseLine { Device = deviceLanrovel };
            SystemManager.InjectServices(this.reader);
            if (this.ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Connected)
            {
                Task.Run(() => this.Read());
            }
        }

        private void ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (e.Device != this.device)
            {
                return;
            }

            this.UpdateBackColor?.Invoke(this, EventArgs.Empty);
            if (this.ConnectionManager.GetConnectionState(this.device) == ConnectionState.Connected && this.status != Status.Reading)
            {
                Task.Run(() => this.Read());
            }
        }

        /// <summary>Reads the whole logbook; the entries read before are replaced.</summary>
        private void Read()
        {
            lock (this.entriesLock)
            {
                this.LogbookEntries.Clear();
            }

            this.LogbookFullyRead = false;
            this.reader.Read(this);
        }

        void ILogbookReaderObserver.OnStateChanged(LogbookReaderState state, string text, Image stateImage)
        {
            this.status = state == LogbookReaderState.Reading || state == LogbookReaderState.Initializing ? Status.Reading
                : state == LogbookReaderState.Error ? Status.Error
                : Status.Done;
            this.LogbookFullyRead = state == LogbookReaderState.Finished;
            this.UpdateStatusLabel?.Invoke(this, EventArgs.Empty);
            if (this.LogbookFullyRead)
            {
                this.UpdateDataGrid?.Invoke(this, EventArgs.Empty);
            }
        }

        void ILogbookReaderObserver.OnProgressChanged(int maximum, int progressValue)
        {
        }

        void ILogbookReaderObserver.OnItemRead(ILogbookItem logbookItem)
        {
            var entry = new LogBookEntry8400BL(this.device);
            if (!entry.Read((logbookItem as LogbookItemDevice8400BaseLine)?.RawData))
            {
                return;
            }

            lock (this.entriesLock)
            {
                this.LogbookEntries.Add(new LogBookEntry8400BL(entry, this.LXDErrorList));
            }

            this.UpdateDataGrid?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
            }
        }

        /// <summary>Stops reading and leaves the connection.</summary>
        public void Destroy()
        {
            this.reader?.Abort();
            if (this.ConnectionManager != null)
            {
                this.ConnectionManager.ConnectionStateChanged -= this.ConnectionStateChanged;
            }
        }
    }
}
