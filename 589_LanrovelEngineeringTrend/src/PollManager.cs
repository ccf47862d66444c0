/*
 * Samples a device's parameters on a dedicated thread and buffers each channel's readings in a
 * per-channel queue for consumers to drain. The configuring Start checks the specifications,
 * builds one PollingResource per channel and picks a loop from the trigger type and the sign of
 * the computed trigger delay. One loop waits for the trigger and then samples, one keeps a rolling
 * pre-trigger history, and one samples at once and reports per-channel read errors. Each loop
 * reads all channel parameters through the session's communication service and stamps each sample
 * relative to the channel's first read. Sampling stops once the record time is exceeded or
 * cancellation is set, and DequeueData shares each queue's lock with the polling thread.
 */
namespace Lanrovel.Engineering.Trend
{
	using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Threading;

	using Lanrovel.Engineering.Trend.Contracts;
    using Lanrovel.Engineering.Trend.Contracts.Services;
    using Lanrovel.Engineering.Trend.Contracts.Model;
    using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
    using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;

    using Lanrovel.Engineering.Trend.Contracts.Session;

    using Lanrovel.Engineering.Trend.HelperClasses;


	/// <summary>
	/// Polls the device parameters of the recorded channels and queues their values.
	/// </summary>
	public sealed class PollManager 
	{
        /// <summary>
        /// Error code that makes ReadPositiveTrigger return at once without calling Stop; any other
        /// read error in that loop calls Stop first.
        /// </summary>
        private const int TimeOutErrorCode = 13;

        /// <summary>
        /// Loop-exit flag that every polling loop checks. The loops assign this field directly to
        /// finish the current pass and leave, while the CancelPolling setter also aborts the
        /// thread.
        /// </summary>
        private bool cancelPolling;

        /// <summary>
        /// Arming state for rising and falling edges. The configuring Start resets it, so each
        /// recording needs a new arming sample before the trigger can fire.
        /// </summary>
        private bool firstTriggerValueFound;

		/// <summary>
		/// First live value seen for an either-edge trigger. Later samples are compared against it,
		/// and it is not overwritten until Start resets it to null.
		/// </summary>
		private double? oldTriggerValue;

        /// <summary>
        /// ReadNegativeTrigger clears this while only pre-trigger history exists and sets it once
        /// the trigger has moved that history into the main queues; the other loops set it at once.
        /// </summary>
        private bool isReadyToDequeue = true;

        /// <summary>
        /// One entry per recorded channel, rebuilt on each configuring Start. Its entries fix the
        /// parameter list that every read pass uses.
        /// </summary>
        private Dictionary<IChannel, PollingResource> queueDictionary;

        private string deviceId = string.Empty;

		private string deviceName = string.Empty;

		private Thread pollingThread;

		/// <summary>
		/// Records, per parameter, whether the previous ReadForceTrigger pass saw a read error, so
		/// the next error-free pass can report the channel as recovered. It is cleared when that
		/// loop starts.
		/// </summary>
		private Dictionary<IParameter, bool> IsErrorInReading = new Dictionary<IParameter, bool>();

        private ITimingSpecifications timingSpecifications;

        private ITriggerSpecifications triggerSpecifications;

        private ISession session;

        /// <summary>
        /// When set, the record time is a fixed 90 minutes instead of ten time bases.
        /// </summary>
        private bool isScaleTypeTime;

        private IDeviceIdentity deviceReferenceId;

        /// <summary>
        /// Set only by the configuring Start overload; until then the parameterless Start does
        /// nothing.
        /// </summary>
        private bool isConfigured;

        /// <summary>
        /// Set only by ReadForceTrigger when the record time runs out, and cleared by Start().
        /// </summary>
        private bool isMeasurementFinished;

        /// <summary>
        /// Setting this to true also calls Abort on pollingThread. For that reason Stop assigns the
        /// field instead when it runs on that thread.
        /// </summary>
        private bool CancelPolling
		{
			get
			{
				return this.cancelPolling;
			}
			set
			{
				this.cancelPolling = value;

				if (value)
				{
					this.pollingThread.Abort();
				}
			}
		}


        #region constructor

        /// <summary>
        /// Blocks construction without the device identity and session that every read needs.
        /// </summary>
        private PollManager()
        {
        }

        /// <summary>
        /// PollManagers.Create builds instances through this constructor, keeping one per device
        /// identity.
        /// </summary>
        internal PollManager(string deviceName, string deviceId, IDeviceIdentity deviceReferenceId, ISession session)
        {
            this.deviceName = deviceName;
            this.deviceId = deviceId;
            this.deviceReferenceId = deviceReferenceId;

            this.session = session;
        }

		#endregion constructor

		#region events

		/// <summary>
		/// channel status changed event
		/// </summary>
		public event EventHandler<ChannelStatusEventArgs> ChannelErrorStatusChanged;
		#endregion events


		#region public methods

		/// <summary>
        /// Check if polling thread is active
        /// </summary>
		public bool IsPollingActive
		{
			// True only while the thread created by the last Start is running; false before any
			// Start.
			get
			{
				return (this.pollingThread != null && this.pollingThread.IsAlive);
			}
		}

        /// <summary>
        /// get deviceId
        /// </summary>
		public string DeviceId
		{
			get
			{
				return deviceId;
			}
		}

        /// <summary>
        /// Gets Actual timer delay
        /// </summary>
        private long ActualTriggerDelayms
        {
            get
            {
                // TriggerDelay is taken as a percentage of the record window of ten time bases, in
                // milliseconds. Example: a 100,000 µs time base and TriggerDelay -20 give 100 ms ×
                // 10 × -20 / 100 = -200 ms. The sign of the result selects the polling loop in
                // Start.
                return Convert.ToInt64((timingSpecifications.CurrentRecordData.TimeBaseMicroseconds / 1000.0 * 10 * triggerSpecifications.TriggerDelay) / 100);
            }

        }

        /// <summary>
        /// Gets record time
        /// </summary>
        private long RecordTimeMicroseconds
        {
            get
            {
                if (isScaleTypeTime)
                {
                    // Ninety minutes in microseconds, 5,400,000,000. The 90L operand makes the
                    // whole product long arithmetic.
                    return 90L * 60 * 1000 * 1000;
                }
                else
                {
                    // Ten time bases; a 100,000 µs time base gives a 1,000,000 µs record.
                    return Convert.ToInt64(timingSpecifications.CurrentRecordData.TimeBaseMicroseconds * 10);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether reading from queue is allowed
        /// </summary>
        public bool IsReadyToDequeue
        {
            get
            {
                return isReadyToDequeue;
            }
        }

        /// <summary>
        /// Generic device reference identifier
        /// </summary>
        public object DeviceReferenceId
        {
            get
            {
                return deviceReferenceId;
            }
        }

        /// <summary>
        /// Gets a value indicating whether recording has ended
        /// </summary>
        public bool IsMeasurementFinished
        {
            get
            {
                return isMeasurementFinished;
            }
        }

        /// <summary>
        /// Check if trigger is fullfilled
        /// </summary>
        /// <returns>Fulfillment status</returns>
        private TriggerCondition IsTriggerConditionFulfilled()
        {
            // Evaluates trigger source 1 against a fresh read of its variable on each call. Edge
            // state in firstTriggerValueFound and oldTriggerValue carries across calls, so callers
            // invoke this repeatedly until it reports fulfilled.
            TriggerCondition retVal = new TriggerCondition();

            retVal.TriggerParameter = null;
            ITriggerSource triggerSource = triggerSpecifications.GetTriggerSource((byte)TriggerSourceNumber.TriggerSource1);

            if (triggerSource.Variable != null)
            {
                retVal.TriggerParameter = session.GetSystemService<IDeviceOperations>().GetAssociatedParameter(triggerSource.Variable);

                // The read refreshes the Value and Timestamp of the associated parameter that are
                // used below. Any error message sets CancelPolling and reports the trigger as not
                // fulfilled.
                if (!string.IsNullOrEmpty(session.GetSystemService<ICommunicationService>().ReadParameter(triggerSource.Variable.DeviceName, triggerSource.Variable.DeviceSystemName, triggerSource.Variable.DeviceReferenceId, retVal.TriggerParameter).ErrorMessage))
                {
                    this.CancelPolling = true;
                    retVal.IsTriggerFulfilled = false;
                    return retVal;
                }

                if (retVal.TriggerParameter != null)
                {
                    if (retVal.TriggerParameter.Value != null)
                    {
                        double liveValue;
                        // A variable without bit meaning, or with bit number -1, is compared as a
                        // whole number. Otherwise bit 0 to 31 of its unsigned value is extracted
                        // through Utility.GetBitValue.
                        if (!triggerSource.Variable.IsBitMeaning || triggerSource.Variable.BitNumber == -1)
                        {
                            liveValue = Convert.ToDouble(retVal.TriggerParameter.Value, CultureInfo.InvariantCulture);
                        }
                        else if (triggerSource.Variable.BitNumber <= 31 && triggerSource.Variable.BitNumber > -1)
                        {
                            liveValue = Utility.GetBitValue(Convert.ToUInt32(retVal.TriggerParameter.Value, CultureInfo.InvariantCulture), Convert.ToInt32(triggerSource.Variable.BitNumber, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // bit number out of range: the trigger condition is treated as fulfilled
                            retVal.IsTriggerFulfilled = true;
                            return retVal;
                        }

                        double triggerValue = triggerSource.TriggerValueIntern;

                        // maxValue holds the smaller and minValue the larger of the live value and
                        // the trigger value. The edge checks below compare each of them with one
                        // side.
                        double maxValue = Math.Min(liveValue, triggerValue);
                        double minValue = Math.Max(liveValue, triggerValue);

                        if (triggerSource.TriggerEdge == TriggerEdge.RisingEdge)
                        {
                            // Rising edge: a sample at or above the trigger value arms the check,
                            // and a later sample strictly below it fulfils it. With trigger 50,
                            // readings 60 then 40 fulfil on the second call. The arming sample
                            // itself never fulfils, because the check runs before arming.
                            if (firstTriggerValueFound && minValue.Equals(triggerValue) && !maxValue.Equals(triggerValue))
                            {
                                retVal.IsTriggerFulfilled = true;
                            }

                            if (!firstTriggerValueFound && minValue.Equals(liveValue))
                            {
                                firstTriggerValueFound = true;
                            }
                        }
                        else if (triggerSource.TriggerEdge == TriggerEdge.FallingEdge)
                        {
                            // Falling edge: a sample at or below the trigger value arms the check,
                            // and a later sample strictly above it fulfils it. With trigger 50,
                            // readings 40 then 60 fulfil on the second call.
                            if (firstTriggerValueFound && minValue.Equals(liveValue) && !maxValue.Equals(liveValue))
                            {
                                retVal.IsTriggerFulfilled = true;
                            }

                            if (!firstTriggerValueFound && maxValue.Equals(liveValue))
                            {
                                firstTriggerValueFound = true;
                            }
                        }
                        else if (triggerSource.TriggerEdge == TriggerEdge.EitherEdge)
                        {
                            // Either edge: the first call only records the live value, and any
                            // later call whose value differs from it fulfils. Readings 5, 5, 7
                            // fulfil on the third call.
                            if (oldTriggerValue != null)
                            {
                                if (!oldTriggerValue.Value.Equals(liveValue))
                                {
                                    retVal.IsTriggerFulfilled = true;
                                }
                            }
                            else
                            {
                                oldTriggerValue = liveValue;
                            }
                        }
                    }
                }
                else
                {
                    // With no associated parameter, polling is cancelled and the trigger is
                    // reported as not fulfilled.
                    this.CancelPolling = true;
                }
            }
            else
            {
                // Without a trigger variable the condition is fulfilled at once. TriggerTime keeps
                // its default because this return skips the time-stamp step.
                retVal.IsTriggerFulfilled = true;
                return retVal;
            }


            if (retVal.IsTriggerFulfilled)
            {
                // The trigger time is the device timestamp of the triggering read. The
                // negative-delay loop uses it to place its pre-trigger window.
                retVal.TriggerTime = retVal.TriggerParameter.Timestamp;
            }

            return retVal;
        }
        #endregion public methods

        #region polling methods

        /// <summary>
        /// Polling for Positive or zero trigger delay
        /// </summary>
        private void ReadPositiveTrigger()
        {
            IParameter triggerConditionParameter;

            // Used for zero or positive delays. The first loop blocks until the trigger fires, the
            // thread then sleeps for the delay, and the second loop samples all channels until the
            // record time runs out or polling is cancelled.
            long triggerDelay = ActualTriggerDelayms;
            double samplerate = timingSpecifications.CurrentRecordData.SampleRateMicroseconds / 1000.0;

            List<IParameter> parameters = GetParameterList();

            this.isReadyToDequeue = true;

            TriggerCondition trigCond = IsTriggerConditionFulfilled();
            triggerConditionParameter = trigCond.TriggerParameter;

            while (!trigCond.IsTriggerFulfilled)
            {
                if (this.CancelPolling)
                {
                    // When no polled channel has the same code and subcode, the trigger variable
                    // is read only for triggering, so it is set offline separately before leaving.
                    if (!IsParameterPresent(triggerConditionParameter, parameters))
                    {
                        session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, new ReadOnlyCollection<IParameter>(new[] { triggerConditionParameter }));
                    }

                    this.Stop();
                    return;
                }

                trigCond = IsTriggerConditionFulfilled();
                triggerConditionParameter = trigCond.TriggerParameter;
            }

            // Once the trigger has fired, a trigger parameter that is not also recorded is no
            // longer read and is set offline.
            if (!IsParameterPresent(triggerConditionParameter, parameters))
            {
                session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, new ReadOnlyCollection<IParameter>(new[] { triggerConditionParameter }));
            }

            if (triggerSpecifications.GetTriggerSource((byte)TriggerSourceNumber.TriggerSource1).TriggerType != TriggerType.Force)
            {
                // Delays the first sample by the trigger delay in milliseconds, so the record
                // starts that long after the trigger.
                Thread.Sleep(Convert.ToInt32(triggerDelay));
            }

            do
            {
                // One read pass for all channel parameters, with an ErrorInfo per parameter. The
                // values queued below are then taken from the parameter objects themselves.
                Dictionary<IParameter, ErrorInfo> valueError = session.GetSystemService<ICommunicationService>().ReadParameters(deviceName, deviceId, deviceReferenceId, parameters.AsReadOnly());

                foreach (IParameter p in valueError.Keys)
                {
                    // Check is valueError contains key 'p' or not.
                    ErrorInfo info = null;
                    if (valueError.ContainsKey(p))
                    {
                        valueError.TryGetValue(p, out info);
                    }

                    if (!string.IsNullOrEmpty(info.ErrorMessage))
                    {
                        // A timeout ends the loop without calling Stop, so the parameters are not
                        // set offline here. Any other error calls Stop.
                        if (info.ErrorCode == TimeOutErrorCode)
                        {
                            return;
                        }

                        this.Stop();
                        return;
                    }
                }

                foreach (KeyValuePair<IChannel, PollingResource> kvp in queueDictionary)
                {
                    bool exceededRecordTime = false;

                    IParameter parameter = kvp.Value.Parameter;

                    // A channel's first sample only sets FirstReadTimeStamp and is queued with
                    // span 0; later samples are checked against the record time.
                    if (kvp.Value.FirstReadTimeStamp != null)
                    {
                        // Milliseconds times 1000 gives microseconds. With a 1,000,000 µs record,
                        // a sample 1,000.5 ms after the first read exceeds it.
                        exceededRecordTime = ((parameter.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000) > this.RecordTimeMicroseconds;
                    }
                    else
                    {
                        kvp.Value.FirstReadTimeStamp = parameter.Timestamp;
                    }

                    if (exceededRecordTime)
                    {
                        // Assigning the field rather than the property lets the rest of this pass
                        // finish and ends the loop without an abort. Later channels in the same
                        // pass are still queued.
                        this.cancelPolling = true;
                    }
                    else
                    {
                        lock (kvp.Value.MainQueueLock)
                        {
                            // The span is truncated to whole milliseconds before scaling, so 12.7
                            // ms becomes 12,000 µs. The lock pairs with DequeueData, which drains
                            // the same queue.
                            kvp.Value.Queue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, (long)(parameter.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000, true));
                        }
                    }
                }

                // In case of high resolution mode, sampling sometimes calls lock the code gets stuck here for more than 2 mins
                // to avoid this added 20 ms sleep
                if (samplerate > 20)
                {
                    // A 100,000 µs sample rate is 100 ms, so the thread sleeps 80 ms. At 20 ms or
                    // less there is no sleep and reads run back to back.
                    Thread.Sleep(Convert.ToInt32(samplerate - 20));
                }
            }
            while (!this.CancelPolling);

            this.Stop();
            return;
        }

        /// <summary>
        /// polling for negative trigger delay
        /// </summary>
        private void ReadNegativeTrigger()
        {
            // Used for negative delays. Before the trigger, each channel keeps a rolling PreQueue
            // of recent samples; when the trigger fires, UpdateQueues moves the part inside the
            // delay window into the main queues and sampling continues from there.
            bool isTriggerConditionFulfilled = false;
            DateTime now = DateTime.Now;
            DateTime timeBeforeInitialRead = DateTime.Now;
                
            // Time of the last enqueue pass. MinValue makes the first pass always enqueue.
            DateTime fmbTimeStamp = DateTime.MinValue;

            if(triggerSpecifications.GetTriggerSource((byte)TriggerSourceNumber.TriggerSource1) == null)
            {
                return;
            }

            long triggerDelay = ActualTriggerDelayms;

            double samplerate = timingSpecifications.CurrentRecordData.SampleRateMicroseconds / 1000.0;
            // Length of the pre-trigger history in samples. With a delay of -200 ms and a 50 ms
            // sample rate: -200 / 50 + 1 = -3, absolute value 3.
            int queueSize = Convert.ToInt32(Math.Abs((triggerDelay / samplerate) + 1));

            IParameter triggerConditionParameter;
            List<IParameter> parameters = GetParameterList();

            // IsReadyToDequeue stays false until the pre-trigger history has been moved into the
            // main queues.
            this.isReadyToDequeue = false;

            do
            {
                // The trigger is evaluated only until it fires once, so the history is moved a
                // single time.
                if (!isTriggerConditionFulfilled)
                {
                    TriggerCondition trigCon = IsTriggerConditionFulfilled();

                    isTriggerConditionFulfilled = trigCon.IsTriggerFulfilled;

                    now = trigCon.TriggerTime;
                    triggerConditionParameter = trigCon.TriggerParameter;

                    if (isTriggerConditionFulfilled)
                    {
                        if (!IsParameterPresent(triggerConditionParameter, parameters))
                        {
                            session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, new ReadOnlyCollection<IParameter>(new[] { triggerConditionParameter }));
                        }

                        // The window starts at the trigger time minus the absolute delay, for
                        // example 200 ms before the triggering read's timestamp.
                        TimeSpan triggerDelaySpan = new TimeSpan(0, 0, 0, 0, Math.Abs((int)triggerDelay));
                        this.UpdateQueues(now, now.Subtract(triggerDelaySpan));
                        this.isReadyToDequeue = true;
                    }
                }

                timeBeforeInitialRead = DateTime.Now;

                Dictionary<IParameter, ErrorInfo> valueError = session.GetSystemService<ICommunicationService>().ReadParameters(deviceName, deviceId, deviceReferenceId, parameters.AsReadOnly());

                bool isErrorHandled = false;

                // Any entry in the read result that carries an error stops polling in this mode.
                if (!isErrorHandled && valueError.Values.Any(e => !string.IsNullOrEmpty(e.ErrorMessage)))
                {
                    this.Stop();
                    return;
                }

                // A read runs on every pass, but samples are queued at most once per sample-rate
                // interval, measured from the previous enqueue pass. Before the trigger this loop
                // never sleeps.
                if (Math.Abs(timeBeforeInitialRead.Subtract(fmbTimeStamp).TotalMilliseconds) >= samplerate)
                {
                    fmbTimeStamp = DateTime.Now;

                    foreach (KeyValuePair<IChannel, PollingResource> kvp in queueDictionary)
                    {
                        bool exceededRecordTime = false;

                        IParameter parameter = kvp.Value.Parameter;

                        // Record time is checked only after the trigger, once UpdateQueues has set
                        // FirstReadTimeStamp.
                        if (isTriggerConditionFulfilled)
                        {
                            exceededRecordTime = ((parameter.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000) > this.RecordTimeMicroseconds;
                        }

                        if (exceededRecordTime)
                        {
                            this.cancelPolling = true;
                        }
                        else
                        {
                            // After the trigger, samples go to the main queue. Before it,
                            // FirstReadTimeStamp is still null and samples go to the PreQueue with
                            // span -2, which UpdateQueues overwrites for the samples it keeps.
                            if (kvp.Value.FirstReadTimeStamp != null)
                            {
                                lock (kvp.Value.MainQueueLock)
                                {
                                    kvp.Value.Queue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, (long)(parameter.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000, true));
                                }
                            }
                            else
                            {

                                kvp.Value.PreQueue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, -2, true));

                                // If size is greater than required queue size, the oldest value is removed
                                if (kvp.Value.PreQueue.Count > queueSize)
                                {
                                    // Trimming after each enqueue keeps at most queueSize entries,
                                    // 3 in the example above.
                                    kvp.Value.PreQueue.Dequeue();
                                }
                            }
                        }
                    }
                }

                // In case of high resolution mode, sampling sometimes calls lock the code gets stuck here for more than 2 mins
                // to avoid this added 20 ms sleep
                if (samplerate > 20 && isTriggerConditionFulfilled)
                {
                    // After the trigger this loop sleeps the full sample interval, not the
                    // interval minus 20 ms as the other loops do.
                    Thread.Sleep(Convert.ToInt32(samplerate));
                }
            }
            while (!CancelPolling);

            this.Stop();
        }


        /// <summary>
        /// Runs once, at the trigger. For each channel, the recording start is the later of the
        /// oldest buffered timestamp and the window start. Example: trigger at t=500 ms with a 200
        /// ms delay gives window start t=300. An oldest sample at t=250 then gives start t=300 and
        /// TriggerDelayPoint 200,000 µs. Samples before t=300 are dropped, and the rest move with
        /// spans measured from t=300.
        /// </summary>
        private void UpdateQueues(DateTime triggerTime, DateTime calculatedStartTimeAsPerTrigDelay)
        {
            foreach (KeyValuePair<IChannel, PollingResource> kvp in queueDictionary)
            {
                // A channel with an empty PreQueue gets no FirstReadTimeStamp here.
                if (kvp.Value.PreQueue.Count > 0)
                {
                    DateTime timestampVal = kvp.Value.PreQueue.Peek().Timestamp;

                    if (timestampVal > calculatedStartTimeAsPerTrigDelay)
                    {
                        kvp.Value.FirstReadTimeStamp = timestampVal;
                    }
                    else
                    {
                        kvp.Value.FirstReadTimeStamp = calculatedStartTimeAsPerTrigDelay;
                    }

                    // Written once per channel, so the value that remains comes from the last
                    // channel enumerated.
                    triggerSpecifications.TriggerDelayPoint = Convert.ToInt64(triggerTime.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds * 1000);

                    while (kvp.Value.PreQueue.Count > 0)
                    {
                        QueueValue queueValue = kvp.Value.PreQueue.Dequeue();

                        if (queueValue != null)
                        {
                            if (queueValue.Timestamp >= calculatedStartTimeAsPerTrigDelay)
                            {
                                // Same truncation to whole milliseconds as in the sampling loops.
                                queueValue.SpanFromStartTimeMicroseconds = (long)(queueValue.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000;
                                kvp.Value.Queue.Enqueue(queueValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// polling for force trigger delay
        /// </summary>
        private void ReadForceTrigger()
        {
            // Used for trigger types other than single and cyclic. Sampling starts without
            // waiting, and on each pass every channel's error state is reported through
            // ChannelErrorStatusChanged before values are queued.
            double samplerate = timingSpecifications.CurrentRecordData.SampleRateMicroseconds / 1000.0;

            List<IParameter> parameters = GetParameterList();

            this.isReadyToDequeue = true;

            this.IsErrorInReading.Clear();

            do
            {
                if (this.CancelPolling)
                {
                    this.Stop();
                    return;
                }

                Dictionary<IParameter, ErrorInfo> valueError = session.GetSystemService<ICommunicationService>().ReadParameters(deviceName, deviceId, deviceReferenceId, parameters.AsReadOnly());

                // Checking again after the read means a Stop issued during the read keeps that
                // pass's values out of the queues.
                if (this.CancelPolling)
                {
                    this.Stop();
                    return;
                }

                // Built fresh each pass and keyed by channel number: whether the channel is
                // reported in error, and the read's error message. A channel with no entry is not
                // queued in this pass.
                Dictionary<int, bool> ChannelIndex = new Dictionary<int, bool>();
                Dictionary<int, string> ErrorReadChannelIndex = new Dictionary<int, string>();

                foreach (IParameter p in parameters)
                {

                    ErrorInfo info = null;
                    if (valueError.ContainsKey(p))
                    {
                        // Check is valueError contains key 'p' or not.
                        if (!valueError.TryGetValue(p, out info))
                            continue;
                    }

                    //check if it is first time for that parameter then assign false to that
                    if (!IsErrorInReading.ContainsKey(p))
                    {
                        IsErrorInReading.Add(p, false);
                    }

                    //If there is no error while reading then proceed as normal
                    if (info.ErrorCode == ErrorInfo.NoError.ErrorCode)
                    {
                        foreach (IChannel ch in this.queueDictionary.Keys)
                        {
                            // Matching is by reference and stops at the first channel whose
                            // parameter is p, so when channels share one parameter only the first
                            // gets an entry.
                            if (this.queueDictionary[ch].Parameter == p)
                            {
                                //Check was there any error in the previous poll If there was error in previous poll and information has now been recieved then inform to clear error on port and channel
                                if (IsErrorInReading[p])
                                {
                                    ChannelIndex[ch.ChannelNumber] = false;
                                    ErrorReadChannelIndex[ch.ChannelNumber] = info.ErrorMessage;
                                    IsErrorInReading[p] = false;
                                }

                                //check whether channel has error then inform to clear error(which gets triggered on channel) on port and channel
                                else if (ch.Error == DeviceStatus.Ok)
                                {
                                    ChannelIndex[ch.ChannelNumber] = false;
                                    ErrorReadChannelIndex[ch.ChannelNumber] = info.ErrorMessage;
                                }
                                else
                                {
                                    // An error-free read still reports the channel in error when
                                    // the channel's own Error status is not Ok.
                                    ChannelIndex[ch.ChannelNumber] = true;
                                    ErrorReadChannelIndex[ch.ChannelNumber] = info.ErrorMessage;
                                }
                                break;
                            }
                        }
                    }
                    //in case there is an error during read, keep information of error
                    else
                    {
                        foreach (IChannel ch in this.queueDictionary.Keys)
                        {
                            if (this.queueDictionary[ch].Parameter == p)
                            {
                                ChannelIndex[ch.ChannelNumber] = true;
                                ErrorReadChannelIndex[ch.ChannelNumber] = info.ErrorMessage;
                                // Remembered so that the next clean read reports the channel as
                                // recovered.
                                IsErrorInReading[p] = true;
                                break;
                            }
                        }
                    }
                }

                //trigger event that informs error on the port and the channel
                this.ChannelErrorStatusChanged(this, new ChannelStatusEventArgs(ChannelIndex, this.queueDictionary.Keys, ErrorReadChannelIndex));

                foreach (KeyValuePair<IChannel, PollingResource> kvp in queueDictionary)
                {
                    bool exceededRecordTime = false;
                    IParameter parameter = kvp.Value.Parameter;
                    int channelnumber = kvp.Key.ChannelNumber;

                    if (ChannelIndex.ContainsKey(channelnumber))
                    {
                        // Two record-time checks apply: wall-clock time since StartTimeStamp, then
                        // the device timestamp against the first read. Either one ends the
                        // measurement; a 1,000,000 µs record ends one second after Start even if
                        // no clean sample has arrived.
                        exceededRecordTime = DateTime.Now.Subtract(kvp.Value.StartTimeStamp).TotalMilliseconds * 1000 > this.RecordTimeMicroseconds;

                        if (!exceededRecordTime)
                        {
                            if (kvp.Value.FirstReadTimeStamp != null)
                            {
                                exceededRecordTime = (parameter.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000 > RecordTimeMicroseconds;
                            }
                            else
                            {
                                // Only an error-free sample can set FirstReadTimeStamp, so samples
                                // before the first clean read are not queued.
                                if (!ChannelIndex[channelnumber])
                                {
                                    kvp.Value.FirstReadTimeStamp = parameter.Timestamp;
                                }
                            }
                        }

                        if (exceededRecordTime)
                        {
                            // Only this loop marks the measurement as finished.
                            this.isMeasurementFinished = true;
                            this.cancelPolling = true;
                        }
                        else
                        {
                            lock (kvp.Value.MainQueueLock)
                            {
                                if (kvp.Value.FirstReadTimeStamp != null)
                                {
                                    // The last argument marks the sample valid only when the
                                    // channel was not reported in error in this pass.
                                    kvp.Value.Queue.Enqueue(new QueueValue(parameter.Value, parameter.Timestamp, (long)(parameter.Timestamp.Subtract((DateTime)kvp.Value.FirstReadTimeStamp).TotalMilliseconds) * 1000, !ChannelIndex[channelnumber]));
                                }
                            }
                        }
                    }
                }

                // In case of high resolution mode, sampling sometimes calls lock the code gets stuck here for more than 2 mins
                // to avoid this added 20 ms sleep
                if (samplerate > 20)
                {
                    Thread.Sleep(Convert.ToInt32(samplerate - 20));
                }
            }
            while (!CancelPolling);

            this.Stop();
        }
        #endregion polling methods

        #region private methods

        /// <summary>
        /// Gets the parameters of all polled channels
        /// </summary>
        /// <returns>List of parameters contained in queueDictionary</returns>
        private List<IParameter> GetParameterList()
        {
            // One entry per channel, in queueDictionary enumeration order. A parameter shared by
            // several channels appears more than once.
            List<IParameter> parameters = new List<IParameter>();
            foreach (PollingResource res in queueDictionary.Values)
            {
                parameters.Add(res.Parameter);
            }

            return parameters;
        }

        /// <summary>
        /// Matches by Code and SubCode rather than by reference, so the trigger parameter counts as
        /// present when any channel polls a parameter with the same codes. An empty list returns
        /// false.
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

        #endregion private methods

        /// <summary>
        /// Per-channel polling state, shared between the polling thread and DequeueData callers.
        /// MainQueueLock guards only Queue; PreQueue is used only by ReadNegativeTrigger and
        /// UpdateQueues.
        /// </summary>
        private class PollingResource
        {
            #region Fields

            private Queue<QueueValue> queue;

            private Queue<QueueValue> preQueue;

            private object mainQueueLock = new object();

            private IParameter parameter;

            /// <summary>
            /// Null until the channel's first sample, or until UpdateQueues in the negative-delay
            /// loop. All queued spans are measured from it.
            /// </summary>
            private DateTime? firstReadTimeStamp;

            /// <summary>
            /// Set once from Start, with the same value for every channel of a recording.
            /// </summary>
            private DateTime startTimeStamp;

            #endregion Fields

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the PollingResource class
            /// </summary>
            /// <paramref name="parameter">Parameter to be read from device</paramref>
            /// <paramref name="queue">Queue to store polling data</paramref>
            /// <paramref name="startTime">start time of recording process</paramref>
            public PollingResource(IParameter parameter, Queue<QueueValue> queue, DateTime startTime)
            {
                this.parameter = parameter;
                this.queue = queue;
                this.startTimeStamp = startTime;
                this.preQueue = new Queue<QueueValue>();
            }

            #endregion Constructor

            #region Properties

            public Queue<QueueValue> Queue
            {
                get
                {
                    return this.queue;
                }

                set
                {
                    this.queue = value;
                }
            }

            public Queue<QueueValue> PreQueue
            {
                get
                {
                    return this.preQueue;
                }

                set
                {
                    this.preQueue = value;
                }
            }

            public object MainQueueLock
            {
                get
                {
                    return this.mainQueueLock;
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
                    this.parameter = value;
                }
            }

            public DateTime? FirstReadTimeStamp
            {
                get
                {
                    return this.firstReadTimeStamp;
                }

                set
                {
                    this.firstReadTimeStamp = value;
                }
            }

            public DateTime StartTimeStamp
            {
                get
                {
                    return this.startTimeStamp;
                }
            }

            #endregion Properties
        }

        #region Trigger Condition

        /// <summary>
        /// Result of one trigger evaluation. TriggerTime stays DateTime.MinValue unless the
        /// condition was fulfilled after a read.
        /// </summary>
        private class TriggerCondition
        {
            public DateTime TriggerTime
            {
                get;
                set;
            }

            public IParameter TriggerParameter
            {
                get;
                set;
            }

            public bool IsTriggerFulfilled
            {
                get;
                set;
            }
        }
        #endregion Trigger Condition
        
        /// <summary>
        /// Stop Polling of Data
        /// </summary>
        public void Stop()
        {
            // Called from the polling thread, this only sets the flag, so the parameters are set
            // offline before the thread returns. Called from another thread, it aborts the polling
            // thread and then sets the parameters offline.
            if (Thread.CurrentThread == this.pollingThread)
            {
                this.cancelPolling = true;
            }
            else
            {
                this.CancelPolling = true;
            }
            session.GetSystemService<ICommunicationService>().SetParametersOffline(deviceName, deviceId, deviceReferenceId, GetParameterList().AsReadOnly());
        }

        #region Start

        /// <summary>
        /// Start polling of data
        /// </summary>
        /// <param name="timingSpecifications">Time specification</param>
        /// <param name="triggerSpecifications">Trigger specification</param>
        /// <param name="channels">List of Channels</param>
        /// <param name="isScaleTypeTime">Is Scale type time</param>
        public void Start(ITimingSpecifications timingSpecifications, ITriggerSpecifications triggerSpecifications, ReadOnlyCollection<IChannel> channels, bool isScaleTypeTime)
        {
            // Every argument is checked before any state changes, so a rejected call leaves the
            // previous configuration in place.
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

            // Cleared here; only UpdateQueues sets it again, in the negative-delay loop.
            this.triggerSpecifications.TriggerDelayPoint = 0;

            // Resets edge detection, so a rising, falling or either-edge trigger needs a new
            // arming sample.
            this.firstTriggerValueFound = false;
            this.oldTriggerValue = null;

            this.queueDictionary = new Dictionary<IChannel, PollingResource>();

            // One timestamp for all channels, so the wall-clock record-time checks in
            // ReadForceTrigger start from the same moment.
            DateTime now = DateTime.Now;

            foreach (IChannel channel in channels)
            {
                // A channel listed twice overwrites its earlier entry. Each channel gets its own
                // empty queue.
                this.queueDictionary[channel] = new PollingResource(session.GetSystemService<IDeviceOperations>().GetAssociatedParameter(channel.Variable), new Queue<QueueValue>(), now);
            }

            this.isConfigured = true;

            this.Start();
        }

        /// <summary>
        /// Start polling of data
        /// </summary>
        public void Start()
        {
            if (isConfigured)
            {
                // Trigger source 1 is the only source the polling loops consult.
                ITriggerSource triggerSourceOne = triggerSpecifications.GetTriggerSource((byte)TriggerSourceNumber.TriggerSource1);

                if (triggerSourceOne == null)
                {
                    throw new DataloggerException("Invalid trigger specification");
                }

                long triggerDelay = this.ActualTriggerDelayms;

                // Single and cyclic triggers use the negative-delay loop for delays below zero and
                // the positive loop for zero or more. All other types sample at once in
                // ReadForceTrigger.
                if (triggerSourceOne.TriggerType == TriggerType.Single || triggerSourceOne.TriggerType == TriggerType.Cyclic)
                {
                    if (triggerDelay < 0)
                    {
                        pollingThread = new Thread(new ThreadStart(this.ReadNegativeTrigger));
                    }
                    else if (triggerDelay > 0)
                    {
                        pollingThread = new Thread(new ThreadStart(this.ReadPositiveTrigger));
                    }
                    else if (triggerDelay == 0)
                    {
                        pollingThread = new Thread(new ThreadStart(this.ReadPositiveTrigger));
                    }
                }
                else
                {
                    pollingThread = new Thread(new ThreadStart(this.ReadForceTrigger));
                }

                pollingThread.Name = "POLLING_THREAD";

                this.isMeasurementFinished = false;

                if (pollingThread != null)
                {
                    // Assigning false only resets the flag; the setter aborts the thread only on
                    // true.
                    this.CancelPolling = false;
                    pollingThread.Start();
                }
            }
        }
        #endregion Start

        #region Public Methods

        /// <summary>
        /// Gets queue data
        /// </summary>
        /// <paramref name="channel">tip name</paramref>
        /// <returns>queue containing values</returns>
        public QueueValue[] DequeueData(IChannel channel)
        {
            // Drains every queued sample under the channel's lock, oldest first. Samples are
            // removed, so each is returned once, and an unknown channel yields an empty array.
            var outputQueue = new List<QueueValue>();

            if (queueDictionary.ContainsKey(channel))
            {
                lock (this.queueDictionary[channel].MainQueueLock)
                {
                    while (queueDictionary[channel].Queue.Count > 0 && Thread.CurrentThread.IsAlive)
                    {
                        outputQueue.Add(queueDictionary[channel].Queue.Dequeue());
                    }
                }
            }

            return outputQueue.ToArray();
        }

        /// <summary>
        /// Gets the time at which the recording was started
        /// </summary>
        /// <param name="channel">channel for which the record time is queried</param>
        /// <returns>Date of the recording time</returns>
        public DateTime? GetRecordingStartTime(IChannel channel)
        {
            // Null for an unknown channel or before the channel's first read.
            if (queueDictionary.ContainsKey(channel))
            {
                return queueDictionary[channel].FirstReadTimeStamp;
            }

            return null;
        }
        #endregion Public Methods
    }
}
