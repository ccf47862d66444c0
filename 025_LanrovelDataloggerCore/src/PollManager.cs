/*
 * Polls one device's channel parameters on a background thread and buffers timestamped samples per
 * channel until a record duration has passed, for other threads to drain with DequeueData. The
 * configuring Start builds a PollingResource per channel, and the parameterless Start picks one of
 * three thread bodies from trigger source 1. ReadForceTrigger samples at once and reports channel
 * error states through ChannelErrorStatusChanged. ReadPositiveTrigger waits for the trigger edge
 * and then the delay. ReadNegativeTrigger keeps a rolling pre-queue so that UpdateQueues can move
 * samples from before the trigger into the main queues. Each main queue is filled by the polling
 * thread and drained by DequeueData under that channel's MainQueueLock, and Stop takes the
 * parameters offline and aborts the thread through the CancelPolling setter.
 */
#region

using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

#endregion

namespace Lanrovel.Datalogger.Core
{
    public sealed class PollManager
    {
        /// <summary>
        /// Error code of a failed read that makes ReadPositiveTrigger return without calling Stop,
        /// and that keeps ReadNegativeTrigger polling when any failing read in a pass carries it.
        /// </summary>
        private const int BusyErrorCode = 13;

        /// <summary>
        /// Backing field for CancelPolling; the sampling loops write it directly so the current
        /// pass finishes and the loop ends at its while check, instead of aborting the thread
        /// mid-pass through the property setter.
        /// </summary>
        private bool cancelPolling;
        /// <summary>
        /// Edge-trigger arming flag kept across IsTriggerConditionFulfilled calls; only the
        /// configuring Start resets it, so a parameterless restart keeps whatever state it had.
        /// </summary>
        private bool firstTriggerValueFound;
        /// <summary>
        /// Value from the first trigger read for BothEdges; later reads are compared against it and
        /// it is not updated afterwards. Only the configuring Start resets it.
        /// </summary>
        private double? oldTriggerValue;
        /// <summary>
        /// Per-channel polling state, replaced on each configuring Start; a channel listed twice
        /// keeps a single entry because the indexer overwrites.
        /// </summary>
        private Dictionary<IChannel, PollingResource> queueDictionary;
        private Thread pollingThread;
        private ITimingSpecifications timingSpecifications;
        private ITriggerSpecifications triggerSpecifications;
        private ISession session;
        private bool isScaleTypeTime;

        private PollManager()
        {
        }

        /// <summary>
        /// Used by PollManagers.Create; the configuring Start must still run before the
        /// parameterless Start does anything.
        /// </summary>
        internal PollManager(string deviceName, string deviceId, IDeviceIdentity deviceReferenceId, ISession session)
        {
            this.deviceName = deviceName;
            this.deviceId = deviceId;
            this.deviceReferenceId = deviceReferenceId;
            this.session = session;
        }

        private string deviceId = string.Empty;
        private string deviceName = string.Empty;
        /// <summary>
        /// Volatile because the polling thread writes it while other threads read it through
        /// IsReadyToDequeue; ReadNegativeTrigger sets it false until its trigger fires, and the
        /// other loops set it true.
        /// </summary>
        private volatile bool isReadyToDequeue = true;

        /// <summary>
        /// Raised on the polling thread once per ReadForceTrigger pass, with an error flag and
        /// message keyed by channel number.
        /// </summary>
        public event EventHandler<ChannelStatusEventArgs> ChannelErrorStatusChanged;

        public bool IsPollingActive
        {
            get
            {
                return pollingThread != null && pollingThread.IsAlive;
            }
        }

        private bool CancelPolling
        {
            get
            {
                return cancelPolling;
            }

            set
            {
                cancelPolling = value;
                // Assigning true aborts pollingThread, which is the calling thread itself when
                // polling code sets it; assigning false, as Start does, only clears the flag.
                if (value)
                {
                    pollingThread.Abort();
                }
            }
        }

        public string DeviceId
        {
            get
            {
                return deviceId;
            }
        }

        private long ActualTriggerDelayms
        {
            get
            {
                // Trigger delay in ms as a percentage of ten time bases: TimeBaseMicroseconds
                // 100000 gives 100 ms × 10 = 1000 ms, and TriggerDelay -20 then gives -200. For
                // edge triggers, Start runs ReadNegativeTrigger on a negative result.
                return Convert.ToInt64(timingSpecifications.CurrentRecordData.TimeBaseMicroseconds / 1000D * 10 * triggerSpecifications.TriggerDelay / 100);
            }
        }

        private long RecordTimeMicroseconds
        {
            get
            {
                // With a time scale the record length is the fixed product 2700000 × 1000 × 2 =
                // 5,400,000,000 µs (5400 s); otherwise it is ten time bases, so 100000 µs gives
                // 1,000,000 µs.
                if (isScaleTypeTime)
                {
                    return 2700000L * 1000 * 2;
                }

                return Convert.ToInt64(timingSpecifications.CurrentRecordData.TimeBaseMicroseconds * 10);
            }
        }

        /// <summary>
        /// Whether each parameter's previous ReadForceTrigger read failed, so its first good read
        /// afterwards is reported as cleared; emptied each time ReadForceTrigger begins.
        /// </summary>
        private readonly Dictionary<IParameter, bool> IsErrorInReading = new Dictionary<IParameter, bool>();
        public bool IsReadyToDequeue
        {
            get { return isReadyToDequeue; }
        }

        // ReSharper disable once ConvertToAutoProperty
        public object DeviceReferenceId
        {
            get { return deviceReferenceId; }
        }

        private IDeviceIdentity deviceReferenceId;
        private bool isConfigured;
        /// <summary>
        /// Set only by ReadForceTrigger when the record time is reached, and reset by the
        /// parameterless Start.
        /// </summary>
        private bool isMeasurementFinished;

        public bool IsMeasurementFinished
        {
            get { return isMeasurementFinished; }

        }

        /// <summary>
        /// Reads the variable of trigger source 1 once and reports whether its edge rule is met on
        /// this call; edge state lives in firstTriggerValueFound and oldTriggerValue, so callers
        /// poll it repeatedly. With no variable, or with a bit number outside -1 to 31, it returns
        /// fulfilled at once and TriggerTime keeps its default.
        /// </summary>
        private TriggerCondition IsTriggerConditionFulfilled()
        {
            var triggerCondition = new TriggerCondition();
            triggerCondition.TriggerParameter = null;

            ITriggerSource source = triggerSpecifications.GetTriggerSource(1);
            if (source.Variable != null)
            {
                triggerCondition.TriggerParameter = session.GetSystemService<IDeviceOperations>().GetAssociatedParameter(source.Variable);
                // A read that reports an error message sets CancelPolling, and the setter aborts
                // the polling thread.
                if (!string.IsNullOrEmpty(session.GetSystemService<ICommunicationService>().ReadParameter(source.Variable.DeviceName, source.Variable.DeviceSystemName, source.Variable.DeviceReferenceId, triggerCondition.TriggerParameter).ErrorMessage))
                {
                    CancelPolling = true;
                    triggerCondition.IsTriggerFulfilled = false;
                    return triggerCondition;
                }

                if (triggerCondition.TriggerParameter != null)
                {
                    if (triggerCondition.TriggerParameter.Value != null)
                    {
                        double currentTriggerValue;
                        // BitNumber -1, or a variable without bit meaning, uses the whole value;
                        // otherwise Utility.GetBitValue takes the numbered bit (0 to 31) of the
                        // value converted to UInt32.
                        if (!source.Variable.IsBitMeaning || source.Variable.BitNumber == -1)
                        {
                            currentTriggerValue = Convert.ToDouble(triggerCondition.TriggerParameter.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (source.Variable.BitNumber <= 31 && source.Variable.BitNumber > -1)
                            {
                                currentTriggerValue = Utility.GetBitValue(Convert.ToUInt32(triggerCondition.TriggerParameter.Value, System.Globalization.CultureInfo.InvariantCulture),
                                    Convert.ToInt32(source.Variable.BitNumber, System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                triggerCondition.IsTriggerFulfilled = true;
                                return triggerCondition;
                            }
                        }

                        // min and max show which side of TriggerValueIntern the current value lies
                        // on; Equals is exact, so a value equal to the trigger value matches both
                        // comparisons.
                        double triggerValue = source.TriggerValueIntern;
                        double min = Math.Min(currentTriggerValue, triggerValue);
                        double max = Math.Max(currentTriggerValue, triggerValue);

                        switch (source.TriggerEdge)
                        {
                            // The fulfilled check runs before arming, so one call can arm or fire
                            // but not both. Arming needs a read at or above the trigger value, and
                            // firing then needs a later read strictly below it: with trigger 5,
                            // reads 6 then 4 fire on the 4.
                            case TriggerEdge.RisingEdge:
                            {
                                if (firstTriggerValueFound)
                                {
                                    if (max.Equals(triggerValue) && !min.Equals(triggerValue))
                                    {
                                        triggerCondition.IsTriggerFulfilled = true;
                                    }
                                }

                                if (!firstTriggerValueFound)
                                {
                                    if (max.Equals(currentTriggerValue))
                                    {
                                        firstTriggerValueFound = true;
                                    }
                                }

                                break;
                            }

                            // Arming needs a read at or below the trigger value, and firing then
                            // needs a later read strictly above it: with trigger 5, reads 3 then 7
                            // fire on the 7.
                            case TriggerEdge.FallingEdge:
                            {
                                if (firstTriggerValueFound)
                                {
                                    if (max.Equals(currentTriggerValue) && !min.Equals(currentTriggerValue))
                                    {
                                        triggerCondition.IsTriggerFulfilled = true;
                                    }
                                }

                                if (!firstTriggerValueFound)
                                {
                                    if (min.Equals(currentTriggerValue))
                                    {
                                        firstTriggerValueFound = true;
                                    }
                                }

                                break;
                            }

                            // The first read is only stored, and any later read that differs from
                            // it fires: reads 2, 2, 3 fire on the 3.
                            case TriggerEdge.BothEdges:
                            {
                                if (oldTriggerValue.HasValue)
                                {
                                    if (!oldTriggerValue.Value.Equals(currentTriggerValue))
                                    {
                                        triggerCondition.IsTriggerFulfilled = true;
                                    }
                                }
                                else
                                {
                                    oldTriggerValue = currentTriggerValue;
                                }

                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A trigger variable with no associated parameter cancels polling, which
                    // aborts the thread.
                    CancelPolling = true;
                }
            }
            else
            {
                triggerCondition.IsTriggerFulfilled = true;
                return triggerCondition;
            }

            if (triggerCondition.IsTriggerFulfilled)
            {
                // The trigger parameter's read timestamp becomes the trigger time that
                // ReadNegativeTrigger uses to place its pre-trigger window.
                triggerCondition.TriggerTime = triggerCondition.TriggerParameter.Timestamp;
            }

            return triggerCondition;
        }

        /// <summary>
        /// Thread body for edge triggers with zero or positive delay. It checks the trigger
        /// condition in a loop with no pause, waits out the delay, then samples every channel into
        /// its main queue until the record time passes. Dequeue is enabled from the start because
        /// nothing is collected before the trigger.
        /// </summary>
        private void ReadPositiveTrigger()
        {
            long triggerDelayms = ActualTriggerDelayms;
            double sampleRatems = timingSpecifications.CurrentRecordData.SampleRateMicroseconds / 1000.0;

            List<IParameter> parameters = GetParameterList();

            // Enable dequeue
            isReadyToDequeue = true;

            TriggerCondition triggerCondition = IsTriggerConditionFulfilled();
            IParameter triggerParameter = triggerCondition.TriggerParameter;

            while (!triggerCondition.IsTriggerFulfilled)
            {
                if (CancelPolling)
                {
                    if (!IsParameterPresent(triggerParameter, parameters))
                    {
                        // Stop only covers GetParameterList, so the trigger parameter is set
                        // offline separately when no channel parameter has the same Code and
                        // SubCode.
                        session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, new List<IParameter>(new[] { triggerParameter }).AsReadOnly());
                    }

                    Stop();
                    return;
                }

                triggerCondition = IsTriggerConditionFulfilled();
                triggerParameter = triggerCondition.TriggerParameter;
            }

            if (triggerParameter != null && !IsParameterPresent(triggerParameter, parameters))
            {
                session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, new List<IParameter>(new[] { triggerParameter }).AsReadOnly());
            }

            // With a 200 ms delay, sampling starts about 200 ms after the trigger; a zero delay
            // sleeps 0.
            if (triggerSpecifications.GetTriggerSource(1).TriggerType != TriggerType.ForceTrigger)
            {
                Thread.Sleep(Convert.ToInt32(triggerDelayms));
            }

            do
            {
                Dictionary<IParameter, ErrorInfo> errorInfos = session.GetSystemService<ICommunicationService>().ReadParameters(deviceName, deviceId, deviceReferenceId, parameters.AsReadOnly());
                foreach (IParameter key in errorInfos.Keys)
                {
                    ErrorInfo errorInfo = null;
                    if (errorInfos.ContainsKey(key))
                    {
                        errorInfos.TryGetValue(key, out errorInfo);
                    }

                    // Any failed read ends sampling: the busy code returns at once, and other
                    // errors go through Stop.
                    if (!string.IsNullOrEmpty(errorInfo.ErrorMessage))
                    {
                        if (errorInfo.ErrorCode == BusyErrorCode)
                        {
                            return;
                        }

                        Stop();
                        return;
                    }
                }

                foreach (var q in queueDictionary)
                {
                    bool isMeasurementEndReached = false;

                    IParameter parameter = q.Value.Parameter;

                    // The first pass records each channel's start timestamp and enqueues with span
                    // 0; later passes compare the elapsed µs against RecordTimeMicroseconds.
                    if (q.Value.FirstReadTimeStamp.HasValue)
                    {
                        isMeasurementEndReached = (parameter.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000 > RecordTimeMicroseconds;
                    }
                    else
                    {
                        q.Value.FirstReadTimeStamp = parameter.Timestamp;
                    }

                    if (isMeasurementEndReached)
                    {
                        // The field, not the property, so the pass completes and the loop
                        // condition ends it before Stop.
                        cancelPolling = true;
                    }
                    else
                    {
                        lock (q.Value.MainQueueLock)
                        {
#pragma warning disable S1211
                            // The cast binds before * 1000, so the span is whole milliseconds in
                            // µs: 12.7 ms becomes 12000.
                            q.Value.Queue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, (long)(parameter.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000, true));
#pragma warning restore S1211
                        }
                    }
                }

                // With SampleRateMicroseconds 50000 (50 ms) each pass sleeps 30 ms; at 20 ms or
                // less there is no sleep.
                if (sampleRatems > 20)
                {
                    Thread.Sleep(Convert.ToInt32(sampleRatems - 20));
                }
            }
            while (!CancelPolling);

            Stop();
        }

        /// <summary>
        /// Thread body for a negative delay. Until the trigger fires, samples go into a rolling
        /// pre-queue per channel and dequeue is off; on the trigger, UpdateQueues moves the samples
        /// inside the delay window into the main queues, and sampling then continues into them
        /// until the record time passes. With no trigger source 1 it returns without calling Stop.
        /// </summary>
        private void ReadNegativeTrigger()
        {
            bool isTriggerOccurred = false;

            DateTime startTime = DateTime.Now;
            DateTime readStartTime = DateTime.Now;
            DateTime lastReadTime = DateTime.MinValue;

            if (triggerSpecifications.GetTriggerSource(1) == null)
            {
                return;
            }

            long triggerDelayms = ActualTriggerDelayms;

            double sampleRatems = timingSpecifications.CurrentRecordData.SampleRateMicroseconds / 1000.0;

            // The pre-queue holds about one delay's worth of samples plus one. For example, -200
            // ms at 50 ms gives |-4| + 1 = 5. Math.Abs is applied before adding 1, so the count
            // is the same as it would be for a positive delay.
            int maxTriggerConditionReadCount = Convert.ToInt32(Math.Abs(triggerDelayms / sampleRatems) + 1);

            List<IParameter> parameters = GetParameterList();

            // Firstly Disable read  from prequeue to queue
            isReadyToDequeue = false;

            do
            {
                if (!isTriggerOccurred)
                {
                    // Reach here means trigger has not occurred
                    TriggerCondition triggerCondition = IsTriggerConditionFulfilled();
                    isTriggerOccurred = triggerCondition.IsTriggerFulfilled;
                    startTime = triggerCondition.TriggerTime;
                    IParameter triggerParameter = triggerCondition.TriggerParameter;

                    if (isTriggerOccurred)
                    {
                        if (triggerParameter != null && !IsParameterPresent(triggerParameter, parameters))
                        {
                            session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, new List<IParameter>(new[] { triggerParameter }).AsReadOnly());
                        }

                        // The window starts |delay| before the trigger: a trigger at t = 1000 ms
                        // with a -200 ms delay gives a window from 800 ms.
                        TimeSpan calculatedStartTimeAsPerTrigDelay = new TimeSpan(0, 0, 0, 0, Math.Abs((int)triggerDelayms));
                        UpdateQueues(startTime, startTime.Subtract(calculatedStartTimeAsPerTrigDelay));

                        // Now enable dequeue
                        isReadyToDequeue = true;
                    }
                }

                readStartTime = DateTime.Now;
                Dictionary<IParameter, ErrorInfo> errorInfos = session.GetSystemService<ICommunicationService>().ReadParameters(deviceName, deviceId, deviceReferenceId, parameters.AsReadOnly());
                // isBusy is set when any failing read has the busy code; the pass then ignores the
                // failures and still stores values.
                bool isBusy = false;
                bool hasError = false;
                foreach (IParameter key in errorInfos.Keys)
                {
                    ErrorInfo errorInfo = null;
                    if (errorInfos.ContainsKey(key))
                    {
                        errorInfos.TryGetValue(key, out errorInfo);
                    }

                    if (!string.IsNullOrEmpty(errorInfo.ErrorMessage))
                    {
                        hasError = true;
                        if (errorInfo.ErrorCode == BusyErrorCode)
                        {
                            isBusy = true;
                        }
                    }
                }

                if (!isBusy && hasError)
                {
                    Stop();
                    return;
                }

                // Values are stored only once at least one sample period has passed since the last
                // stored pass. lastReadTime starts at DateTime.MinValue, so the first pass always
                // stores, and before the trigger this check alone sets the pre-queue rate.
                if (Math.Abs(readStartTime.Subtract(lastReadTime).TotalMilliseconds) >= sampleRatems)
                {
                    lastReadTime = DateTime.Now;

                    foreach (var q in queueDictionary)
                    {
                        bool isMeasurementEndReached = false;
                        IParameter parameter = q.Value.Parameter;
                        // Before the trigger no end check runs, since FirstReadTimeStamp is not
                        // set yet.
                        if (isTriggerOccurred)
                        {
                            // The trigger has occurred
                            isMeasurementEndReached = (parameter.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000 > RecordTimeMicroseconds;
                        }

                        if (isMeasurementEndReached)
                        {
                            cancelPolling = true;
                        }
                        else
                        {
                            // UpdateQueues sets FirstReadTimeStamp, so its presence marks a
                            // channel as past the trigger. Until then samples go to the pre-queue
                            // with span -2, and the oldest is dropped once the count exceeds
                            // maxTriggerConditionReadCount.
                            if (q.Value.FirstReadTimeStamp.HasValue)
                            {
                                lock (q.Value.MainQueueLock)
                                {
#pragma warning disable S1211
                                    q.Value.Queue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, (long)(parameter.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000, true));
#pragma warning restore S1211

                                }
                            }
                            else
                            {
                                q.Value.PreQueue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, -2, true));
                                if (q.Value.PreQueue.Count > maxTriggerConditionReadCount)
                                {
                                    q.Value.PreQueue.Dequeue();
                                }
                            }
                        }
                    }
                }

                // After the trigger a pass sleeps the full sample period when that period exceeds
                // 20 ms; before the trigger the loop runs without pause.
                if (sampleRatems > 20 & isTriggerOccurred)
                {
                    Thread.Sleep(Convert.ToInt32(sampleRatems));
                }
            }
            while (!CancelPolling);

            Stop();
        }

        /// <summary>
        /// Runs once, when ReadNegativeTrigger sees the trigger. For each channel with pre-queued
        /// samples, the start timestamp becomes the later of the oldest sample and the window
        /// start. Pre-queued samples at or after the window start move to the main queue with their
        /// spans recomputed, and earlier ones are dropped. Channels with an empty pre-queue are
        /// left unchanged.
        /// </summary>
        private void UpdateQueues(DateTime triggerTime, DateTime calculatedStartTimeAsPerTrigDelay)
        {
            foreach (var q in queueDictionary)
            {
                if (q.Value.PreQueue.Count > 0)
                {
                    DateTime firstTimestamp = q.Value.PreQueue.Peek().Timestamp;

                    if (firstTimestamp > calculatedStartTimeAsPerTrigDelay)
                    {
                        q.Value.FirstReadTimeStamp = firstTimestamp;
                    }
                    else
                    {
                        q.Value.FirstReadTimeStamp = calculatedStartTimeAsPerTrigDelay;
                    }

                    // Written for every such channel, so the last one enumerated leaves its value.
                    // With window start 800 ms, oldest sample 850 ms and trigger 1000 ms,
                    // FirstReadTimeStamp is 850 and TriggerDelayPoint is 150000.
                    triggerSpecifications.TriggerDelayPoint = Convert.ToInt64((triggerTime.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000);

                    while (q.Value.PreQueue.Count > 0)
                    {
                        QueueValue item = q.Value.PreQueue.Dequeue();

                        if (item != null)
                        {
                            if (item.Timestamp >= calculatedStartTimeAsPerTrigDelay)
                            {
                                item.SpanFromStartTimeMicroseconds = (long)(item.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000;
                                q.Value.Queue.Enqueue(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Thread body for non-edge trigger types. It samples at once, reports each channel's error
        /// state every pass through ChannelErrorStatusChanged, and stores values with a validity
        /// flag until the record time passes, when it sets isMeasurementFinished.
        /// </summary>
        private void ReadForceTrigger()
        {
            double sampleRatems = timingSpecifications.CurrentRecordData.SampleRateMicroseconds / 1000.0;
            List<IParameter> parameters = GetParameterList();
            isReadyToDequeue = true;

            IsErrorInReading.Clear();
            do
            {
                // Checked both before and after the read, so a cancel set during the read stops
                // the pass before any event or enqueue.
                if (CancelPolling)
                {
                    Stop();
                    return;
                }

                Dictionary<IParameter, ErrorInfo> errorInfos = session.GetSystemService<ICommunicationService>().ReadParameters(deviceName, deviceId, deviceReferenceId, parameters.AsReadOnly());

                if (CancelPolling)
                {
                    Stop();
                    return;
                }

                // Keyed by channel number. A parameter shared by several channels maps only to the
                // first channel whose Parameter is the same reference, because of the break below.
                Dictionary<int, bool> errorDict = new Dictionary<int, bool>();
                Dictionary<int, string> errorMessageDict = new Dictionary<int, string>();
                foreach (IParameter key in parameters)
                {
                    ErrorInfo errorInfo = null;
                    if (errorInfos.ContainsKey(key))
                    {
                        errorInfos.TryGetValue(key, out errorInfo);
                    }

                    if (!IsErrorInReading.ContainsKey(key))
                    {
                        IsErrorInReading.Add(key, false);
                    }

                    // On a good read, a parameter that failed last pass is reported as cleared
                    // (false) and its flag reset; otherwise the flag is false when channel.Error
                    // is Enabled and true when it is not.
                    if (errorInfo.ErrorCode == ErrorInfo.NoError.ErrorCode)
                    {
                        foreach (IChannel channel in queueDictionary.Keys)
                        {
                            if (queueDictionary[channel].Parameter == key)
                            {

#pragma warning disable S4276


                                if (IsErrorInReading[key])
                                {
                                    errorDict[channel.ChannelNumber] = false;
                                    errorMessageDict[channel.ChannelNumber] = errorInfo.ErrorMessage;
                                    IsErrorInReading[key] = false;
                                }
                                else if (channel.Error == DeviceStatus.Enabled)
                                {
                                    errorDict[channel.ChannelNumber] = false;
                                    errorMessageDict[channel.ChannelNumber] = errorInfo.ErrorMessage;
                                }
                                else
                                {
                                    errorDict[channel.ChannelNumber] = true;
                                    errorMessageDict[channel.ChannelNumber] = errorInfo.ErrorMessage;
                                }
#pragma warning restore S4276

                                break;
                            }
                        }
                    }
                    else
                    {
                        // On a failed read the channel is flagged and the parameter is remembered
                        // as failing, so its next good read is reported as cleared.
                        foreach (IChannel channel in queueDictionary.Keys)
                        {
                            if (queueDictionary[channel].Parameter == key)
                            {
                                errorDict[channel.ChannelNumber] = true;
                                errorMessageDict[channel.ChannelNumber] = errorInfo.ErrorMessage;
                                IsErrorInReading[key] = true;
                                break;
                            }
                        }
                    }
                }

                this.ChannelErrorStatusChanged(this, new ChannelStatusEventArgs(errorDict, queueDictionary.Keys, errorMessageDict));

                foreach (var q in queueDictionary)
                {
                    bool isMeasurementEndReached = false;
                    IParameter parameter = q.Value.Parameter;
                    int channelNumber = q.Key.ChannelNumber;
                    // Channels without an errorDict entry, such as a second channel sharing a
                    // parameter, get no sample this pass.
                    if (errorDict.ContainsKey(channelNumber))
                    {
                        // This wall-clock check from StartTimeStamp can end the recording even
                        // before any good read has set FirstReadTimeStamp; once that timestamp is
                        // set, the span of read timestamps is checked as well.
                        isMeasurementEndReached = (DateTime.Now.Subtract(q.Value.StartTimeStamp)).TotalMilliseconds * 1000 > RecordTimeMicroseconds;
                        if (isMeasurementEndReached == false)
                        {
                            if (q.Value.FirstReadTimeStamp == null)
                            {
                                if (!errorDict[channelNumber])
                                {
                                    q.Value.FirstReadTimeStamp = parameter.Timestamp;
                                }
                            }
                            else if (q.Value.FirstReadTimeStamp != null)
                            {
                                isMeasurementEndReached = (parameter.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000 > RecordTimeMicroseconds;
                            }
                        }

                        if (isMeasurementEndReached)
                        {
                            isMeasurementFinished = true;
                            cancelPolling = true;
                        }
                        else
                        {
                            lock (q.Value.MainQueueLock)
                            {
                                if (q.Value.FirstReadTimeStamp != null)
                                {
#pragma warning disable S1211
                                    // Samples are kept only after the channel's first good read;
                                    // the last argument marks the value good when the channel is
                                    // not flagged.
                                    q.Value.Queue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, (long)(parameter.Timestamp.Subtract(q.Value.FirstReadTimeStamp.Value)).TotalMilliseconds * 1000, !errorDict[channelNumber]));
#pragma warning restore S1211
                                }
                            }
                        }
                    }
                }

                if (sampleRatems > 20)
                {
                    Thread.Sleep(Convert.ToInt32(sampleRatems - 20));
                }
            }
            while (!CancelPolling);

            Stop();
        }

        /// <summary>
        /// One parameter per channel in dictionary order; two channels with the same parameter give
        /// it twice.
        /// </summary>
        private List<IParameter> GetParameterList()
        {
            List<IParameter> parameters = new List<IParameter>();
            foreach (PollingResource resource in queueDictionary.Values)
            {
                parameters.Add(resource.Parameter);
            }

            return parameters;
        }

        /// <summary>
        /// Matches on Code and SubCode rather than on reference, so distinct objects with the same
        /// codes count as present.
        /// </summary>
        private static bool IsParameterPresent(IParameter parametertoCheck, List<IParameter> parameters)
        {
            foreach (IParameter parameter in parameters)
            {
                if (parametertoCheck.Code == parameter.Code && parametertoCheck.SubCode == parameter.SubCode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates and stores the configuration, resets trigger state and TriggerDelayPoint, and
        /// replaces the channel dictionary, so samples not yet dequeued from an earlier run can no
        /// longer be reached. Every channel gets the same StartTimeStamp, the time of this call.
        /// </summary>
        public void Start(ITimingSpecifications timingSpecifications, ITriggerSpecifications triggerSpecifications, ReadOnlyCollection<IChannel> channels, bool isScaleTypeTime)
        {
            if (timingSpecifications == null)
            {
                throw new DataloggerException("Invalid timing specification");
            }

            if (triggerSpecifications == null)
            {
                throw new DataloggerException("Invalid trigger specification");
            }

            if (channels == null || channels.Count <= 0)
            {
                throw new DataloggerException("Invalid channel specification");
            }

            this.timingSpecifications = timingSpecifications;
            this.triggerSpecifications = triggerSpecifications;
            this.isScaleTypeTime = isScaleTypeTime;

            this.triggerSpecifications.TriggerDelayPoint = 0;
            firstTriggerValueFound = false;
            this.oldTriggerValue = null;

            queueDictionary = new Dictionary<IChannel, PollingResource>();
            DateTime startTime = DateTime.Now;
            foreach (IChannel channel in channels)
            {
                queueDictionary[channel] = new PollingResource(this.session.GetSystemService<IDeviceOperations>().GetAssociatedParameter(channel.Variable), new Queue<QueueValue>(), startTime);
            }

            isConfigured = true;
            this.Start();
        }

        /// <summary>
        /// Does nothing until the configuring Start has run. Rising or falling trigger types run
        /// ReadNegativeTrigger for a negative delay and ReadPositiveTrigger otherwise, and every
        /// other type runs ReadForceTrigger. A repeat call reuses the stored configuration without
        /// resetting edge state.
        /// </summary>
        public void Start()
        {
            if (isConfigured)
            {
                ITriggerSource triggerSource = triggerSpecifications.GetTriggerSource(1);
                if (triggerSource == null)
                {
                    throw new DataloggerException("Invalid trigger specification");
                }

                long triggerDelayms = ActualTriggerDelayms;

                if (triggerSource.TriggerType == TriggerType.RisingEdge || triggerSource.TriggerType == TriggerType.FallingEdge)
                {
                    if (triggerDelayms < 0)
                    {
                        pollingThread = new Thread(ReadNegativeTrigger);
                    }
                    else if (triggerDelayms > 0)
                    {
                        pollingThread = new Thread(ReadPositiveTrigger);
                    }
                    else if (triggerDelayms == 0)
                    {
                        pollingThread = new Thread(ReadPositiveTrigger);
                    }
                }
                else
                {
                    pollingThread = new Thread(ReadForceTrigger);
                }

                pollingThread.Name = "POLLING_THREAD";

                isMeasurementFinished = false;

                if (pollingThread != null)
                {
                    CancelPolling = false;
                    pollingThread.Start();
                }
            }
        }

        /// <summary>
        /// Takes every channel parameter offline, then aborts the polling thread. Called from the
        /// polling thread itself, the abort ends that thread, so it comes last.
        /// </summary>
        public void Stop()
        {
            //Reverting parameter back to its actual state
            session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, GetParameterList().AsReadOnly());

            CancelPolling = true;
        }

        /// <summary>
        /// Drains all queued samples for the channel in arrival order under MainQueueLock, the lock
        /// the polling thread takes to enqueue; pre-queued samples are not returned, and an unknown
        /// channel gives an empty array.
        /// </summary>
        public QueueValue[] DequeueData(IChannel channel)
        {
            List<QueueValue> dataList = new List<QueueValue>();
            if (queueDictionary.ContainsKey(channel))
            {
                lock (queueDictionary[channel].MainQueueLock)
                {
                    while (queueDictionary[channel].Queue.Count > 0 && Thread.CurrentThread.IsAlive)
                    {
                        dataList.Add(queueDictionary[channel].Queue.Dequeue());
                    }
                }
            }

            return dataList.ToArray();
        }

        /// <summary>
        /// Null for an unknown channel, or before a first timestamp has been recorded for it.
        /// </summary>
        public DateTime? GetRecordingStartTime(IChannel channel)
        {
            if (queueDictionary.ContainsKey(channel))
            {
                return queueDictionary[channel].FirstReadTimeStamp;
            }

            return null;
        }

        /// <summary>
        /// Per-channel state: the parameter read for the channel, the main queue that DequeueData
        /// drains, the pre-queue that only the polling thread uses before a negative-delay trigger,
        /// and the two start timestamps.
        /// </summary>
        private class PollingResource
        {
            private Queue<QueueValue> preQueue;
            private Queue<QueueValue> queue;
            private IParameter parameter;
            /// <summary>
            /// Time of the first stored sample; spans and end checks are measured from it, and null
            /// means recording has not begun for this channel.
            /// </summary>
            private DateTime? firstReadTimeStamp;
            /// <summary>
            /// Time of the configuring Start, used by the wall-clock end check in ReadForceTrigger.
            /// </summary>
            private readonly DateTime startTimeStamp;

            private readonly object mainQueueLock = new object();

            public object MainQueueLock
            {
                get
                {
                    return mainQueueLock;
                }
            }

            public PollingResource(IParameter parameter, Queue<QueueValue> queue, DateTime startTime)
            {
                this.parameter = parameter;
                this.queue = queue;
                this.startTimeStamp = startTime;
                preQueue = new Queue<QueueValue>();
            }

            public Queue<QueueValue> Queue
            {
                get
                {
                    return queue;
                }

                set
                {
                    queue = value;
                }
            }

            public Queue<QueueValue> PreQueue
            {
                get
                {
                    return preQueue;
                }

                set
                {
                    preQueue = value;
                }
            }

            public IParameter Parameter
            {
                get
                {
                    return parameter;
                }

                set
                {
                    parameter = value;
                }
            }

            public DateTime? FirstReadTimeStamp
            {
                get
                {
                    return firstReadTimeStamp;
                }

                set
                {
                    firstReadTimeStamp = value;
                }
            }

            public DateTime StartTimeStamp
            {
                get
                {
                    return startTimeStamp;
                }
            }
        }

        /// <summary>
        /// Result of one trigger check; IsTriggerFulfilled defaults to false, and TriggerTime stays
        /// default unless it is set from the trigger parameter's timestamp.
        /// </summary>
        private class TriggerCondition
        {
            public DateTime TriggerTime { get; set; }

            public IParameter TriggerParameter { get; set; }

            public bool IsTriggerFulfilled { get; set; }
        }
    }
}
