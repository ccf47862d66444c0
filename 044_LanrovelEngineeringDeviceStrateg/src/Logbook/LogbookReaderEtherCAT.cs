namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Threading;

    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
    using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
    using Lanrovel.Model.Device;

    using Microsoft.Practices.Unity;

    /// <summary>
    /// Implementation of <see cref="ILogbookStrategy"/> for EtherCAT.
    /// </summary>
    public class LogbookReaderEtherCAT : ILogbookStrategy, IDeviceStrategy
    {
        #region Fields
        private readonly ITracing tracing;
        /// <summary>
        /// The device's maximum entry count, or, when it cannot be read, the count of message
        /// subindices in use; it sets both the loop length and the wrap point of the ring.
        /// </summary>
        private byte maxmimumMessages;
        /// <summary>
        /// Set from Abort, possibly from another thread, and checked once per message. It is not
        /// volatile.
        /// </summary>
        private bool abortPending;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LogbookReaderEtherCAT"/> class.
        /// </summary>
        public LogbookReaderEtherCAT()
        {
            this.tracing = SystemManager.GetTracing(this);
        }
        #endregion

        #region Dependencies
        /// <summary>
        /// Gets or sets the parameter communiation service.
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Gets or sets the parameter manager service.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ILxdDescriptionManager"/> of the device strategies.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the specified device.
        /// </summary>
        public IDevice Device { get; set; }
        #endregion

        #region Implementation of ILogbookStrategy
        /// <summary>
        /// Reads the logbook items from device and passes them to the given consumer (subscriber).
        /// </summary>
        /// <param name="subscriber">Observer notified about state, progress and read items.</param>
        /// <returns>List of logbook items.</returns>
        public ILogbook Read(ILogbookReaderObserver subscriber)
        {
            this.tracing.EnterMethod();

            // Cleared at the start, so an Abort from an earlier read does not stop this one.
            this.abortPending = false;
            var logbook = this.CreateLogbook() as LogbookEtherCAT;
            subscriber.OnStateChanged(LogbookReaderState.Initialize, Resources.LogbookStateInitialize, null);

            // read maximal number of messages in logbook
            this.ReadMaximumMessages();
            // The Loading state is sent even when the maximum could not be read.
            subscriber.OnStateChanged(LogbookReaderState.Loading, Resources.LogbookStateLoading, null);

            // read newest message index
            var newestMessageIndex = this.ReadIndexValue(new IndexId(this.LogbookIndex, 2));

            if (newestMessageIndex == null)
            {
                subscriber.OnStateChanged(
                    LogbookReaderState.Error, Resources.LogbookStateError, ConvertByteArrayToImage(Resources.message_abort_16x16));
                this.tracing.LeaveMethod();
                return logbook;
            }

            // Subindex 2 holds the newest message subindex. Convert.ToByte throws above 255.
            var index = Convert.ToByte(newestMessageIndex, CultureInfo.InvariantCulture);
            // Zero means the device has no message yet, so this counts as success with an empty
            // logbook.
            if (index == 0)
            {
                subscriber.OnStateChanged(LogbookReaderState.Success, Resources.LogbookStateSuccess, null);
                subscriber.OnProgressChanged(1, 1);
                this.tracing.LeaveMethod();
                return logbook;
            }
            else
            {
                this.tracing.Info("Reading logbook: newest message: {0}", index);
            }

            // read number of messages
            var numberOfMessagesObj = this.ReadIndexValue(new IndexId(this.LogbookIndex, 0));
            if (numberOfMessagesObj == null)
            {
                subscriber.OnStateChanged(
                    LogbookReaderState.Error,
                    Resources.LogbookStateError,
                    ConvertByteArrayToImage(Resources.message_abort_16x16));
                this.tracing.LeaveMethod();
                return logbook;
            }

            var numberOfMessages = Convert.ToByte(numberOfMessagesObj, CultureInfo.InvariantCulture);
            this.tracing.Info("Reading logbook: number of messages: {0}", numberOfMessages);
            // Subindex 0 is the highest subindex in use; messages start at subindex 6, so a value
            // below 6 means no messages.
            if (numberOfMessages < 6)
            {
                subscriber.OnStateChanged(LogbookReaderState.Success, Resources.LogbookStateSuccess, null);
                subscriber.OnProgressChanged(1, 1);
                this.tracing.LeaveMethod();
                return logbook;
            }
            
            if (this.maxmimumMessages == 0)
            {
                this.maxmimumMessages = (byte)(numberOfMessages - 5);
            }

            int currentIndex;
            int newestMessageCount;

            // calculate range, since messages can be deleted their index can be large than the max
            if (numberOfMessages > index)
            {
                // When the highest used subindex is above the newest one, the ring has wrapped:
                // the read starts just after the newest and walks through all maximum slots. For
                // example, newest 10, highest 30, maximum 25: the read goes 11 to 30, then 6 to
                // 10.
                currentIndex = index + 1;
                newestMessageCount = this.maxmimumMessages;
            }
            else
            {
                // Not wrapped: read from 6 up to the newest, so newest 10 gives 5 messages,
                // subindices 6 to 10.
                currentIndex = 6;
                newestMessageCount = index - 5;
            }

            var culture = Thread.CurrentThread.CurrentUICulture;
            for (var messageCounter = 0; messageCounter < newestMessageCount; messageCounter++)
            {
                if (this.abortPending)
                {
                    subscriber.OnStateChanged(
                        LogbookReaderState.Aborted,
                        Resources.LogbookStateAborted,
                        ConvertByteArrayToImage(Resources.message_abort_16x16));
                    subscriber.OnProgressChanged(messageCounter, messageCounter);
                    this.tracing.LeaveMethod();
                    return logbook;
                }

                // read diagnosis message from device
                var messageObj = this.ReadIndexValue(new IndexId(this.LogbookIndex, currentIndex)) as byte[];
                this.tracing.Info("Reading logbook: message ({0}): {1}", messageCounter, messageObj);

                // Zero-filled slots are skipped without error, but a failed read ends the run with
                // an Error state and keeps what was already read.
                if (messageObj != null)
                {
                    if (!IsMessageEmpty(messageObj))
                    {
                        var item = this.CreateLogbookItem(this, messageObj, this.Device, culture);
                        logbook.AddItem(item);

                        // notify the subscriber that one logbook item has been read
                        subscriber.OnItemRead(item);

                        this.tracing.Info(
                            "Logbook entry read subindex: {0} - {1}", currentIndex, item);
                    }
                    else
                    {
                        this.tracing.Info("Logbook entry read subindex: {0} - message value empty", currentIndex);
                    }
                }
                else
                {
                    subscriber.OnStateChanged(
                        LogbookReaderState.Error,
                        Resources.LogbookStateError,
                        ConvertByteArrayToImage(Resources.message_abort_16x16));
                    subscriber.OnProgressChanged(messageCounter, messageCounter);
                    this.tracing.LeaveMethod();
                    return logbook;
                }

                subscriber.OnProgressChanged(newestMessageCount, messageCounter + 1);
                currentIndex++;
                // Message subindices run from 6 to maximum+5, then wrap back to 6.
                if (currentIndex >= this.maxmimumMessages + 6)
                {
                    // overlap to 6
                    currentIndex = 6;
                }
            }

            subscriber.OnProgressChanged(newestMessageCount, newestMessageCount);
            subscriber.OnStateChanged(LogbookReaderState.Success, Resources.LogbookStateSuccess, null);

            this.tracing.LeaveMethod(logbook);
            return logbook;
        }

        /// <summary>
        /// Gets the logbook column info.
        /// </summary>
        public ReadOnlyCollection<LogbookColumn> LogbookColumns
        {
            get
            {
                // A fresh logbook is built only to supply the column set.
                return this.CreateLogbook().Columns;
            }
        }

        /// <summary>
        /// Aborts the reading process.
        /// </summary>
        public void Abort()
        {
            this.abortPending = true;
        }

        /// <summary>
        /// Converts the data to a logbook item.
        /// </summary>
        /// <param name="data">Previous read logbook entry.</param>
        /// <returns>Null when unable to convert, otherwise the logbook item..</returns>
        public ILogbookItem ConvertToLogbookItem(object data)
        {
            var messageRaw = data as byte[];
            if (messageRaw == null)
            {
                return null;
            }

            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Decoding failures, such as a buffer shorter than 16 bytes, are logged and turned
                // into null.
                return this.CreateLogbookItem(this, messageRaw, this.Device, culture);
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Failure at converting data to logbook item", ex);
                return null;
            }
        }
        #endregion

        #region Logbook deleting
        /// <summary>
        /// Gets a value indicating whether the logbook is deletable.
        /// </summary>
        public bool CanDeleteLogbook
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Deletes the logbook entries from device.
        /// </summary>
        /// <returns>
        /// Result.
        /// </returns>
        public IResult<bool> DeleteLogbook()
        {
            // Subindex 3 is written with 0 to clear the device logbook.
            var parameter = this.ParameterManager.GetParameter(this.Device, new IndexId(this.LogbookIndex, 3));
            if (parameter == null)
            {
                return new Result<bool>(false, "Logbook parameter not found!");
            }

            var deleteResult = this.ParameterManager.Parse(parameter, "0");
            if (!deleteResult.Successful)
            {
                return new Result<bool>(false, deleteResult.Message);
            }

            var writeResult = this.ParameterManager.Write(deleteResult.Value);
            return new Result<bool>(!writeResult.HasError, writeResult.Error);
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Gets the index of the logbook.
        /// </summary>
        protected virtual int LogbookIndex
        {
            get
            {
                return 0x10F3;
            }
        }

        /// <summary>
        /// Creates a new instance of an ILogbookItem implementation.
        /// </summary>
        /// <param name="logbookReader">The logbook reader.</param>
        /// <param name="diagnosisMessage">Raw diagnosis message.</param>
        /// <param name="context">Device context.</param>
        /// <param name="culture">Device culture.</param>
        /// <returns>New <see cref="ILogbookItem"/> instance.</returns>
        protected virtual ILogbookItem CreateLogbookItem(
            LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
        {
            return new LogbookItemEtherCAT(logbookReader, diagnosisMessage, context, culture);
        }

        /// <summary>
        /// Creates a new instance of an ILogbook implementation.
        /// </summary>
        /// <returns>New <see cref="LogbookBase"/> instance.</returns>
        protected virtual ILogbook CreateLogbook()
        {
            return new LogbookEtherCAT();
        }

        /// <summary>
        /// Reads the index value.
        /// </summary>
        /// <param name="indexId">Parameter Id.</param>
        /// <returns>Null when failed; otherwise the requested object.</returns>
        private object ReadIndexValue(IndexId indexId)
        {
            this.tracing.EnterMethod(indexId);
            var parameter = this.ParameterManager.GetParameter(this.Device, indexId);
            if (parameter == null)
            {
                // Subindices not known to the parameter manager are read straight over the bus.
                return this.ReadDirectIndexValue(indexId);
            }

            var readResult = this.ParameterManager.Read(parameter);
            if (readResult.HasError)
            {
                this.tracing.Warn("Logbook parameter read error: {0}", indexId);
                // Read errors return null, and Read turns this into its Error state.
                return null;
            }

            var result = readResult.ParameterValue.DeviceValue;
            this.tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads the index value using the <see cref="ParameterCommunication"/> service.
        /// Do not use this method when the parameter is known to the system (i.e. use 
        /// <see cref="ParameterManager" /> instead).
        /// </summary>
        /// <param name="indexId">Parameter Id.</param>
        /// <returns>Null when failed; otherwise the requested object.</returns>
        private object ReadDirectIndexValue(IndexId indexId)
        {
            this.tracing.EnterMethod(indexId);
            object result = null;
            // Subindices 0 to 4 are read as a byte, 5 as an unsigned 32-bit value, and from 6 on
            // as raw message bytes.
            switch (indexId.SubIndex)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    {
                        var byteValue = this.ParameterCommunication.ReadByte(this.Device, indexId);
                        if (byteValue.ErrorObject == null)
                        {
                            result = byteValue.ResultObject;
                        }
                    }

                    break;

                case 5:
                    {
                        var dwordValue = this.ParameterCommunication.ReadUInt(this.Device, indexId);
                        if (dwordValue.ErrorObject == null)
                        {
                            result = dwordValue.ResultObject;
                        }
                    }

                    break;

                default:
                    {
                        var bytesValue = this.ParameterCommunication.ReadByteArray(this.Device, indexId);
                        if (bytesValue.ErrorObject == null)
                        {
                            result = bytesValue.ResultObject;
                        }
                    }

                    break;
            }

            this.tracing.LeaveMethod(result);
            return result;
        }

        /// <summary>
        /// Reads the maximal number of logbook entries.
        /// </summary>
        private void ReadMaximumMessages()
        {
            this.tracing.EnterMethod();
            var parameter = this.ParameterManager.GetParameter(this.Device, new IndexId(this.LogbookIndex, 1));
            if (parameter == null)
            {
                this.maxmimumMessages = 0;
                return;
            }

            var readResult = this.ParameterManager.Read(parameter);
            if (readResult.HasError)
            {
                this.maxmimumMessages = 0;
                return;
            }

            // Unboxing to byte throws when the device value is boxed as any other type.
            this.maxmimumMessages = (byte)readResult.ParameterValue.DeviceValue;
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Determines whether the parameter value has default value.
        /// </summary>
        /// <param name="messsageValue">Value to check.</param>
        /// <returns>True when message contains default data; otherwise false.</returns>
        private static bool IsMessageEmpty(IEnumerable<byte> messsageValue)
        {
            // An empty array also counts as empty.
            var result = true;

            foreach (var bt in messsageValue)
            {
                if (bt != 0)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the byte array to bitmap.
        /// </summary>
        /// <param name="byteArray">Encoded image data.</param>
        /// <returns>The decoded image.</returns>
        private static Image ConvertByteArrayToImage(byte[] byteArray)
        {
            // The image is copied from the stream while it is still open, so the copy stays usable
            // after the stream is closed.
            using (var memoryStream = new System.IO.MemoryStream(byteArray))
            using (var image = Image.FromStream(memoryStream))
            {
                return new Bitmap(image);
            }
        }
        
        #endregion
    }
}
