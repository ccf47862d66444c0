/*
 * Reads a device's diagnosis logbook, a ring buffer held in subindices of one object index
 * (LogbookIndex). Subindex 0 gives the highest subindex in use, 1 the slot count, 2 the newest
 * message, and messages start at subindex 6. Read fixes the starting slot and the number of slots,
 * then walks them with wrap-around, turning each non-zero message into an item through the virtual
 * factories. It reports state, items and progress to the subscriber along the way. Values come
 * from ParameterManager when the parameter is described, else from a direct typed read chosen by
 * subindex. Abort only raises a flag that Read checks before each message, and DeleteLogbook
 * writes 0 to subindex 3.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.SystemFacade;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary.Logbook
{

/// <summary>
///     Reader strategy for EtherCAT logbook
/// </summary>
[StrategyComponent]
public class LogbookReaderEtherCAT : ILogbookStrategy
{
    /// <summary>
    ///     Tracing
    /// </summary>
    private readonly ITracing tracing;

    /// <summary>
    ///     Max message count
    /// </summary>
    private byte maxmimumMessages;

    /// <summary>
    /// Set by Abort and checked once per message in Read. Read clears it on entry, so an Abort
    /// issued before Read starts has no effect.
    /// </summary>
    private bool abortPending;

    /// <summary>
    ///     Default constructor
    /// </summary>
    public LogbookReaderEtherCAT()
    {
        this.tracing = SystemManager.GetTracing(this);
    }

    #region Dependencies

    /// <summary>
    ///     Gets or sets the ParameterCommunication dependency.
    /// </summary>
    [Dependency]
    public IParameterCommunication ParameterCommunication { get; set; }

    /// <summary>
    ///     ParameterManager
    /// </summary>
    [Dependency]
    public IParameterManager ParameterManager { get; set; }

    /// <summary>
    ///     LxdDescriptionManager
    /// </summary>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }
    #endregion Dependencies

    #region Implementation of ILogbookReader

    /// <summary>
    ///     Device
    /// </summary>
    public IDevice Device { get; set; }

    /// <summary>
    ///     Reads the logbook content into logbook
    /// </summary>
    /// <param name="subscriber">Subscriber</param>
    /// <returns>Logbook</returns>
    public ILogbook Read(ILogbookReaderObserver subscriber)
    {
        this.tracing.EnterMethod();

        this.abortPending = false;

        // Overrides of CreateLogbook must return a LogbookEtherCAT or a derived type, because this
        // cast yields null otherwise and AddItem below depends on it.
        var logbook = this.CreateLogbook() as LogbookEtherCAT;
        subscriber.OnStateChanged(LogbookReaderState.Initializing, Resources.LogbookStateInitialize);
        // Must run before the loop: the maximum message count sizes the wrap-around read and the
        // wrap point of the ring buffer. When the parameter is missing or unreadable, the count of
        // message subindices in use is taken below.
        this.ReadMaximumMessages();

        subscriber.OnStateChanged(LogbookReaderState.Loading, Resources.LogbookStateLoading);
        // 1. read newest message (subindex 2)
        var value = this.ReadIndexValue(new IndexId(this.LogbookIndex, 2));
        // Without the newest-message subindex the ring cannot be positioned, so Read reports Error
        // and returns the still-empty logbook.
        if (value == null)
        {
            subscriber.OnStateChanged(LogbookReaderState.Error, Resources.LogbookStateError, Resources.message_abbort_16x16);
            this.tracing.LeaveMethod();
            return logbook;
        }

        var newestMessage = Convert.ToByte(value, CultureInfo.InvariantCulture);
        // A newest-message value of 0 means nothing has been logged, reported as success with full
        // progress.
        if (newestMessage == 0)
        {
            // no logbook messages exists
            subscriber.OnStateChanged(LogbookReaderState.Success, Resources.LogbookStateSuccess);
            subscriber.OnProgressChanged(1, 1);
            this.tracing.LeaveMethod();
            return logbook;
        }

        this.tracing.Info("Reading logbook: newest message: {0}", newestMessage);

        // 2. read message count (subindex 0)
        value = this.ReadIndexValue(new IndexId(this.LogbookIndex, 0));
        if (value == null)
        {
            subscriber.OnStateChanged(LogbookReaderState.Error, Resources.LogbookStateError, Resources.message_abbort_16x16);
            this.tracing.LeaveMethod();
            return logbook;
        }

        var messageCount = Convert.ToByte(value, CultureInfo.InvariantCulture);

        this.tracing.Info("Reading logbook: number of messages: {0}", messageCount);

        // Subindices 0 to 5 are header entries and messages start at 6, so a value under 6 means
        // no message slot is in use. A value of 6 gives exactly one slot.
        if (messageCount < 6)
        {
            // no logbook messages exists
            subscriber.OnStateChanged(LogbookReaderState.Success, Resources.LogbookStateSuccess);
            subscriber.OnProgressChanged(1, 1);
            this.tracing.LeaveMethod();
            return logbook;
        }

        // Fallback when subindex 1 was missing or unreadable: a count of 69 gives 64 slots,
        // subindices 6 to 69.
        if (this.maxmimumMessages == 0)
        {
            this.maxmimumMessages = (byte)(messageCount - 5);
        }

        int messageId;
        int logbookItemCount;
        // When the count exceeds the newest subindex, reading starts just after the newest and
        // covers every slot with wrap-around. For example, newest 10, count 69 and 64 slots read
        // 11 to 69, then 6 to 10. Otherwise it reads from 6 up to the newest: newest 20 and count
        // 20 give 15 reads, subindices 6 to 20.
        if (messageCount > newestMessage)
        {
            messageId = newestMessage + 1;
            logbookItemCount = this.maxmimumMessages;
        }
        else
        {
            messageId = 6;
            logbookItemCount = newestMessage - 5;
        }

        // Captured once so every item in this read is built with the same UI culture.
        var currentUiCulture = Thread.CurrentThread.CurrentUICulture;
        for (var index = 0; index < logbookItemCount; index++)
        {
            // On abort, progress is reported as index of index, so the bar shows the slots read so
            // far as complete.
            if (this.abortPending)
            {
                subscriber.OnStateChanged(LogbookReaderState.Aborted, Resources.LogbookStateAborted, Resources.message_abbort_16x16);
                subscriber.OnProgressChanged(index, index);
                this.tracing.LeaveMethod();
                return logbook;
            }

            // 3. read message content of actual index
            var rawmessage = this.ReadIndexValue(new IndexId(this.LogbookIndex, messageId)) as byte[];
            this.tracing.Info("Reading logbook: message ({0}): {1}", index, rawmessage);
            if (rawmessage != null)
            {
                // An all-zero slot is skipped without an item but still counts toward progress.
                if (!IsMessageEmpty(rawmessage))
                {
                    var logbookItem = this.CreateLogbookItem(this, rawmessage, this.Device, currentUiCulture);
                    logbook.AddItem(logbookItem);
                    subscriber.OnItemRead(logbookItem);
                    this.tracing.Info("Logbook entry read subindex: {0} - {1}", messageId, logbookItem);
                }
                else
                {
                    this.tracing.Info("Logbook entry read subindex: {0} - message value empty", messageId);
                }
            }
            else
            {
                // One failed slot read stops the whole read with Error. Items already added stay
                // in the returned logbook.
                subscriber.OnStateChanged(LogbookReaderState.Error, Resources.LogbookStateError, Resources.message_abbort_16x16);
                subscriber.OnProgressChanged(index, index);
                this.tracing.LeaveMethod();
                return logbook;
            }

            // 4. update progress
            subscriber.OnProgressChanged(logbookItemCount, index + 1);

            // 5. increment message index
            messageId++;

            // Wraps after the last slot, subindex maxmimumMessages + 5, back to the first message
            // slot 6. With 64 slots, the subindex after 69 is 6.
            if (messageId >= this.maxmimumMessages + 6)
            {
                messageId = 6;
            }
        }

        // 6. set progress to done
        subscriber.OnProgressChanged(logbookItemCount, logbookItemCount);

        subscriber.OnStateChanged(LogbookReaderState.Success, Resources.LogbookStateSuccess);
        this.tracing.LeaveMethod(logbook);
        return logbook;
    }

    /// <summary>
    ///     Logbook columns
    /// </summary>
    public ReadOnlyCollection<LogbookColumn> LogbookColumns => this.CreateLogbook().Columns;

    /// <summary>
    /// Only raises the flag, so the running Read stops before its next message read rather than at
    /// once.
    /// </summary>
    public void Abort()
    {
        this.abortPending = true;
    }

    /// <summary>
    ///     Converts diagnosis message to logbook
    /// </summary>
    /// <param name="data">Diagnosis message data</param>
    /// <returns>Logbook item</returns>
    public ILogbookItem ConvertToLogbookItem(object data)
    {
        // Returns null both for data that is not a byte array and, below, for data whose item
        // construction throws, so callers cannot tell the two apart.
        if (!(data is byte[] messageData))
        {
            return null;
        }

        var currentUiCulture = Thread.CurrentThread.CurrentUICulture;

        try
        {
            return this.CreateLogbookItem(this, messageData, this.Device, currentUiCulture);
        }
        catch (Exception ex)
        {
            this.tracing.Exception("Failure at converting data to logbook item", ex);
            return null;
        }
    }

    /// <summary>
    /// Determines if its possible to delete logbook journal on drive
    /// </summary>
    public bool CanDeleteLogbook => true;

    /// <summary>
    /// Delete logbook journal on drive
    /// </summary>
    /// <returns>Succeeded flag</returns>
    public IResult<bool> DeleteLogbook()
    {
        // Unlike reading, deleting has no direct-communication fallback. Without a described
        // parameter at subindex 3 it fails with a message.
        var deleteParameter = this.ParameterManager.GetParameter(this.Device, new IndexId(this.LogbookIndex, 3));
        if (deleteParameter == null)
        {
            return new Result<bool>(false, "Logbook parameter not found!");
        }

        var parseResult = this.ParameterManager.Parse(deleteParameter, "0");
        if (!parseResult.Successful)
        {
            return new Result<bool>(false, parseResult.Message);
        }

        var writeResult = this.ParameterManager.Write(parseResult.Value);
        // Success is the inverse of the write's error flag, and the write error is passed along as
        // the result's error.
        return new Result<bool>(!writeResult.HasError, writeResult.Error);
    }

    #endregion Implementation of ILogbookReader

    /// <summary>
    ///     Logbook index for EtherCAT devices
    /// </summary>
    protected virtual int LogbookIndex => 0x10F3;

    /// <summary>
    ///     Creates Logbook item instance.
    /// </summary>
    /// <param name="logbookReader">Logbook reader strategy</param>
    /// <param name="diagnosisMessage">Diagnosis message data set</param>
    /// <param name="context">Device in context</param>
    /// <param name="culture">Culture</param>
    /// <returns>Logbook item instance</returns>
    protected virtual ILogbookItem CreateLogbookItem(LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
    {
        // Virtual so that derived readers can supply their own item type for the same raw message
        // bytes.
        return new LogbookItemEtherCAT(logbookReader, diagnosisMessage, context, culture);
    }

    /// <summary>
    ///     Creates Logbook instance.
    /// </summary>
    /// <returns>Logbook instance</returns>
    protected virtual ILogbook CreateLogbook()
    {
        return new LogbookEtherCAT();
    }

    /// <summary>
    ///     Reads value from device chache
    /// </summary>
    /// <param name="indexId">Index id</param>
    /// <returns>Value or null if no value read</returns>
    private object ReadIndexValue(IndexId indexId)
    {
        // Tries the described parameter first and drops to a direct device read only when the
        // parameter manager has no entry for this subindex.
        this.tracing.EnterMethod(indexId);
        var parameter = this.ParameterManager.GetParameter(this.Device, indexId);
        if (parameter == null)
        {
            return this.ReadDirectIndexValue(indexId);
        }

        var result = this.ParameterManager.Read(parameter);
        if (result.HasError)
        {
            this.tracing.Warn("Logbook parameter read error: {0}", indexId);
            return null;
        }

        // Returns the raw device value rather than a formatted one, which Read then converts with
        // Convert.ToByte or casts to byte[].
        var resultValue = result.ParameterValue.DeviceValue;
        this.tracing.LeaveMethod(resultValue);
        return resultValue;
    }

    private object ReadDirectIndexValue(IndexId indexId)
    {
        this.tracing.EnterMethod(indexId);
        object result = null;
        // The read type follows the subindex: 0 to 4 are read as a byte, 5 as an unsigned 32-bit
        // value, and 6 and above, the message slots, as byte arrays. Any communication error
        // yields null.
        switch (indexId.SubIndex)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                var byteResult = this.ParameterCommunication.ReadByte(this.Device, indexId);
                if (byteResult.ErrorObject == null)
                {
                    result = byteResult.ResultObject;
                }
                break;
            case 5:
                var uint32Result = this.ParameterCommunication.ReadUInt(this.Device, indexId);
                if (uint32Result.ErrorObject == null)
                {
                    result = uint32Result.ResultObject;
                }
                break;
            default:
                var byteArrayResult = this.ParameterCommunication.ReadByteArray(this.Device, indexId);
                if (byteArrayResult.ErrorObject == null)
                {
                    result = byteArrayResult.ResultObject;
                }
                break;
        }
        this.tracing.LeaveMethod(result);
        return result;
    }

    /// <summary>
    /// Stores 0 when the parameter is undescribed or unreadable. Read treats 0 as "derive the slot
    /// count from subindex 0".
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

        var result = this.ParameterManager.Read(parameter);
        if (result.HasError)
        {
            this.maxmimumMessages = 0;
            return;
        }

        // Unboxing with (byte) needs the device value to be a boxed byte; any other boxed type
        // throws InvalidCastException.
        this.maxmimumMessages = (byte)result.ParameterValue.DeviceValue;
        this.tracing.LeaveMethod();
    }

    /// <summary>
    /// True for an empty array as well as for one whose bytes are all zero. It stops at the first
    /// non-zero byte.
    /// </summary>
    private static bool IsMessageEmpty(IEnumerable<byte> messsageValue)
    {
        var isMessageEmpty = true;
        foreach (var messageByte in messsageValue)
        {
            if (messageByte != 0)
            {
                isMessageEmpty = false;
                break;
            }
        }
        return isMessageEmpty;
    }
}

}
