namespace Lanrovel.Engineering.Trend
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Numerics;
    using System.Windows.Forms;

    using Lanrovel.Engineering.Trend.Contracts.Model;
    using Lanrovel.Engineering.Trend.Contracts.Model.Device;
    using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
    using Lanrovel.Engineering.Trend.Contracts.Services;
    using Lanrovel.Engineering.Trend.Contracts.Session;
    using Lanrovel.Engineering.Trend.View;

    /// <summary>
    /// This class implements the IDataSet interface. It defines all properties for the online dataset.
    /// </summary>
    [Serializable]
    public sealed class OnlineDataSet : DataSet
    {
        /// <summary>
        /// Online dataset name.
        /// </summary>
        public const string OnlineDataSetName = "Online";

        /// <summary>
        /// Holds session on which the current plugin runs.
        /// </summary>
        private ISession session;
        
        /// <summary>
        /// Holds the timer object to read and refresh Curves data periodically.
        /// </summary>
        [NonSerialized]
        private System.Windows.Forms.Timer refreshCurvesTimer;

        /// <summary>
        /// Holds the collection of pollmanager objects.
        /// </summary>
        private PollManagers pollManagerCollection = new PollManagers();

        /// <summary>
        /// Holds the refresh rate for curve timer.
        /// </summary>
        private int curveRefreshRate = 100;

        /// <summary>
        /// Initializes a new instance of the OnlineDataSet class.
        /// </summary>
        /// <param name="session">Current open session.</param>
        /// <param name="channels">Collection of channels.</param>
        /// <param name="timingSpecifications">Timing specifications.</param>
        /// <param name="triggerSpecifications">Trigger specifications.</param>
        /// <param name="trendControl">Trend Control.</param>
        public OnlineDataSet(
            ISession session,
            DataloggerChannels channels,
            ITimingSpecifications timingSpecifications,
            ITriggerSpecifications triggerSpecifications,
            TrendControl trendControl)
        {
            // Check for valid session
            if (session == null)
            {
                throw new DataloggerException(Strings.SessionInvalid);
            }

            // Online data starts with auto scaling turned on.
            this.IsAutoScalingEnabled = true;

            this.session = session;
            this.DisplayName = OnlineDataSetName;
            this.TimingSpecifications = timingSpecifications;
            this.TriggerSpecifications = triggerSpecifications;
            this.Channels = channels;
            (this.Channels as DataloggerChannels).DataSet = this;
            this.TrendControl = trendControl;
            // Events are registered after the specifications and channels are assigned, because
            // registration skips any of them that are still null.
            this.RegisterEvents();
            this.DataSetProperties = new DataSetProperty();

            // Creating a new pollmanager instance for this dataset.
            // Because if we hold pollmanager instance during dataset change, the existing values of pollmanager is copied to new dataset too.
            // This creates a problem during export of csv.
            this.pollManagerCollection = new PollManagers();
        }

        /// <summary>
        /// Occurs when measurement started.
        /// </summary>
        public event EventHandler MeasurementStarted;

        /// <summary>
        /// Gets poll manager instance.
        /// </summary>
        public PollManagers PollManagerCollection
        {
            get
            {
               return this.pollManagerCollection;
            }
        }

        /// <summary>
        /// Gets or sets curve refresh rate
        /// </summary>
        public int CurveRefreshRate
        {
            get
            {
                return this.curveRefreshRate;
            }

            set
            {
                this.curveRefreshRate = value;
            }
        }

        /// <summary>
        /// Gets or sets position of the X scale within the time window.
        /// </summary>
        public override double XScalePosition
        {
            get
            {
                return base.XScalePosition;
            }

            set
            {
                base.XScalePosition = value;
                // A change of the X scale position goes through the property-changed handler,
                // which sets PositionXScaleChanged.
                this.OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.X_SCALE_POSITION, value));
            }
        }

        /// <summary>
        /// Occurs when measurement finished.
        /// </summary>
        public event EventHandler MeasurementFinished;

        /// <summary>
        /// Occurs when curve data's changed.
        /// </summary>
        public event EventHandler CurvesDataChanged;

        /// <summary>
        /// Gets a value indicating whether measurement is active or not.
        /// </summary>
        public bool IsMeasuring
        {
            get
            {
                if (this.refreshCurvesTimer == null)
                {
                    return false;
                }

               return this.refreshCurvesTimer.Enabled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether trend is in pause mode.
        /// </summary>
        public bool InPausedMode
        {
            get;
            set;
        }

        /// <summary>
        /// Starts the datalogger and sets the data source for curve.
        /// </summary>
        public void StartDatalogger()
        {
            // Poll managers from an earlier run are discarded so a restart begins with no old
            // data.
            this.pollManagerCollection.Clear();

            // Listeners of Variables
            var deviceVariablesCollection = new Dictionary<dynamic, List<IChannel>>();

            // Populate the device Souces with curve data sources
            foreach (IChannel channel in this.Channels.ToList())
            {
                // Channels are grouped by device reference id so each poll manager receives only
                // the channels of its own device.
                if (!deviceVariablesCollection.ContainsKey(channel.Variable.DeviceReferenceId))
                {
                    deviceVariablesCollection[channel.Variable.DeviceReferenceId] = new List<IChannel>();
                }

                deviceVariablesCollection[channel.Variable.DeviceReferenceId].Add(channel);
                // Create poll managers for devices if error condition is not set due to unsupported library version
                if (channel.Error != DeviceStatus.UnsupportedLibraryVersion)
                {
                    this.pollManagerCollection.Create(
                        channel.Variable.DeviceName, 
                        channel.Variable.DeviceSystemName,
                        channel.Variable.DeviceReferenceId,
                        this.session).ChannelErrorStatusChanged += this.OnPollManagerChannelErrorStatusChanged;
                }
            }

            // Start the device channels reading operation
            if (this.pollManagerCollection.Count > 0)
            {
                foreach (PollManager pollManager in this.pollManagerCollection.ToList())
                {
                    // Every started poll manager has its device's channel group available here,
                    // because each one was created from a channel that added that group above.
                    pollManager.Start(
                        this.TimingSpecifications,
                        this.TriggerSpecifications,
                        deviceVariablesCollection[pollManager.DeviceReferenceId].AsReadOnly(),
                        this.IsScaleTypeTime);
                }
            }

            // A fresh timer is created on every start, and IsMeasuring reports this timer's
            // Enabled state.
            this.refreshCurvesTimer = new System.Windows.Forms.Timer();
            // The rate in milliseconds is read only when measuring starts, so later changes take
            // effect on the next start.
            this.refreshCurvesTimer.Interval = this.curveRefreshRate;
            this.refreshCurvesTimer.Tick += this.OnRefreshCurvesTimer;
            this.refreshCurvesTimer.Start();

            // Listeners are notified only after polling and the curve timer are running.
            if (this.MeasurementStarted != null)
            {
                this.MeasurementStarted.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// This method informs the OnlineDataset that there are changes to the error status of the 
        /// channel(s).
        /// </summary>
        /// <param name="sender">Source responsible for the change of channel error status.</param>
        /// <param name="e">Holds information about the channels whose error status has changed.</param>
        private void OnPollManagerChannelErrorStatusChanged(object sender, ChannelStatusEventArgs e)
        {
            // Update the channel error status in the OnlineDataSet
            foreach (IChannel channel in e.Channels)
            {
                // Channels without an entry in the status collection keep their current error
                // state.
                if (e.ErrorStatusCollection.ContainsKey((int)channel.ChannelNumber))
                {
                    // A true entry marks the variable as failed, and a false entry clears the
                    // error.
                    if (e.ErrorStatusCollection[(int)channel.ChannelNumber])
                    {
                        channel.Error = DeviceStatus.VariableFailed;
                    }
                    else
                    {
                        channel.Error = DeviceStatus.NoError;
                    }
                }
            }

            // The channel status change is passed on through the regular property-changed path
            // with the original arguments as the value.
            this.OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.DATASET_CHANNELSTATUS, e));
        }

        /// <summary>
        /// Resumes curve refresh.
        /// </summary>
        public void ResumeCurveRefresh()
        {
            if (this.pollManagerCollection != null && this.pollManagerCollection.Count > 0)
            {
                foreach (PollManager pollManager in this.pollManagerCollection.ToList())
                {
                    // The timer restarts when at least one poll manager is still polling; if the
                    // timer was already released by a stop it stays stopped.
                    if (pollManager.IsPollingActive && this.refreshCurvesTimer != null)
                    {
                        this.refreshCurvesTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the datalogger.
        /// </summary>
        public void StopDatalogger()
        {
            if (this.refreshCurvesTimer != null)
            {
                // The timer is stopped before polling ends so no tick fires against stopped poll
                // managers, and it is set to null so IsMeasuring returns false.
                this.refreshCurvesTimer.Stop();
                this.refreshCurvesTimer = null;
            }

            if (this.pollManagerCollection != null && this.pollManagerCollection.ToList() != null)
            {
                foreach (PollManager pollManager in this.pollManagerCollection.ToList())
                {
                    if (pollManager.IsPollingActive)
                    {
                        pollManager.Stop();
                    }
                }
            }

            // MeasurementFinished is raised on every call, including when nothing was running.
            if (this.MeasurementFinished != null)
            {
                this.MeasurementFinished.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns true, if a curve for the specified channel is visible.
        /// </summary>
        /// <param name="channelNumber">The channel for which the status is requested.</param>
        /// <returns>true if curve for the specified channel is visible.</returns>
        public override bool IsCurveVisible(int channelNumber)
        {
            IChannel channel = this.Channels.GetChannel(channelNumber);
            if (channel != null)
            {
                // Channel should be visible such that there is a valid variable linked.
                return channel.Visible && this.session.GetSystemService<IEngineerService>().ShowInvisibleParameter(channel);
            }

            return false;
        }

        /// <summary>
        /// Registers events for dataset properties changed.
        /// </summary>
        protected override void RegisterEvents()
        {
            // Timing Specification 
            if (this.TimingSpecifications != null)
            {
                this.TimingSpecifications.TimeBaseChanged += this.OnDataSetPropertyChanged;
                this.TimingSpecifications.SampleRateChanged += this.OnDataSetPropertyChanged;
            }

            // Trigger Specification
            if (this.TriggerSpecifications != null)
            {
                this.TriggerSpecifications.TriggerSourceChanged += this.OnDataSetPropertyChanged;
                this.TriggerSpecifications.TriggerPropertiesChanged += this.OnDataSetPropertyChanged;
                this.TriggerSpecifications.TriggerDelayChanged += this.OnDataSetPropertyChanged;
            }

            // Channels changed.
            if (this.Channels != null)
            {
                this.Channels.ChannelsUpdated += this.OnDataSetPropertyChanged;
            }
        }

        /// <summary>
        /// Called when [data set property changed].
        /// This method passes the generic data set property changed event to the online dataset. It's the called when one of the datasets
        /// properties has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.Property)
            {
                case Property.TIME_BASE:
                    this.DataSetProperties.TimeBaseChanged = true;
                    break;
                case Property.SAMPLE_RATE:
                    this.DataSetProperties.SampleRateChanged = true;
                    break;
                case Property.TRIGGER_DELAY:
                    this.DataSetProperties.TriggerDelayChanged = true;
                    break;
                case Property.TRIGGER_SOURCE:
                    this.DataSetProperties.TriggerSourceChanged = true;
                    break;
                case Property.TRIGGER_PROPERTIES:
                    this.DataSetProperties.TriggerPropertiesChanged = true;
                    break;
                case Property.DATASET_CHANNELS_UPDATED:
                    // A null value is tolerated here and leaves the channel configuration flag
                    // unset.
                    ChannelsUpdatedEventArgs eventArgs = (ChannelsUpdatedEventArgs)e.Value;
                    if (eventArgs != null)
                    {
                        // Any add, remove, update or delete marks the channel configuration as
                        // changed; only updates and deletes need extra handling below.
                        this.DataSetProperties.ChannelConfigurationChanged = true;
                        switch (eventArgs.Action)
                        {
                            case ChannelOperation.Add:
                                break;
                            case ChannelOperation.Remove:
                                break;
                            case ChannelOperation.Update:
                                foreach (IChannel channel in eventArgs.ChannelsUpdated)
                                {
                                    // If variable in start trigger source is changed. Set default values to it.
                                    // Default value is retrieved from new variable, not from previous.
                                    ITriggerSource triggerSource = this.TriggerSpecifications.TriggerSources[1];
                                    if (triggerSource.TriggerType == TriggerType.Channel && 
                                        channel.ChannelNumber == triggerSource.ChannelNumber)
                                    {
                                        // The replacement trigger source is built from the newly
                                        // assigned variable, so its limits are those of the new
                                        // variable, not the previous one.
                                        ITriggerSource defaultTriggerSource = 
                                            this.session.GetSystemService<IDeviceOperations>().GetTriggerSource(
                                            TriggerType.Channel, 
                                            channel); 
                                        double minTriggerValue = defaultTriggerSource.Variable.UserMinValue;
                                        double maxTriggerValue = defaultTriggerSource.Variable.UserMaxValue;

                                        // If the trigger value is within the range of the variable it will be set otherwise it will be set to nearest limit.
                                        // Internal value to be set is based on trigger value not the default one.
                                        double newTriggerValue = triggerSource.TriggerValueUser;
                                        // The old user trigger value is kept when it lies inside
                                        // the new variable's user limits, inclusive at both ends.
                                        // Otherwise it is clamped to the nearest limit: with
                                        // limits 0 and 100, a value of 150 becomes 100 and -20
                                        // becomes 0.
                                        if (newTriggerValue <= maxTriggerValue && newTriggerValue >= minTriggerValue)
                                        {
                                            // Inside the range the internal value is copied rather
                                            // than the user value, so the trigger keeps exactly
                                            // the same internal threshold.
                                            defaultTriggerSource.TriggerValueIntern = triggerSource.TriggerValueIntern;
                                        }
                                        else if (newTriggerValue > maxTriggerValue)
                                        {
                                            defaultTriggerSource.TriggerValueUser = defaultTriggerSource.Variable.UserMaxValue;
                                        }
                                        else if (newTriggerValue < minTriggerValue)
                                        {
                                            defaultTriggerSource.TriggerValueUser = defaultTriggerSource.Variable.UserMinValue;
                                        }

                                        // The trigger edge carries over from the old trigger
                                        // source; only the variable and the value are refreshed.
                                        defaultTriggerSource.TriggerEdge = triggerSource.TriggerEdge;
                                        this.TriggerSpecifications.UpdateTriggerSource(1, defaultTriggerSource);
                                    }

                                    // Updated channels get their user-limit changes routed through
                                    // this handler, which then sets the UserLimitsChanged flag.
                                    channel.UserLimitsChanged += this.OnDataSetPropertyChanged;
                                }

                                break;
                            case ChannelOperation.Delete:
                                // Only the first channel in the delete notification is detached
                                // from user-limit changes.
                                eventArgs.ChannelsUpdated[0].UserLimitsChanged -= this.OnDataSetPropertyChanged;
                                break;
                        }
                    }

                    break;
                case Property.DATASET_USER_LIMITS:
                    this.DataSetProperties.UserLimitsChanged = true;
                    break;
                case Property.X_SCALE_POSITION:
                    this.DataSetProperties.PositionXScaleChanged = true;
                    break;
                case Property.DATASET_CURSOR_VALUES:
                    this.DataSetProperties.CursorValuesChanged = true;
                    break;
            }

            // The flags are set before the base handler runs, so listeners notified from the base
            // already see them.
            base.OnDataSetPropertyChanged(sender, e);
        }

        /// <summary>
        /// Clean-up resources.
        /// </summary>
        /// <param name="disposing">true to cleanup managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Stopping first ends polling and releases the timer before the collections and event
            // subscriptions are torn down.
            this.StopDatalogger();

            if (disposing)
            {
                if (this.refreshCurvesTimer != null)
                {
                    this.refreshCurvesTimer.Dispose();
                }

                if (this.pollManagerCollection != null)
                {
                    this.pollManagerCollection.Clear();
                    this.pollManagerCollection = null;
                }

                // Detaches from all events.
                if (this.TimingSpecifications != null)
                {
                    this.TimingSpecifications.TimeBaseChanged -= this.OnDataSetPropertyChanged;
                    this.TimingSpecifications.SampleRateChanged -= this.OnDataSetPropertyChanged;
                }

                if (this.TriggerSpecifications != null)
                {
                    this.TriggerSpecifications.TriggerSourceChanged -= this.OnDataSetPropertyChanged;
                    this.TriggerSpecifications.TriggerPropertiesChanged -= this.OnDataSetPropertyChanged;
                    this.TriggerSpecifications.TriggerDelayChanged -= this.OnDataSetPropertyChanged;
                }

                if (this.Channels != null)
                {
                    // User-limit handlers were attached per channel during updates, so they are
                    // detached from every channel here.
                    foreach (IChannel channel in this.Channels.ToList())
                    {
                        channel.UserLimitsChanged -= this.OnDataSetPropertyChanged;
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets default values for timing specifications
        /// </summary>
        /// <param name="timeBase">Time base value</param>
        /// <param name="sampleRate">Sample rate value</param>
        public void SetDefaultValueForTimingSpecification(long timeBase, long sampleRate)
        {
            this.TimingSpecifications.TimeBaseMicroseconds = timeBase;
            this.TimingSpecifications.SampleRateMicroseconds = sampleRate;
            // The current record data takes the same time base and sample rate, so both always
            // hold matching values.
            this.TimingSpecifications.CurrentRecordData.SampleRateMicroseconds = this.TimingSpecifications.SampleRateMicroseconds;
            this.TimingSpecifications.CurrentRecordData.TimeBaseMicroseconds = this.TimingSpecifications.TimeBaseMicroseconds;
        }

        /// <summary>
        /// Called when [refresh curves timer].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnRefreshCurvesTimer(object sender, EventArgs e)
        {
            // While paused, data stays in the poll managers' queues and no curve change is
            // reported.
            if (!this.InPausedMode)
            {
                // With no poll managers there is nothing to read, and CurvesDataChanged is not
                // raised.
                if (this.pollManagerCollection.Count == 0)
                {
                    return;
                }
                
                // As soon as one poll manager reports its measurement finished, the whole data
                // logger is stopped; the curve points already queued are still read below in this
                // tick.
                foreach (PollManager pollManager in this.pollManagerCollection.ToList())
                {
                    if (pollManager.IsMeasurementFinished)
                    {
                        this.StopDatalogger();
                        break;
                    }
                }

                foreach (IChannel channelToAdd in this.Channels.ToList())
                {
                    var data = 0d;
                    QueueValue[] queueValue = null;
                    PollManager pollManager = this.pollManagerCollection.GetPollManager(channelToAdd.Variable.DeviceReferenceId);
                    if (pollManager != null)
                    {                        
                        // A channel's queue is read only when its poll manager reports it is ready
                        // to be dequeued; otherwise nothing is added for that channel in this
                        // tick.
                        if (pollManager.IsReadyToDequeue)
                        {
                             queueValue = pollManager.DequeueData(channelToAdd);
                        }

                        if (queueValue != null && queueValue.Length > 0)
                        {                            
                            foreach (QueueValue qValue in queueValue)
                            {
                                // Null entries in the dequeued batch are skipped.
                                if(qValue != null)
                                {
                                    // Values are converted with the invariant culture so that
                                    // string samples parse the same way on every system locale.
                                    data = Convert.ToDouble(qValue.Value, CultureInfo.InvariantCulture);

                                    // Bit-meaning variables are plotted as 0 or 1 for the selected
                                    // bit instead of the raw numeric value; a negative BitNumber
                                    // keeps the raw value.
                                    if (channelToAdd.Variable.IsBitMeaning &&
                                        channelToAdd.Variable.BitNumber >= 0)
                                    {
                                        // Starts at -1 so the value stays defined if the
                                        // conversion to an integer below throws, for example for a
                                        // NaN or infinite sample.
                                        BigInteger numericData = new BigInteger(-1);
                                        try
                                        {
                                            numericData = (BigInteger)data;
                                        }
                                        catch
                                        {
                                            data = -1;
                                        }

                                        // Masks out a single bit: with BitNumber 3 the mask is 2^3
                                        // = 8, so a value of 13 (binary 1101) gives 13 & 8 = 8,
                                        // which the next step caps to 1, while 5 (binary 0101)
                                        // gives 0.
                                        data = (double)(numericData & (BigInteger)Math.Pow(2, channelToAdd.Variable.BitNumber));

                                        // cap it to 0 or 1
                                        if (data > 0)
                                        {
                                            data = 1;
                                        }
                                    }

                                    if (this.IsScaleTypeTime)
                                    {
                                        // Generate date time from device timestamp.
                                        DateTime curentTime = new DateTime(
                                                                 Convert.ToInt16(DateTime.Now.Year),
                                                                 Convert.ToInt16(qValue.Timestamp.Month),
                                                                 Convert.ToInt16(qValue.Timestamp.Day),
                                                                 Convert.ToInt16(qValue.Timestamp.Hour),
                                                                 Convert.ToInt16(qValue.Timestamp.Minute),
                                                                 Convert.ToInt16(qValue.Timestamp.Second),
                                                                 Convert.ToInt16(qValue.Timestamp.Millisecond));
                                        // The time scale works in OLE Automation dates, where
                                        // whole days are the integer part and the time of day is
                                        // the fraction.
                                        double newTime = curentTime.ToOADate(); // Code is intended for OADate for time scale calculations
                                        channelToAdd.CurvePointCollection.AddCurvePoint(new CurvePoint(newTime, data, qValue.IsValid));  
                                    }
                                    else
                                    {
                                        // Pass sampled time in microseconds to calculate Microsecond scale accurately
                                        channelToAdd.CurvePointCollection.AddCurvePoint(new CurvePoint(qValue.SpanFromStartTimeMicroseconds, data, true)); 
                                    }                                    
                                }
                            }
                        }
                    }
                }
              
                if (this.CurvesDataChanged != null)
                {
                    // The timer's own sender and arguments are passed on to listeners.
                    this.CurvesDataChanged.Invoke(sender, e);
                }
            }            
        }

        /// <summary>
        /// Initializes default channels in Online dataset.
        /// </summary>
        internal void InitializeDefaultChannels()
        {
            // Default variables are loaded only when they exist and the stored data logger
            // channels could not be loaded for this dataset.
            if (this.session.GetSystemService<IEngineerService>().IsDefaultVariablesExist &&
                !this.session.GetSystemService<IEngineerService>().GetDataLoggerChannels(this))
            {
                this.session.GetSystemService<IEngineerService>().LoadDefaultVariables(
                    this,
                    this.session.GetSystemService<IDeviceOperations>().MaximumChannels);
            }

            // An Add notification is raised for all channels even when nothing was loaded, so
            // listeners always refresh the channel configuration.
            this.OnDataSetPropertyChanged(
                    this,
                    new PropertyChangedEventArgs(
                    Property.DATASET_CHANNELS_UPDATED,
                    new ChannelsUpdatedEventArgs(this.Channels.ToList(), ChannelOperation.Add)));
        }
    }
}
