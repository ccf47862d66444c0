namespace Lanrovel.Engineering.Device9400.Strategies.DeviceStrategies.Logbook
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.ComponentModel;
    using Lanrovel.Engineering.ComponentModel.Result;
    using Lanrovel.Engineering.Device.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Strategies;
    using Lanrovel.Engineering.FunctionExtensions;
    using Lanrovel.Engineering.GciManager.Contracts.Model;
    using Lanrovel.Engineering.GciManager.Contracts.Services;
    using Lanrovel.Engineering.Motor.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Model;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
    using Microsoft.Practices.Unity;

    using Model.Device;
    using Model.ProjectManager;

    using Properties;

    [StrategyComponent]
    public class LogbookReaderDevice9400 : ILogbookStrategy, IDeviceStrategy
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Opened by Initialize at the start of each Read and used by every log line and text query
        /// in that read.
        /// </summary>
        private IGciConnection gciConnection;

        /// <summary>
        /// Starts as Unknown. IdentifyDeviceType replaces it only when a serial number was read, so
        /// a failed identification is retried on the next line.
        /// </summary>
        private DeviceType deviceType;

        private LogbookReaderState currentState;

        /// <summary>
        /// Set by Abort, possibly from another thread, and checked once per loop pass; cleared
        /// when a new Read starts.
        /// </summary>
        private bool abortPending;
        /// <summary>
        /// Kept when the UI culture is none of the mapped ones. Initialize never resets it, so an
        /// earlier mapping stays if the culture later changes to an unmapped one.
        /// </summary>
        private byte currentLanguage = 0xff;
        /// <summary>
        /// Maps error codes to texts with trailing NULs removed. Entries are never removed, so each
        /// text stays in the language of its first query.
        /// </summary>
        private readonly Dictionary<uint, string> errorTexts = new Dictionary<uint, string>();
        private readonly object logbookLock = new object();

        public LogbookReaderDevice9400()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the parameter communication.
        /// </summary>
        /// <value>The parameter communication.</value>
        [Dependency]
        public IParameterCommunication ParameterCommunication
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Gci manager.
        /// </summary>
        /// <value>The Gci manager.</value>
        [Dependency]
        public IGciManager GCIManager
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device
        {
            get;
            set;
        }

        /// <summary>
        /// Reads logbook items from the device memory.
        /// </summary>
        /// <param name="subscriber">An instance implementing <see cref="ILogbookReaderObserver"/>.</param>
        /// <returns></returns>
        public ILogbook Read(ILogbookReaderObserver subscriber)
        {
            uint lineNumber = 0;
            bool updateOccured = false;

            LogbookDevice9400 result = new LogbookDevice9400();
            this.abortPending = false;

            // Sent directly rather than through SetState, so currentState is unchanged and the
            // switch to InProgress is still reported.
            subscriber.OnStateChanged(LogbookReaderState.PreAccessState, null, null);
            this.Initialize();

            this.SetState(LogbookReaderState.InProgress, subscriber);
            while (this.currentState == LogbookReaderState.InProgress)
            {
                if (this.abortPending)
                {
                    this.SetState(LogbookReaderState.Aborted, subscriber);
                    break;
                }

                if (updateOccured)
                {
                    updateOccured = false;
                }

                LogbookItemDevice9400 itemDevice9400 = this.ReadValue(lineNumber++);
                // Null means the GCI returned no result or a call threw; the logbook keeps the
                // items read so far.
                if (itemDevice9400 == null)
                {
                    // End of logbook content has not been found, however XML file will be saved and uploaded with exsiting logbook entrines.
                    this.SetState(LogbookReaderState.LogbookLimitReached, subscriber);
                    break;
                }

                // Exit if the entry is empty.
                if (itemDevice9400.ErrorCode == 0U && itemDevice9400.TimeStampSeconds == 0)
                {
                    this.SetState(LogbookReaderState.Suceeded, subscriber);
                    break;
                }

                // Check if logbook entry is a duplicate entry
                if (result.Contains(itemDevice9400))
                {
                    updateOccured = true;
                    continue;
                }

                lock (this.logbookLock)
                {
                    result.AddItem(itemDevice9400);
                }

                subscriber.OnItemRead(itemDevice9400);
                // Progress is reported against a fixed maximum of 400. lineNumber was already
                // incremented, so the first item reports 1.
                subscriber.OnProgressChanged(400, Convert.ToInt32(lineNumber));
            }

            // Setting current equal to maximum marks progress complete however the loop ended,
            // abort included.
            subscriber.OnProgressChanged(Convert.ToInt32(lineNumber), Convert.ToInt32(lineNumber));

            return result;
        }

        /// <summary>
        /// Gets the logbook columns.
        /// </summary>
        /// <value>The logbook columns.</value>
        public ReadOnlyCollection<LogbookColumn> LogbookColumns
        {
            get
            {
                return ((ILogbook)new LogbookDevice9400()).Columns;
            }
        }

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public void Abort()
        {
            // Only sets the flag. Read sees it at the start of its next pass, after any ReadValue
            // in progress has returned.
            this.abortPending = true;
        }

        /// <summary>
        /// Converts the specified data to logbook item type.
        /// </summary>
        /// <param name="data">An instance of <see cref="ILogbookItem"/>.</param>
        /// <returns></returns>
        public ILogbookItem ConvertToLogbookItem(object data)
        {
            return null;
        }

        public bool CanDeleteLogbook
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // The Windows LCIDs for en-US, de-DE and fr-FR map to language numbers 0, 1 and 2,
            // which are passed to GetLogText.
            switch (Thread.CurrentThread.CurrentUICulture.LCID)
            {
                case 1033:
                    this.currentLanguage = 0;
                    break;
                case 1031:
                    this.currentLanguage = 1;
                    break;
                case 1036:
                    this.currentLanguage = 2;
                    break;
            }

            this.gciConnection = this.GCIManager.GetGciConnection(this.Device);
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns></returns>
        private LogbookItemDevice9400 ReadValue(uint line)
        {
            // Every exception becomes null, which Read treats as reaching the logbook limit.
            try
            {
                uint errorCode, powerUpTime, rtcTimestampS;
                ushort rtcTimestampMS;
                byte eventTypeCounter;
                string errorText = null;

                // The line number is cast to ushort, so it wraps after 65535.
                IGetLogLineByIndexResult getLogLineByIndexResult =
                    this.GCIManager.GetLogLineByIndex(this.gciConnection, (ushort)line);

                if (getLogLineByIndexResult != null)
                {
                    errorCode = getLogLineByIndexResult.ErrorCode;
                    powerUpTime = getLogLineByIndexResult.PowerUpTime;
                    rtcTimestampMS = getLogLineByIndexResult.RtcTimestampMS;
                    rtcTimestampS = getLogLineByIndexResult.RtcTimestampS;
                    eventTypeCounter = getLogLineByIndexResult.EventTypeCounter;
                }
                else
                {
                    return null;
                }

                // TimeStampSeconds is included to avoid the error code "loading text" described in PS-20088
                if (errorCode != 0
                    && rtcTimestampS != 0)
                {
                    if (this.errorTexts.ContainsKey(errorCode))
                    {
                        errorText = this.errorTexts[errorCode];
                        errorText = errorText.TrimEnd('\0');
                    }
                    else
                    {
                        IGetLogTextResult getLogTextResult = this.GCIManager.GetLogText(
                            this.gciConnection,
                            errorCode,
                            this.currentLanguage);

                        if (getLogTextResult == null)
                        {
                            // This fixed text is not cached, so the same code is queried again on
                            // its next line. This return also skips device identification and the
                            // counter override below.
                            return new LogbookItemDevice9400(line,
                                                             errorCode,
                                                             powerUpTime,
                                                             rtcTimestampS,
                                                             rtcTimestampMS,
                                                             eventTypeCounter,
                                                             "Unknown error text");
                        }

                        this.errorTexts.Add(errorCode, getLogTextResult.LogText.TrimEnd('\0'));
                    }
                }

                // Runs on the first line that reaches here and repeats on later lines until
                // identification succeeds.
                if (this.deviceType == DeviceType.Unknown)
                {
                    this.IdentifyDeviceType();
                }

                if (this.deviceType == DeviceType.WithoutEventTypeCounter)
                {
                    // Every item then has counter 1, so item equality and CompareTo rest on the
                    // code and time fields alone.
                    eventTypeCounter = 1;
                }

                // Also finds a cached text for a code skipped by the query above, such as a code
                // with a zero time stamp whose text an earlier line fetched.
                if (this.errorTexts.ContainsKey(errorCode))
                {
                    errorText = this.errorTexts[errorCode];
                }

                if (errorText == null)
                {
                    errorText = string.Empty;
                }

                return new LogbookItemDevice9400(line,
                                                 errorCode,
                                                 powerUpTime,
                                                 rtcTimestampS,
                                                 rtcTimestampMS,
                                                 eventTypeCounter,
                                                 errorText);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Identifies the type of the device.
        /// </summary>
        private void IdentifyDeviceType()
        {
            // Device serial number is "x$y$z$xx$uuu$vv$wwww", where xx is device type
            // Devices less than Series 6 does not support event counter
            string serialNumber = string.Empty;

            CodeId codeId;
            try
            {
                // If writing 0 here reports an error, identification stops and deviceType stays
                // Unknown. An exception is only traced, and the serial number is still read.
                codeId = new CodeId(171, 0);
                if( this.ParameterCommunication.WriteUInt(this.Device,
                                                              codeId, 0).HasError)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }

            try
            {
                codeId = new CodeId(167, 0);
                var readSerialNumber = this.ParameterCommunication.ReadString(this.Device, codeId);
                if( readSerialNumber.HasError)
                {
                    return;
                }

                serialNumber = readSerialNumber.ResultObject;
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }

            try
            {
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    // Fewer than six '$'-separated parts means no event type counter: "a$b$c$d$e"
                    // has 5 parts, while the layout described above has 7 and gives
                    // WithEventTypeCounter.
                    if (serialNumber.Split('$').Length < 6)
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
        /// Sets the state.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="observer">The observer.</param>
        private void SetState(LogbookReaderState value, ILogbookReaderObserver observer)
        {
            // Observers are notified only on an actual change, so setting the current state again
            // sends nothing.
            if (this.currentState != value)
            {
                this.currentState = value;
                observer.OnStateChanged(this.currentState, null, null);
            }
        }

        /// <summary>
        /// Unknown is the first member and so the field's default, which makes a new reader
        /// identify the device on first use.
        /// </summary>
        private enum DeviceType
        {
            Unknown,
            WithEventTypeCounter,
            WithoutEventTypeCounter
        }
    }
}
