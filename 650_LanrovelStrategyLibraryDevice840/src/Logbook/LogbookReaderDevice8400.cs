/*
 * Reads a device logbook over parameter communication, one line at a time. For each line it writes
 * the line index to code 171, reads a byte array from code 167, and parses the array into a
 * LogbookItemDevice8400. The loop stops on a read failure, an all-zero id and time, a record
 * identical to the previous one, or an abort request. It reports state, items and progress to the
 * observer. The LXD description and the logbook setting are fetched lazily through injected
 * services and cached per instance. Deleting the logbook writes a single byte to the device.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using DorsaVo;
using A = Lanrovel.Engineering;

namespace Lanrovel.StrategyLibrary.Device8400.Logbook
{
    /// <summary>
    /// Logbook reader for Lanrovel 8400 1.x devices
    /// </summary>
    [StrategyComponent]
    public class LogbookReaderDevice8400 : ILogbookStrategy, IDeviceStrategy
    {
        /// <summary>
        /// Serializes only the AddItem calls on the logbook being built.
        /// </summary>
        private readonly object logbookLock = new object();
        /// <summary>
        /// Set by Abort and checked once at the top of each loop pass, so a read already in
        /// progress finishes before the loop stops.
        /// </summary>
        private bool abortPending;
        /// <summary>
        /// Changed only through SetState, except for the Starting notification, which is sent
        /// without changing it.
        /// </summary>
        private LogbookReaderState currentState;

        private LogBookSetting logBookSetting;
        private LXDErrorList lxdErrorList;

        private ILxdDescriptionManager lxdDescriptionManager;
        /// <summary>
        /// Gets or sets the lxd description manager.
        /// </summary>
        [Dependency]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // On first access with no injected value, this asks SystemManager to inject the
            // dependencies into this instance.
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set { this.lxdDescriptionManager = value; }
        }

        private IParameterManager parameterManager;
        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        [Dependency]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public IParameterManager ParameterManager
        {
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
        /// Parameter communication object.
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication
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
            get; set;
        }

        /// <summary>
        /// Reads the logbook.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public ILogbook Read(ILogbookReaderObserver subscriber)
        {
            // The 0-based index sent to the device; the post-increment at the read means it counts
            // the lines requested so far.
            uint line = 0;
            bool dupicatedItemFound = false;
            LogbookDevice8400 logbookDevice = new LogbookDevice8400();
            this.abortPending = false;
            // Adds source and value columns for the first three trace items after the eight fixed
            // columns. Building their names reads LogBookSetting, which needs Device to be set
            // already.
            logbookDevice.AddLogbookColumns(new LogbookColumn(TraceItemSourceHeader(0), TraceItemSourceHeader(0)));
            logbookDevice.AddLogbookColumns(new LogbookColumn(TraceItemValueHeader(0), TraceItemValueHeader(0)));
            logbookDevice.AddLogbookColumns(new LogbookColumn(TraceItemSourceHeader(1), TraceItemSourceHeader(1)));
            logbookDevice.AddLogbookColumns(new LogbookColumn(TraceItemValueHeader(1), TraceItemValueHeader(1)));
            logbookDevice.AddLogbookColumns(new LogbookColumn(TraceItemSourceHeader(2), TraceItemSourceHeader(2)));
            logbookDevice.AddLogbookColumns(new LogbookColumn(TraceItemValueHeader(2), TraceItemValueHeader(2)));
            
            // Starting is sent directly; SetState then switches to Reading and notifies, because
            // the state differs.
            subscriber.OnStateChanged(LogbookReaderState.Starting, null, null);
            this.SetState(LogbookReaderState.Reading, subscriber);
            byte[] lastBuffer = null;
            while (this.currentState == LogbookReaderState.Reading)
            {
                if (this.abortPending)
                {
                    SetState(LogbookReaderState.Aborted, subscriber);
                    break;
                }
                if (dupicatedItemFound)
                {
                    dupicatedItemFound = false;
                }
                // A null item means either communication failed or a NullReferenceException
                // occurred; both end the read in the Error state.
                LogbookItemDevice8400 logbookItem = this.ReadValue(line++);
                if (logbookItem == null)
                {
                    SetState(LogbookReaderState.Error, subscriber);
                    break;
                }
                // A record with id 0 and time 0 is taken as the end of the logbook.
                if (logbookItem.ErrorId == 0 && logbookItem.Time == 0)
                {
                    SetState(LogbookReaderState.Idle, subscriber);
                    break;
                }
                // A record whose bytes exactly match the previous one also ends the read.
                if (logbookItem.EqualRawData(lastBuffer))
                {
                    SetState(LogbookReaderState.Idle, subscriber);
                    break;
                }
                lastBuffer = logbookItem.RawData;
                // Items already present are skipped without notifying the observer, but the line
                // counter has still advanced.
                if (logbookDevice.Contains(logbookItem))
                {
                    dupicatedItemFound = true;
                    continue;
                }
                lock (this.logbookLock)
                {
                    logbookDevice.AddItem(logbookItem);
                }
                subscriber.OnItemRead(logbookItem);
                // During the loop, the constant 400 and the number of lines requested are passed.
                // The call after the loop passes the final line count for both arguments.
                subscriber.OnProgressChanged(Convert.ToInt32(400), Convert.ToInt32(line));
            }
            subscriber.OnProgressChanged(Convert.ToInt32(line), Convert.ToInt32(line));
            return logbookDevice;
        }

        public ReadOnlyCollection<LogbookColumn> LogbookColumns
        {
            get
            {
                // Returns only the eight fixed columns of a fresh logbook; the trace columns added
                // in Read are not included.
                LogbookDevice8400 logbook = new LogbookDevice8400();
                return logbook.Columns;
            }
        }

        /// <summary>
        /// Aborts the reader process.
        /// </summary>
        public void Abort()
        {
            this.abortPending = true;
        }

        /// <summary>
        /// Converts Data to a logbook item
        /// </summary>
        public ILogbookItem ConvertToLogbookItem(object data)
        {
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can delete logbook.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </value>
        public bool CanDeleteLogbook
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Deletes the logbook.
        /// </summary>
        /// <returns>True = success.</returns>
        public IResult<bool> DeleteLogbook()
        {
            IResult<bool> result = new Result<bool>(false);

            // Writes the byte 1 to CodeId(2, 21). On an error, the communication response itself
            // is returned as the result.
            IResult<ParameterId, bool> response = this.ParameterCommunication.WriteByte(this.Device, new CodeId(2, 21), 1);
            if (response.HasError == false)
            {
                result = new Result<bool>(true);
            }
            else
            {
                result = response;
            }

            return result;
        }

        /// <summary>
        /// Gets or sets the log book setting.
        /// </summary>
        /// <value>The log book setting.</value>
        private LogBookSetting LogBookSetting
        {
            get
            {
                // Built once per reader instance from the device's LXD data and then cached; a
                // later change to Device does not rebuild it.
                if (this.logBookSetting == null)
                {
                    LXDDevice lxdDevice = this.LxdDescriptionManager.GetLxd(this.Device);
                    this.logBookSetting = new LogBookSetting(this.Device, lxdDevice, this.ParameterManager);
                }

                return this.logBookSetting;
            }
        }

        /// <summary>
        /// Gets the lxd error list.
        /// </summary>
        /// <value>The lxd error list.</value>
        private LXDErrorList LxdErrorList
        {
            get
            {
                // Cached the same way; every parsed item shares this list for its text lookups.
                if (this.lxdErrorList == null)
                {
                    LXDDevice lxdDevice = this.LxdDescriptionManager.GetLxd(this.Device);
                    this.lxdErrorList = lxdDevice.ErrorList;
                }

                return this.lxdErrorList;
            }
        }

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="observer">The observer.</param>
        private void SetState(LogbookReaderState value, ILogbookReaderObserver observer)
        {
            // Observers are notified only when the state actually changes.
            if (this.currentState != value)
            {
                this.currentState = value;
                observer.OnStateChanged(this.currentState, null, null);
            }
        }

        /// <summary>
        /// Read an value from logbook
        /// </summary>
        /// <returns>A new logbook item</returns>
        private LogbookItemDevice8400 ReadValue(uint line)
        {
            try
            {
                IResult<ParameterId, bool> result = this.ParameterCommunication.WriteByte(this.Device, new CodeId(171, 0), (byte)line);
                if (result.HasError == false)
                {
                    IResult<ParameterId, byte[]> response = this.ParameterCommunication.ReadByteArray(this.Device, new CodeId(167, 0));

                    if (response.HasError == false)
                    {
                        byte[] value = response.ResultObject;
                        return new LogbookItemDevice8400(line, this.LxdErrorList, this.LogBookSetting, value);
                    }
                }
            }
            catch (NullReferenceException)
            {
                // For example, a null ParameterCommunication or a null result ends up here; Read
                // then treats the null as an error.
                return null;
            }

            return null;
        }

        /// <summary>
        /// Maps a global trace index to its type by walking cumulative counts. Example: with
        /// Normed100 ×2 then Bool ×1, n = 1 gives the Normed100 header with 2, n = 2 gives the Bool
        /// header with 1, and n = 3 falls through to "???".
        /// </summary>
        private string TraceItemValueHeader(int n)
        {
            if (LogBookSetting == null)
                return "???";
            int count = 0;
            int index = 0;
            foreach (TraceItemType traceItemType in LogBookSetting.TraceItemTypes)
            {
                if (n < count + traceItemType.Count)
                {
                    index = n - count;
                    string typeName = "";
                    switch (traceItemType.DataType)
                    {
                        case "Normed100":
                            typeName = Strings.TraceItemHeaderNormed100;
                            break;
                        case "Bool":
                            typeName = Strings.TraceItemHeaderBool;
                            break;
                        default:
                            typeName = "???";
                            break;
                    }
                    string name = String.Format(A.CultureSettings.RegionalSettings, "{0} {1}", typeName, index + 1);
                    return name;
                }
                count += traceItemType.Count;
            }
            return "???";
        }

        private string TraceItemSourceHeader(int n)
        {
            // Forms the source header by putting the source text and a space in front of the
            // matching value header.
            return Strings.TraceItemHeaderSource + " " + TraceItemValueHeader(n);
        }
    }
}
