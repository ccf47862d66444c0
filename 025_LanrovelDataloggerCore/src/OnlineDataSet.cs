/*
 * Runs the online (live) measurement of a data logger and feeds it into the chart. StartDatalogger
 * groups the configured channels by device and starts one poll manager per device. It then starts
 * a UI timer that, on each tick, takes the queued samples for every channel and appends them as
 * curve points. Changes to timing, trigger, channel and limit settings arrive through
 * OnDataSetPropertyChanged, which records them as flags in DataSetProperties before passing them
 * to the base class. StopDatalogger and Dispose undo the start and the event subscriptions, and
 * the Measurement and CurvesDataChanged events tell listeners where the run stands.
 */
namespace Lanrovel.Datalogger.Core
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Numerics;

    using Lanrovel.Datalogger.Core.View;
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;
    using Lanrovel.Engineering.DataLogger.Contracts.Services;
    
    using System.Globalization;

    #endregion
    #region Summary
    /// <summary>
    /// This class is represent the dataset for online mode.
    /// This dataset contain two collection one for channels and other for curves
    /// And responsible to start the acquisition concurrently to read the data from all
    /// selected channels using Poll manager.
    /// </summary>
    public sealed class OnlineDataSet : DataSet
    {
        /// <summary>
        /// Fixed display name that the constructor assigns to every online data set.
        /// </summary>
        public const string OnlineDataSetName = "Online";

        /// <summary>
        /// Session used to create poll managers and to reach the engineer and device-operation
        /// services; the constructor rejects null, so later calls use it unchecked.
        /// </summary>
        ISession session;
        /// <summary>
        /// Poll managers for the current run, looked up by device reference id; StartDatalogger
        /// clears and refills it, and Dispose sets it to null.
        /// </summary>
        private PollManagers pollManagerCollection = new PollManagers();
        /// <summary>
        /// Created in StartDatalogger and set to null in StopDatalogger, so a null value means no
        /// run is active (see IsMeasuring).
        /// </summary>
        private Timer refreshCurvesTimer;
        /// <summary>
        /// Interval in milliseconds between curve refreshes, so the default of 100 gives ten
        /// refreshes per second.
        /// </summary>
        private int curveRefreshRate = 100; // in milli secs

        // Event to inform listener about the measurement changes
        public event EventHandler MeasurementStarted;
        public event EventHandler MeasurementFinished;
        public event EventHandler CurvesDataChanged;

        /// <summary>
        /// Wires the data set to its specifications and channels and subscribes to their change
        /// events; the session is required and a null one throws a DataloggerException.
        /// </summary>
        public OnlineDataSet(ISession session, 
                             DataloggerChannels channels, ITimingSpecifications timingSpecifications,
                             ITriggerSpecifications triggerSpecifications, TrendControl trendControl)
        {
            if (session == null)
            {
                throw new DataloggerException(Strings.SessionInvalid);
            }
            // Online data keeps arriving, so autoscaling is switched on here for every online set.
            IsAutoScalingEnabled = true; // Enable always in online the autoscaling     
            this.session = session;
            DisplayName = OnlineDataSetName;
          
            TimingSpecifications = timingSpecifications;
            TriggerSpecifications = triggerSpecifications;
            // The channels get a back-reference to this set right after assignment; this cast
            // throws if the passed object is not a DataloggerChannels instance.
            Channels = channels;
            (Channels as DataloggerChannels).DataSet = this;
            // RegisterEvents below reads TimingSpecifications, TriggerSpecifications and Channels,
            // so it must run after they are assigned; called earlier, it would find them null and
            // subscribe to nothing.
            TrendControl = trendControl;

            // Register the Events
            RegisterEvents();
            DataSetProperties = new DataSetProperty();

            // Replaces the instance made by the field initializer with a new, empty collection.
            pollManagerCollection = new PollManagers();
        }

        public PollManagers PollManagerCollection
        {
            get { return pollManagerCollection; }
        }

        /// <summary>
        /// The refresh rate for the timer in milli seconds
        /// </summary>
        public int CurveRefreshRate
        {
            get
            {
                return this.curveRefreshRate;
            }
            set
            {
                // The interval is read only when StartDatalogger creates the timer, so a new value
                // takes effect from the next start, not during a running measurement.
                this.curveRefreshRate = value;
            }
        }
        
        public override double XScalePosition
        {
            get
            {
                return base.XScalePosition;
            }
            set
            {
                // After storing the value, the change is routed through OnDataSetPropertyChanged,
                // which sets PositionXScaleChanged and then notifies the base class.
                base.XScalePosition = value;
                OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.PropertyXPosition, value));
            }
        }

        /// <summary>
        /// Start the Datalogger
        /// </summary>
        public void StartDatalogger()
        {
            // Each start discards the managers of the previous run, so calling it again rebuilds
            // polling from the current channel list.
            pollManagerCollection.Clear();

            Dictionary<object, List<IChannel>> channelListPerDevice = new Dictionary<object, List<IChannel>>();

            foreach (IChannel channel in Channels.ToList())
            {
                // Channels are grouped under their device reference id, so each device's poll
                // manager later gets the whole list of its channels.
                if (!channelListPerDevice.ContainsKey(channel.Variable.DeviceReferenceId))
                {
                    channelListPerDevice[channel.Variable.DeviceReferenceId] = new List<IChannel>();
                }
                channelListPerDevice[channel.Variable.DeviceReferenceId].Add(channel); // Add the channels per device

                // Channels whose device is marked DoesNotExist still join their device's list but
                // never cause a manager to be created, so a device with only such channels is not
                // polled.
                if (channel.Error != DeviceStatus.DoesNotExist)
                {
                    PollManager pollMngr = pollManagerCollection.Create(channel.Variable.DeviceName, 
                        channel.Variable.DeviceSystemName, channel.Variable.DeviceReferenceId, session);
                    pollMngr.ChannelErrorStatusChanged += OnPollManagerChannelErrorStatusChanged;
                }
            }
            // Start the Poll Managers at the end
            if (pollManagerCollection.Count > 0)
            {
                // Polling starts only after all channels are grouped; the dictionary lookup relies
                // on each manager carrying the device reference id it was created with, which is
                // always a key added above.
                foreach (PollManager pollMngr in pollManagerCollection.ToList())
                {
                    pollMngr.Start(TimingSpecifications, TriggerSpecifications,
                                   channelListPerDevice[pollMngr.DeviceReferenceId].AsReadOnly(), IsScaleTypeTime);
                }
            }
            // A Windows Forms timer raises Tick on the UI thread, so the curve points are added on
            // the same thread as the chart that shows them.
            refreshCurvesTimer = new Timer();
            refreshCurvesTimer.Interval = curveRefreshRate;
            refreshCurvesTimer.Tick += this.OnRefreshCurvesTimer;
            refreshCurvesTimer.Start();

            if (MeasurementStarted != null)
            {
                MeasurementStarted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Applies the per-channel error flags reported by a poll manager: the flag map is keyed by
        /// channel number, true marks the data as zero or constantly changing, false marks the
        /// channel as connected, and channels missing from the map keep their status.
        /// </summary>
        void OnPollManagerChannelErrorStatusChanged(object sender, ChannelStatusEventArgs e)
        {
            foreach (IChannel channel in e.Channels)
            {
                if (e.ErrorStatusCollection.ContainsKey((int)channel.ChannelNumber))
                {
                    if (e.ErrorStatusCollection[(int)channel.ChannelNumber])
                    {
                        channel.Error = DeviceStatus.ChannelDataAre0OrConstantlychanging;
                    }
                    else
                    {
                        channel.Error = DeviceStatus.Connected;
                    }
                }
            }
            // PropertyCurrentValueOffline has no case in the override's switch, so it sets no flag
            // and only reaches the base notification.
            OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.PropertyCurrentValueOffline, e));
        }

        /// <summary>
        /// Starts the refresh timer again if at least one poll manager is still polling; Start may
        /// run once per active manager, which leaves an already running timer running.
        /// </summary>
        public void ResumeCurveRefresh()
        {
            if (pollManagerCollection != null && pollManagerCollection.Count > 0)
            {
                foreach (PollManager pollMngr in pollManagerCollection.ToList())
                {
                    if (pollMngr.IsPollingActive && refreshCurvesTimer != null)
                    {
                        refreshCurvesTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Stop the Datalogger
        /// </summary>
        public void StopDatalogger()
        {
            // The timer is stopped and released before polling stops, so no further tick tries to
            // read data; setting it to null also makes IsMeasuring return false.
            if (refreshCurvesTimer != null)
            {
                refreshCurvesTimer.Stop();
                refreshCurvesTimer = null;
            }
            if (pollManagerCollection != null && pollManagerCollection.ToList() != null)
            {
                foreach (PollManager pollmngr in pollManagerCollection.ToList())
                {
                    // Only managers that are still polling are stopped, so a run that has already
                    // finished, or a second call, does not stop a manager twice.
                    if (pollmngr.IsPollingActive)
                    {
                        pollmngr.Stop();
                    }
                }
            }

            if (MeasurementFinished != null)
            {
                MeasurementFinished(this, new EventArgs());
            }
        }

        /// <summary>
        /// A curve is shown only when three checks pass: the channel number resolves to a channel,
        /// the channel is Visible, and the engineer service's ShowInvisibleParameter returns true
        /// for it; any failed check returns false.
        /// </summary>
        public override bool IsCurveVisible(int channelNumber)
        {
            IChannel channel = Channels.GetChannel(channelNumber);
            if (channel != null && channel.Visible)
            {
                if (!session.GetSystemService<IEngineerService>().ShowInvisibleParameter(channel))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only while a refresh timer exists and is enabled, that is, between StartDatalogger
        /// and StopDatalogger.
        /// </summary>
        public bool IsMeasuring
        {
            get
            {
                if (null == refreshCurvesTimer)
                {
                    return false;
                }
                return refreshCurvesTimer.Enabled;
            }
        }

        /// <summary>
        /// Checked on every timer tick; while it is true the timer keeps running but no data is
        /// dequeued and no points are added.
        /// </summary>
        public bool InPausedMode
        {
            get;
            set;
        }

        #region Protected Implementation

        /**
         * Register the events for timing and triggerspecifications at the dataset.
         * This will help to update the change events to update the channel
         * refresh rate.
       */
        protected override void RegisterEvents()
        {
            // Each specification's change events feed OnDataSetPropertyChanged; Dispose removes
            // exactly these subscriptions, so the two lists must be kept in step.
            if (TimingSpecifications != null)
            {
                TimingSpecifications.TimeBaseChanged += OnDataSetPropertyChanged;
                TimingSpecifications.SampleRateChanged += OnDataSetPropertyChanged;
            }
            
            if (TriggerSpecifications != null)
            {
                TriggerSpecifications.TriggerSourceChanged += OnDataSetPropertyChanged;
                TriggerSpecifications.TriggerPropertiesChanged += OnDataSetPropertyChanged;
                TriggerSpecifications.TriggerDelayChanged += OnDataSetPropertyChanged;
            }

            if (Channels != null)
            {
                Channels.ChannelsUpdated += OnDataSetPropertyChanged;
            }

        }

        /// <summary>
        /// Maps each incoming property to its flag in DataSetProperties; properties without a case
        /// set no flag, and every event, handled or not, ends in the base notification.
        /// </summary>
        protected override void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            switch (e.Property)
            {
                case Property.PropertyTimeBaseChanged:
                    DataSetProperties.TimeBaseChanged = true;
                    break;
                case Property.PropertyRangeChanged:
                    DataSetProperties.SampleRateChanged = true;
                    break;
                case Property.PropertyTriggerDelayChanged:
                    DataSetProperties.TriggerDelayChanged = true;
                    break;
                case Property.PropertyTriggerSourceChanged:
                    DataSetProperties.TriggerSourceChanged = true;
                    break;
                case Property.PropertyXPosition:
                    DataSetProperties.PositionXScaleChanged = true;
                    break;
                case Property.SetCursorValues:
                    DataSetProperties.CursorValuesChanged = true;
                    break;
                case Property.PropertyTriggerPropertiesChanged:
                    DataSetProperties.TriggerPropertiesChanged = true;
                    break;
                case Property.ChannelsUpdated:
                    // The value of a ChannelsUpdated event is expected to be a
                    // ChannelsUpdatedEventArgs; a null value skips flagging and per-channel
                    // handling.
                    ChannelsUpdatedEventArgs arg = (ChannelsUpdatedEventArgs)e.Value;
                    if (arg != null)
                    {
                        DataSetProperties.ChannelConfigurationChanged = true;

                        switch (arg.Action)
                        {
                            // Adding or removing channels only raises the configuration flag set
                            // above.
                            case ChannelOperation.Add:
                            case ChannelOperation.Remove:
                                break;
                            case ChannelOperation.Update:
                                foreach (IChannel channel in arg.ChannelsUpdated)
                                {
                                    // Only the second trigger source is kept consistent with
                                    // updated channels: if it is a variable trigger on the updated
                                    // channel, a new trigger source is built from the channel's
                                    // current variable.
                                    ITriggerSource sourceSpecs 
                                        = TriggerSpecifications.TriggerSources[(byte)TriggerSourceNumber.Second];
                                   
                                    if (sourceSpecs.TriggerType == TriggerType.VariableTrigger
                                        && channel.ChannelNumber == sourceSpecs.ChannelNumber)
                                    {
                                        ITriggerSource triggerSpecs
                                        = session.GetSystemService<IDeviceOperations>()
                                          .GetTriggerSource(TriggerType.VariableTrigger, channel);
                                        double value = sourceSpecs.TriggerValueUser;
                                        // The stored user trigger value is clamped to the
                                        // variable's user range: with min 0 and max 100, a value
                                        // of 150 becomes 100, a value of -5 becomes 0, and 50
                                        // keeps its internal value unchanged.
                                        if (value <= triggerSpecs.Variable.UserMaxValue
                                            && value >= triggerSpecs.Variable.UserMinValue)
                                        {
                                            triggerSpecs.TriggerValueIntern = sourceSpecs.TriggerValueIntern;
                                        }
                                        else if (value > triggerSpecs.Variable.UserMaxValue)
                                        {
                                            triggerSpecs.TriggerValueUser = triggerSpecs.Variable.UserMaxValue;
                                        }
                                        else if (value < triggerSpecs.Variable.UserMinValue)
                                        {
                                            triggerSpecs.TriggerValueUser = triggerSpecs.Variable.UserMinValue;
                                        }
                                        triggerSpecs.TriggerEdge = sourceSpecs.TriggerEdge; // Update the Edge type of the trigger source
                                        // The rebuilt source, with its value and the old edge,
                                        // replaces the second trigger source so that the trigger
                                        // follows the channel's new limits.
                                        TriggerSpecifications.UpdateTriggerSource((byte)TriggerSourceNumber.Second, triggerSpecs);
                                    }
                                    // Updated channels also report user-limit changes, which
                                    // arrive here as PropertyUserMinMaxValuesChanged and set
                                    // UserLimitsChanged.
                                    channel.UserLimitsChanged += OnDataSetPropertyChanged;
                                }
                                break;
                            case ChannelOperation.Disable:
                                // On Disable only the first channel in the list has its user-limit
                                // subscription removed.
                                arg.ChannelsUpdated[0].UserLimitsChanged -= OnDataSetPropertyChanged;
                                break;
                        }
                    }
                    break;
                case Property.PropertyUserMinMaxValuesChanged:
                    DataSetProperties.UserLimitsChanged = true;
                    break;
            }
            base.OnDataSetPropertyChanged(sender, e);
        }

        /// <summary>
        /// Stops the measurement first in every case, so timers and polling end even when called
        /// from a finalizer; managed cleanup and unsubscription happen only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            StopDatalogger();
            if (disposing)
            {
                if (refreshCurvesTimer != null)
                {
                    refreshCurvesTimer.Dispose();
                }

                if (pollManagerCollection != null)
                {
                    pollManagerCollection.Clear();
                    pollManagerCollection = null;
                }

                if (TimingSpecifications != null)
                {
                    TimingSpecifications.TimeBaseChanged -= OnDataSetPropertyChanged;
                    TimingSpecifications.SampleRateChanged -= OnDataSetPropertyChanged;
                }

                if (TriggerSpecifications != null)
                {
                    TriggerSpecifications.TriggerSourceChanged -= OnDataSetPropertyChanged;
                    TriggerSpecifications.TriggerPropertiesChanged -= OnDataSetPropertyChanged;
                    TriggerSpecifications.TriggerDelayChanged -= OnDataSetPropertyChanged;
                }

                if (Channels != null)
                {
                    // Unsubscribes every current channel from user-limit events, mirroring the
                    // subscriptions made for Update operations.
                    foreach (IChannel channel in Channels.ToList())
                    {
                        channel.UserLimitsChanged -= OnDataSetPropertyChanged;
                    }
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// This method will set the default value for the timing specification
        /// </summary>
        public void SetDefaultValueForTimingSpecification(long timeBase, long sampleRate)
        {
            // Writes the given time base and sample rate, both in microseconds, and then copies
            // the stored values into the current record data so both stay in step.
            TimingSpecifications.TimeBaseMicroseconds = timeBase;
            TimingSpecifications.SampleRateMicroseconds = sampleRate;
            TimingSpecifications.CurrentRecordData.SampleRateMicroseconds = TimingSpecifications.SampleRateMicroseconds;
            TimingSpecifications.CurrentRecordData.TimeBaseMicroseconds =  TimingSpecifications.TimeBaseMicroseconds;
        }
        #endregion

        #region Private Implementation

        ///Callback of RefreshCurvesTimer to add points to graph.
        private void OnRefreshCurvesTimer(object sender, EventArgs e)
        {
            // InPausedMode suppresses the graph refresh while the pause button is active.
            if (!InPausedMode)
            {
                // With no poll managers there is nothing to dequeue, so the tick neither adds
                // points nor raises CurvesDataChanged.
                if (pollManagerCollection.Count == 0)
                {
                    return;
                }

                // When any device reports its measurement as finished, the whole run is stopped;
                // the rest of this tick still runs, so samples already queued are still drawn.
                foreach (PollManager pm in pollManagerCollection.ToList())
                {
                    if (pm.IsMeasurementFinished)
                    {
                        this.StopDatalogger();
                        break;
                    }
                }

                foreach (IChannel channel in Channels.ToList())
                {
                    double calculatedValue = 0;
                    QueueValue[] channelValues = null;
                    // Each channel is served by the poll manager of its device; channels with no
                    // manager, such as those whose device does not exist, get no points.
                    PollManager currentPollManager = pollManagerCollection.GetPollManager(channel.Variable.DeviceReferenceId);

                    if (currentPollManager != null)
                    {
                        // Data is taken only once the manager is ready to dequeue; otherwise
                        // channelValues stays null and the channel is skipped for this tick.
                        if (currentPollManager.IsReadyToDequeue)
                        {
                            channelValues = currentPollManager.DequeueData(channel);
                        }

                        if (channelValues != null && channelValues.Length > 0)
                        {
                            foreach (QueueValue data in channelValues)
                            {
                                if (data != null)
                                {
                                    //Doing the conversin once for normal as well as bitmeaning data
                                    calculatedValue = Convert.ToDouble(data.Value, CultureInfo.InvariantCulture);

                                    // Bit-meaning channels plot a single bit as 0 or 1: with
                                    // BitNumber 3 the mask is 8, so a raw value of 13 (binary
                                    // 1101) gives 8 and is plotted as 1, while 5 (binary 0101)
                                    // gives 0.
                                    if (channel.Variable.IsBitMeaning == true &&
                                        channel.Variable.BitNumber >= 0)
                                    {
                                        BigInteger b = new BigInteger(-1);
                                        try
                                        {
                                            b = (BigInteger)calculatedValue;
                                        }
                                        catch
                                        {
                                            calculatedValue = -1;
                                        }
                                        calculatedValue = (double)(double)(b & (BigInteger)Math.Pow(2f, channel.Variable.BitNumber));
                                        if (calculatedValue > 0)
                                        {
                                            calculatedValue = 1;
                                        }
                                    }

                                    // On a time scale the X value is the sample's wall-clock time
                                    // as an OLE Automation date (days as a double), built from the
                                    // current year plus the sample's month to millisecond, and
                                    // validity comes from the sample.
                                    if (IsScaleTypeTime)
                                    {
                                        DateTime localTime = new DateTime(
                                            Convert.ToInt16(DateTime.Now.Year),
                                            Convert.ToInt16(data.Timestamp.Month),
                                            Convert.ToInt16(data.Timestamp.Day),
                                            Convert.ToInt16(data.Timestamp.Hour),
                                            Convert.ToInt16(data.Timestamp.Minute),
                                            Convert.ToInt16(data.Timestamp.Second),
                                            Convert.ToInt16(data.Timestamp.Millisecond));

                                        double val = localTime.ToOADate();
                                        channel.CurvePointCollection.AddCurvePoint(new CurvePoint(val, calculatedValue, data.IsValid));
                                    }
                                    else
                                    {
                                        // On a relative scale the X value is the time since the
                                        // start in microseconds, and every point is marked valid.
                                        channel.CurvePointCollection.AddCurvePoint(new CurvePoint(
                                                                                    data.SpanFromStartTimeMicroseconds,
                                                                                    calculatedValue, true));
                                    }
                                }
                            }
                        }
                    }
                } // End for each channel
                // Listeners are told once per tick, after all channels are processed, and they
                // receive the timer's own sender and arguments.
                if (CurvesDataChanged != null)
                {
                    CurvesDataChanged(sender, e);
                }
            }
        }

        internal void InitializeDefaultChannels()
        {
               // Default variables are loaded, up to the device's maximum channel count, only when
               // defaults exist and the engineer service's GetDataLoggerChannels returns false for
               // this set.
               if (session.GetSystemService<IEngineerService>().IsDefaultVariablesExist
                    && !session.GetSystemService<IEngineerService>().GetDataLoggerChannels(this))
              {
                  session.GetSystemService<IEngineerService>().LoadDefaultVariables(this,
                      session.GetSystemService<IDeviceOperations>().MaximumChannels);
              }
            // The channel list is always reported as added, whether or not defaults were loaded,
            // so ChannelConfigurationChanged is set and listeners see the current channels.
            OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.ChannelsUpdated, 
                new ChannelsUpdatedEventArgs(Channels.ToList(), ChannelOperation.Add)));          
        }
        
        #endregion
       
    }
}
#endregion
