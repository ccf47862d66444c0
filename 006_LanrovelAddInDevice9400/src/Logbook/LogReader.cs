/*
 * Reads a device's logbook over a GCI connection into an in-memory list and keeps that list
 * current. A BackgroundWorker pass (LogReader_DoWork) reads log lines from index 0 upward until
 * the device returns a line whose error code and timestamp are both zero. A 2.5 s timer, started
 * by StartTimer, calls ReadNewEntries to pull in lines that have since appeared at the front. Both
 * paths build entries through ReadValue, which caches error texts per code and identifies the
 * device type on first use. Both add to logbookEntries under a lock and raise LogLinesAdded. Every
 * state change goes through SetState, which raises StateChanged; a disconnect of the device sets
 * Error, and Stop cancels a running pass, stops the timer and detaches the connection handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;


using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Device9400.Logbook
{
    /// <summary>
    /// The initial read runs on the worker thread once the caller starts the worker, because DoWork
    /// is wired in the constructor. The state, the entries list and the error text cache are shared
    /// with the timer's Elapsed callbacks, which run on thread pool threads.
    /// </summary>
    internal class LogReader : BackgroundWorker
    {
        /// <summary>
        /// to store the log book current state status
        /// </summary>
        LogbookReadState state;

        /// <summary>
        /// Store the device selected from project tree
        /// </summary>
        readonly IDevice deviceLanrovel;

        /// <summary>
        /// Tracing for logbook
        /// </summary>
        ITracing tracing;

        /// <summary>
        /// code parameter manager
        /// </summary>
        [Dependency]
        public ICodeParameterManager CodeParameterManager
        {
            // Lazy getter: when the field is still null, it asks SystemManager to inject this
            // object's [Dependency] properties and then returns the field, which can still be null
            // if injection supplied nothing.
            get
            {
                if (this.codeParameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.codeParameterManager;
            }

            set { this.codeParameterManager = value; }
        }

        /// <summary>
        /// connection manager
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            // Same lazy injection as above; the constructor sets this only when SystemManager is
            // initialized, and Stop reaches it through this getter.
            get
            {
                if (this.connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.connectionManager;
            }

            set { this.connectionManager = value; }
        }

        /// <summary>
        /// GCI connection
        /// </summary>
        [Dependency]
        public IGciConnection GCIConnection
        {
            // Same lazy injection; the constructor normally fills the field from GetGciConnection,
            // and ReadValue uses the field directly rather than this property.
            get
            {
                if (this.gciConnection == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.gciConnection;
            }

            set { this.gciConnection = value; }
        }

        /// <summary>
        /// GCI manager
        /// </summary>
        [Dependency]
        public IGciManager GCIManager
        {
            // Same lazy injection; the constructor assigns this first because it needs it to
            // obtain the device's GCI connection.
            get
            {
                if (this.gciManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.gciManager;
            }

            set { this.gciManager = value; }
        }

        /// <summary>
        /// parameter manager
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            // Same lazy injection; the constructor stores the passed-in manager, so injection runs
            // only if that argument was null.
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.parameterManager;
            }

            set { this.parameterManager = value; }
        }

        /// <summary>
        /// logbook entries
        /// </summary>
        readonly List<LogbookEntry> logbookEntries = new List<LogbookEntry>();

        /// <summary>
        /// error texts
        /// </summary>
        readonly Dictionary<uint, string> errorTexts = new Dictionary<uint, string>();

        /// <summary>
        /// timer interval for reading new logbook entries (in ms)
        /// </summary>
        const double timerInterval = 2500;

        /// <summary>
        /// timer
        /// </summary>
        readonly System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// device type
        /// </summary>
        DeviceType deviceType;

        /// <summary>
        /// current language
        /// </summary>
        readonly byte currentLanguage = 0xFF; // 0xFF = English, 0x..., Sprechkennung für das gewünschte GUI, die noch nicht implementiert sind.

        /// <summary>
        /// Determines whether multi entries should be handled by mvmove ev5 and higher.
        /// </summary>
        bool multiEntriesEnabled;

        /// <summary>
        /// indicates that new entries are currently read
        /// </summary>
        bool readingNewEntries;

        /// <summary>
        /// code parameter manager
        /// </summary>
        ICodeParameterManager codeParameterManager;

        /// <summary>
        /// connection manager
        /// </summary>
        IConnectionManager connectionManager;

        /// <summary>
        /// GCI connection
        /// </summary>
        IGciConnection gciConnection;

        /// <summary>
        /// GCI manager
        /// </summary>
        IGciManager gciManager;

        /// <summary>
        /// parameter manager
        /// </summary>
        IParameterManager parameterManager;

        /// <summary>
        /// occurs when log lines has been added
        /// </summary>
        public event LogbookEventHandler LogLinesAdded;

        /// <summary>
        /// occurs when log lines has been updated
        /// </summary>
        public event LogbookEventHandler LogLinesUpdated;

        /// <summary>
        /// occurs when the current state has been changed
        /// </summary>
        public event LogbookEventHandler StateChanged;

        ///<summary>
        ///Constructor of logreader
        /// Create gciManager, connection manager object
        /// Handle different connection does not exists
        ///</summary>
        public LogReader(IDevice device, IParameterManager paramManage)
        {
            // The GCI manager has to be set before the connection lookup a few lines below asks it
            // for the device's connection.
            this.GCIManager = SystemManager.GetService<IGciManager>();

            this.tracing = SystemManager.GetTracing(this.GetType());

            // ReadValue passes this connection with every line and text request.
            this.gciConnection = this.GCIManager.GetGciConnection(device);

            this.parameterManager = paramManage;

            // The disconnect handler is attached only when SystemManager is initialized; otherwise
            // ConnectionManager stays unset until its getter injects it.
            if (SystemManager.IsInitialized)
            {
                this.ConnectionManager = SystemManager.GetService<IConnectionManager>();
                this.ConnectionManager.ConnectionStateChanged += ConnectionState_ConnectionStateChanged;
            }

            this.deviceLanrovel = device;

            // Maps the UI culture to the language byte sent with GetLogText, e.g. de-DE (1031)
            // gives 0x01; any other culture keeps the initial 0xFF, which ReadValue also uses for
            // its retry.
            switch (System.Threading.Thread.CurrentThread.CurrentUICulture.LCID)
            {
                case 1033: // en-US
                    this.currentLanguage = 0x00;
                    break;
                case 1031:
                    this.currentLanguage = 0x01; // de-DE
                    break;
                case 1036:
                    this.currentLanguage = 0x02; // fr-FR
                    break;
            }

            // Restarts LogbookEntry ids at 0, so the ids searched by GetLogbookEntry count from
            // the first entry this reader creates.
            LogbookEntry.Reset();

            IParameter parameter;
            IParameterResult result;

            try
            {
                // Reads code 169 subindex 0; a clear bit 0 enables multi entries, e.g. value 0x2
                // gives true and 0x3 gives false. On a read error or an exception the flag stays
                // false, and ReadNewEntries then merges a repeated front error.
                parameter = this.ParameterManager.GetParameter(this.deviceLanrovel, new CodeId(169, 0));

                result = this.ParameterManager.Read(parameter);

                if (!result.HasError)
                {
                    // Unboxing requires the value object to be a boxed uint; any other type
                    // throws, and the catch below traces the exception.
                    uint value = (uint)result.ParameterValue.Value;

                    this.multiEntriesEnabled = (value & (1 << 0)) == 0;
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }

            // Nothing is read until the caller starts the worker, and timer reads need a separate
            // StartTimer call.
            DoWork += this.LogReader_DoWork;
        }

        /// <summary>
        /// Connection state changed event handler
        /// Logreader state to error based on corresponding device
        /// </summary>
        /// <param name="sender">Corresponding device object</param>
        /// <param name="e">Connection state change event args</param>
        private void ConnectionState_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Only this reader's own device matters, compared by reference; any connection state
            // other than Disconnected, including a reconnect, leaves the read state unchanged.
            if (e.Device == this.deviceLanrovel)
            {
                var state = this.ConnectionManager.GetConnectionState(this.deviceLanrovel);
                if (state == ConnectionState.Disconnected)
                {
                    this.SetState(LogbookReadState.Error);
                }
            }
        }

        #region properties

        /// <summary>
        /// index operator
        /// </summary>
        public LogbookEntry this[int index]
        {
            get
            {
                // An out-of-range index gives null instead of throwing; this read does not take
                // the list lock.
                if (index >= 0 && index < this.logbookEntries.Count)
                {
                    return this.logbookEntries[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Finds an entry by its Id with a linear scan under the list lock; it returns null when no
        /// entry matches or the scan throws.
        /// </summary>
        public LogbookEntry GetLogbookEntry(int id)
        {
            try
            {
                lock (this.logbookEntries)
                {
                    foreach (LogbookEntry entry in this.logbookEntries)
                    {
                        if (entry.Id == id)
                        {
                            return entry;
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// get current state
        /// </summary>
        public LogbookReadState State
        {
            get { return this.state; }
        }

        /// <summary>
        /// get number of logbook entries
        /// </summary>
        public int Count
        {
            // Read without the lock, so the count can change between calls while the worker or the
            // timer adds entries.
            get { return this.logbookEntries.Count; }
        }

        /// <summary>
        /// get logbook entries
        /// </summary>
        public IEnumerable<LogbookEntry> LogbookEntries
        {
            // Exposes the live list itself, not a copy, so it changes as entries are appended or
            // inserted at the front.
            get { return this.logbookEntries; }
        }

        /// <summary>
        /// check if state is canceled
        /// </summary>
        public bool Cancel
        {
            // True only after Stop or a pending cancellation has moved the state to Canceled.
            get { return this.state == LogbookReadState.Canceled; }
        }

        #endregion

        /// <summary>
        /// stops the log reader
        /// </summary>
        public void Stop()
        {
            // Only a running pass is canceled; the DoWork loop runs only while the state is
            // Reading, and ReadNewEntries runs only while it is Reading or Done, so both stop once
            // it is Canceled.
            if (this.state == LogbookReadState.Reading)
            {
                this.SetState(LogbookReadState.Canceled);
            }
            this.timer.Stop();

            // Unsubscribing goes through the property, which can trigger injection if the
            // constructor never set the connection manager.
            this.ConnectionManager.ConnectionStateChanged -= this.ConnectionState_ConnectionStateChanged;
        }

        /// <summary>
        /// start cyclical reading of new entries
        /// </summary>
        internal void StartTimer()
        {
            this.timer.Elapsed += this.timer_Elapsed;

            this.timer.Interval = timerInterval;

            // The timer repeats every 2500 ms because AutoReset defaults to true, and it raises
            // Elapsed on thread pool threads concurrently with the worker.
            this.timer.Start();
        }

        /// <summary>
        /// background worker method
        /// </summary>
        private void LogReader_DoWork(object sender, DoWorkEventArgs e)
        {
            // Device index of the next line to read; it is incremented on every read, including
            // duplicates that are skipped.
            uint line = 0;
            // Set when a duplicate shows that new lines were pushed in at the device's front, so
            // the next iteration fetches those first.
            bool readNewEntriesAfterInsert = false;

            // The loop below runs only while the state stays Reading, so it must be set before the
            // loop starts.
            this.SetState(LogbookReadState.Reading);

            // Stop, a disconnect, or an Error or Done set by ReadNewEntries also ends this loop.
            while (this.state == LogbookReadState.Reading)
            {
                // A cancellation requested through CancelAsync is seen only between lines, never
                // during a device read.
                if (this.CancellationPending)
                {
                    this.SetState(LogbookReadState.Canceled);
                    return;
                }

                // if the front was processed, get them again
                if (readNewEntriesAfterInsert)
                {
                    // Pulls in lines that appeared at index 0 while this pass was running, then
                    // continues at the next index.
                    this.ReadNewEntries();
                    readNewEntriesAfterInsert = false;
                }

                // Read next log line
                LogbookEntry logbookEntry = this.ReadValue(line++);
                // ReadValue returns null only after an exception; a null GCI result instead gives
                // a zeroed "Reading failed." entry, which meets the end check below.
                if (logbookEntry == null)
                {
                    this.SetState(LogbookReadState.Error);
                    return;
                }

                // check end condition
                if (logbookEntry.ErrorCode == 0 && logbookEntry.TimeStampSeconds == 0)
                {
                    // log read complete
                    this.SetState(LogbookReadState.Done);
                    return;
                }

                // duplicate detection
                if (this.logbookEntries.Contains(logbookEntry))
                {
                    // error was at the beginning before, and now it occured for the second time
                    readNewEntriesAfterInsert = true;
                    continue;
                }

                lock (this.logbookEntries)
                {
                    // Initial lines are appended in device index order, with index 0 first.
                    this.logbookEntries.Add(logbookEntry);
                }

                if (this.LogLinesAdded != null)
                {
                    // Each appended line is reported on its own, together with state Reading.
                    List<LogbookEntry> entries = new List<LogbookEntry>();
                    entries.Add(logbookEntry);
                    this.LogLinesAdded(this, new LogbookEventArgs(this.state, entries));
                }
            }
        }

        /// <summary>
        /// read new entries
        /// after a timer
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Skips a tick while an earlier tick's read is still in progress, because ticks can
            // run on separate pool threads.
            if (this.readingNewEntries)
            {
                return;
            }

            try
            {
                this.readingNewEntries = true;
                ReadNewEntries();
            }
            finally
            {
                // Cleared in finally, so an exception from ReadNewEntries does not leave every
                // later tick skipped.
                this.readingNewEntries = false;
            }
        }

        /// <summary>
        /// read new entries from logbook
        /// </summary>
        private void ReadNewEntries()
        {
            // Scans from device index 0, which this code treats as the newest line, until it
            // reaches a line already in the list.
            uint i = 0;
            List<LogbookEntry> newEntries = new List<LogbookEntry>();

            // Timer reads do nothing once the state is Canceled or Error.
            while (this.state == LogbookReadState.Reading || this.state == LogbookReadState.Done)
            {
                // Read next log line
                LogbookEntry currentEntry = this.ReadValue(i);
                if (currentEntry == null)
                {
                    // Error here also ends a DoWork pass that is still running.
                    this.SetState(LogbookReadState.Error);
                    break;
                }

                // Check uint logbook.
                if (currentEntry.ErrorCode == 0x00 && currentEntry.TimeStampSeconds == 0x00)
                {
                    // Log is complete
                    this.SetState(LogbookReadState.Done);
                    // Setting Done here also ends a DoWork pass that is still Reading.
                    break;
                }

                if (this.logbookEntries.Contains(currentEntry))
                {
                    // Every line from here on is already known, so the scan stops at the first
                    // match.
                    break;
                }

                // Keeps the same line from being collected twice within one scan.
                if (!newEntries.Contains(currentEntry))
                {
                    newEntries.Add(currentEntry);
                }

                i++;
            }

            // Without multi entries, a repeat of the newest known error is merged into that entry
            // instead of being added as a new row. Example: the list front is E1 at t=100, and the
            // device now holds E2 at t=300, E1 at t=200 and E1 at t=100. The scan collects [E2,
            // E1@200]; the last one matches the front's code, so the front takes t=200 and only E2
            // is inserted.
            if (newEntries.Count > 0 && this.logbookEntries.Count > 0
                && (newEntries[newEntries.Count - 1].ErrorCode == this.logbookEntries[0].ErrorCode)
                && !this.multiEntriesEnabled)
            {
                List<LogbookEntry> logbookEntriesToUpdate = new List<LogbookEntry>();

                lock (this.logbookEntries)
                {
                    // ErrorCode and Text are readonly on the entry, so only the time fields and
                    // the counter are copied.
                    this.logbookEntries[0].PowerUpTime = newEntries[newEntries.Count - 1].PowerUpTime;
                    this.logbookEntries[0].TimeStampSeconds = newEntries[newEntries.Count - 1].TimeStampSeconds;
                    this.logbookEntries[0].TimeStampMilliSeconds = newEntries[newEntries.Count - 1].TimeStampMilliSeconds;
                    this.logbookEntries[0].EventTypeCounter = newEntries[newEntries.Count - 1].EventTypeCounter;
                    logbookEntriesToUpdate.Add(this.logbookEntries[0]);
                }

                // The merged line is removed so that it is not inserted as well.
                newEntries.RemoveAt(newEntries.Count - 1);

                if (this.LogLinesUpdated != null)
                {
                    // Reports only the updated front entry.
                    this.LogLinesUpdated(this, new LogbookEventArgs(this.state, logbookEntriesToUpdate));
                }
            }

            if (newEntries.Count > 0)
            {
                lock (this.logbookEntries)
                {
                    // Inserted at the front, keeping newest-first order; the new lines keep their
                    // scan index as their line number.
                    this.logbookEntries.InsertRange(0, newEntries);
                }

                if (this.LogLinesAdded != null)
                {
                    // Raised with newEntries itself, which is the list that was just inserted.
                    this.LogLinesAdded(this, new LogbookEventArgs(this.state, newEntries));
                }

                // The older entries have shifted down by newEntries.Count, so their line numbers
                // are rewritten to their new positions. This happens after the event has fired and
                // outside the lock.
                for (int k = newEntries.Count; k < this.logbookEntries.Count; k++)
                {
                    this.logbookEntries[k].LineNumber = (uint)k;
                }
            }
        }

        ///<summary>
        /// Read value from device and preprocess into logbookEntry.
        ///</summary>
        private LogbookEntry ReadValue(uint line)
        {
            // Any exception in here yields null, which both callers treat as a read Error.
            try
            {
                uint errorNum = 0;
                uint powerUpTime = 0;
                uint timeStampSec = 0;
                ushort timeStampMs = 0;
                byte eventTypeCounter = 0;
                string logText = null;

                // get error code
                var logLineResult = this.GCIManager.GetLogLineByIndex(this.gciConnection, (ushort)line);
                if (logLineResult != null)
                {
                    errorNum = logLineResult.ErrorCode;
                    powerUpTime = logLineResult.PowerUpTime;
                    timeStampMs = logLineResult.RtcTimestampMS;
                    timeStampSec = logLineResult.RtcTimestampS;
                    eventTypeCounter = logLineResult.EventTypeCounter;
                }
                else
                {
                    return new LogbookEntry(line, 0, 0, 0, 0, 1, "Reading failed.");
                }

                // get error text
                if (timeStampSec != 0 && errorNum != 0)
                {
                    // Texts are cached per error code, so the device is asked once per distinct
                    // code; a line with a zero code or a zero time gets no text lookup.
                    if (this.errorTexts.ContainsKey(errorNum))
                    {
                        logText = this.errorTexts[errorNum];
                        logText = logText.TrimEnd('\0');
                    }
                    else
                    {
                        // Requests the text in the UI language chosen in the constructor.
                        var logTextResult = this.GCIManager.GetLogText(this.gciConnection, errorNum, this.currentLanguage);
                        if (logTextResult == null)
                        {
                            // This result is not cached, so the same code is requested again on
                            // its next line.
                            return new LogbookEntry(line, errorNum, powerUpTime, timeStampSec, timeStampMs, eventTypeCounter, "Unknown error text");
                        }

                        string text = logTextResult.LogText;
                        // A text starting with "Unknown" triggers one retry with language 0xFF; if
                        // that retry returns null, the first text is kept.
                        if (text.StartsWith("Unknown"))
                        {
                            logTextResult = this.GCIManager.GetLogText(this.gciConnection, errorNum, 0xFF); // 0xFF = unknonw language. fallback language EN.
                            if (logTextResult != null)
                            {
                                text = logTextResult.LogText;
                            }
                        }

                        // Trailing NUL characters are removed before caching.
                        this.errorTexts.Add(errorNum, text.TrimEnd('\0'));
                    }
                }

                // if uninitialized: get device type - error text with eventTypeCounter or not
                if (this.deviceType == DeviceType.UnInitialized)
                {
                    // Runs on every line read until identification succeeds, so a failed
                    // identification is repeated, including its parameter write.
                    this.IdentifyDeviceType();
                }

                // if error text without eventTypeCounter
                if (this.deviceType == DeviceType.WithoutEventTypeCounter)
                {
                    // Devices without the counter get 1 for every line, so duplicate checks
                    // effectively compare only the code and the time.
                    eventTypeCounter = 1;
                }

                // Reloads the cached text, which covers both cache hits and texts cached just
                // above.
                if(this.errorTexts.ContainsKey(errorNum))
                {
                    logText = this.errorTexts[errorNum];
                }

                if(logText == null)
                {
                    logText = string.Empty;
                }

                return new LogbookEntry(line, errorNum, powerUpTime, timeStampSec, timeStampMs, eventTypeCounter, logText.ToString());
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Identify the device type by the error report template of the controller.
        /// </summary>
        private void IdentifyDeviceType()
        {
            // Delete controller-internal event memory
            IParameterResult result = null;
            IParameter parameter = null;
            IParameterValue parameterValue = null;

            try
            {
                // Writes 0 to code 171 subindex 0 before reading the template; a write error
                // abandons identification and leaves the type UnInitialized.
                parameter = this.ParameterManager.GetParameter(this.deviceLanrovel, new CodeId(171, 0));
                parameterValue = this.ParameterManager.CreateParameterValue(parameter, (uint)0);

                result = this.ParameterManager.Write(parameterValue);
                if (result.Error != null) return;
            }
            catch (Exception ex)
            {
                // An exception here is only traced, and the template is still read.
                this.tracing.Exception(ex);
            }

            // get error report template
            try
            {
                // A read error on code 167 leaves the type UnInitialized.
                parameter = this.ParameterManager.GetParameter(this.deviceLanrovel, new CodeId(167, 0));
                result = this.ParameterManager.Read(parameter);
                if (result.HasError) return;
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }

            // devicetype: error text with eventTypeCounter (>10.7) or not (>10.0)
            try
            {
                // Any exception here, such as a missing result, is traced and leaves the type
                // unchanged.
                var text = result.ParameterValue.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    // Fewer than six '$'-separated parts means the device has no event type
                    // counter. For example, "a$b$c$d$e" splits into 5 parts, while five '$'
                    // characters give 6. An empty text leaves the type UnInitialized.
                    if (text.Split('$').Length < 6)
                    {
                        this.deviceType = DeviceType.WithoutEventTypeCounter;
                    }
                    else
                    {
                        this.deviceType = DeviceType.WithEventTypeCounter;
                    }
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }
        }

        /// <summary>
        /// set current state
        /// </summary>
        void SetState(LogbookReadState value)
        {
            // The state is assigned before the event fires, so handlers reading State see the new
            // value; the event args carry the live list.
            this.state = value;
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new LogbookEventArgs(this.state, this.logbookEntries));
            }
        }

    }
}
