namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    /// <summary>
    /// Property of the dataset.
    /// </summary>
    public class DataSetProperty
    {
        /// <summary>
        /// Time base maximum index, which sets the number of segments. 
        /// </summary>
        private int timeBaseSliderMaxIndex;

        /// <summary>
        /// Time base slider actual index.
        /// </summary>
        private int timeBaseSliderActIndex;

        /// <summary>
        /// Time Ruler Datapoint.
        /// </summary>
        private int rulerDataPoint;

        /// <summary>
        /// Time line datapoint.
        /// </summary>
        private int lineDataPoint;

        /// <summary>
        /// Time Ruler Time Value.
        /// </summary>
        private double rulerTimeValue;

        /// <summary>
        /// Time line Value.
        /// </summary>
        private double lineTimeValue;

        /// <summary>
        /// Instance of the variable, which is used for cursor channel.
        /// </summary>
        private IChannel cursorChannel;

        /// <summary>
        /// Instance of the slot key.
        /// </summary>
        private string slotKey;

        /// <summary>
        /// Zoom max Value.
        /// </summary>
        private double zoomXMax;

        /// <summary>
        /// Zoom min value.
        /// </summary>
        private double zoomXMin;

        /// <summary>
        /// Zoom Y Min range value.
        /// </summary>
        private double zoomYMin;

        /// <summary>
        /// Zoom Y Max range value.
        /// </summary>
        private double zoomYMax;

        /// <summary>
        /// Actual Range Minimum Value.
        /// </summary>
        private double xScaleActualRangeMin;

        /// <summary>
        /// Actual Range Maximum Value.
        /// </summary>
        private double xScaleActualRangeMax;

        /// <summary>
        /// Is time Base changed.
        /// </summary>
        private bool timeBaseChanged;

        /// <summary>
        /// Is sample Rate changed.
        /// </summary>
        private bool sampleRateChanged;

        /// <summary>
        /// Is cursor channel changed.
        /// </summary>
        private bool cursorChannelChanged;

        /// <summary>
        /// Is trigger source changed.
        /// </summary>
        private bool triggerSourceChanged;

        /// <summary>
        /// Is trigger delay changed.
        /// </summary>
        private bool triggerDelayChanged;

        /// <summary>
        ///  Is Trigger Condition changed.
        /// </summary>
        private bool triggerConditionChanged;

        /// <summary>
        /// Is Trigger Property chanegd.
        /// </summary>
        private bool triggerPropertiesChanged;

        /// <summary>
        /// Is channel Configuration chanegd ?.
        /// </summary>
        private bool channelConfigurationChanged;

        /// <summary>
        /// Is Cursor Position Changed.
        /// </summary>
        private bool cursorPositionChanged;

        /// <summary>
        /// Is User limits chanegd.
        /// </summary>
        private bool userLimitsChanged;

        /// <summary>
        /// Is XScale Changed.
        /// </summary>
        private bool positionXScaleChanged;

        /// <summary>
        /// Is device status changed.
        /// </summary>
        private bool deviceStatusChanged;

        /// <summary>
        /// Is target trigger data Loaded.
        /// </summary>
        private bool curveDataLoaded;

        /// <summary>
        /// Are cursor values changed.
        /// </summary>
        private bool cursorValuesChanged;

        /// <summary>
        /// Gets Time Base Maximum Index.
        /// </summary>
        public int TimeBaseSliderMaxIndex { get { return this.timeBaseSliderMaxIndex; } }

        /// <summary>
        /// Gets Time Base Actual Index.
        /// </summary>
        public int TimeBaseSliderActIndex { get { return this.timeBaseSliderActIndex; } }

        /// <summary>
        /// Gets or sets Time Ruler Data point.
        /// </summary>
        public int RulerDataPoint { get { return this.rulerDataPoint; } set { this.rulerDataPoint = value; } }

        /// <summary>
        /// Gets or sets line data point.
        /// </summary>
        public int LineDataPoint { get { return this.lineDataPoint; } set { this.lineDataPoint = value; } } 

        /// <summary>
        /// Gets or sets Time Ruler time value.
        /// </summary>
        public double RulerTimeValue { get { return this.rulerTimeValue; } set { this.rulerTimeValue = value; } }
        
        /// <summary>
        /// Gets or sets Time line value.
        /// </summary>
        public double LineTimeValue { get { return this.lineTimeValue; } set { this.lineTimeValue = value; } }

        /// <summary>
        /// Gets or sets Cursor Channel.
        /// </summary>
        public IChannel CursorChannel { get { return this.cursorChannel; } set { this.cursorChannel = value; } }

        /// <summary>
        /// Gets or sets SlotKey.
        /// </summary>
        public string SlotKey { get { return this.slotKey; } set { this.slotKey = value; } }

        /// <summary>
        /// Gets or sets the value of the Zoom Max value.
        /// </summary>
        public double ZoomXMax { get { return this.zoomXMax; } set { this.zoomXMax = value; } }

        /// <summary>
        /// Gets or sets Zoom X Min value.
        /// </summary>
        public double ZoomXMin { get { return this.zoomXMin; } set { this.zoomXMin = value; } }

        /// <summary>
        /// Gets or sets Zoom Y Min value.
        /// </summary>
        public double ZoomYMin { get { return this.zoomYMin; } set { this.zoomYMin = value; } }

        /// <summary>
        /// Gets or sets Zoom Y Max value.
        /// </summary>
        public double ZoomYMax { get { return this.zoomYMax; } set { this.zoomYMax = value; } }

        /// <summary>
        /// Gets or sets the value of the start of a Range of the XAxis of the X-Scale.
        /// </summary>
        public double XScaleActualRangeMin { get { return this.xScaleActualRangeMin; } set { this.xScaleActualRangeMin = value; } }

        /// <summary>
        /// Gets or sets the value of the end of a Range of the XAxis of the X-Scale.
        /// </summary>
        public double XScaleActualRangeMax { get { return this.xScaleActualRangeMax; } set { this.xScaleActualRangeMax = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether time base has changed.
        /// </summary>
        public bool TimeBaseChanged { get { return this.timeBaseChanged; } set { this.timeBaseChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether sample rate has changed.
        /// </summary>
        public bool SampleRateChanged { get { return this.sampleRateChanged; } set { this.sampleRateChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether cursor channel has changed.
        /// </summary>
        public bool CursorChannelChanged { get { return this.cursorChannelChanged; } set { this.cursorChannelChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the trigger source has been changed.
        /// </summary>
        public bool TriggerSourceChanged { get { return this.triggerSourceChanged; } set { this.triggerSourceChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the trigger delay has been changed.
        /// </summary>
        public bool TriggerDelayChanged { get { return this.triggerDelayChanged; } set { this.triggerDelayChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the trigger condition has been changed.
        /// </summary>
        public bool TriggerConditionChanged { get { return this.triggerConditionChanged; } set { this.triggerConditionChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the trigger properties has been changed.
        /// </summary>
        public bool TriggerPropertiesChanged { get { return this.triggerPropertiesChanged; } set { this.triggerPropertiesChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the channel configuration has changed.
        /// </summary>
        public bool ChannelConfigurationChanged { get { return this.channelConfigurationChanged; } set { this.channelConfigurationChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the cursor chnaged its position.
        /// </summary>
        public bool CursorPositionChanged { get { return this.cursorPositionChanged; } set { this.cursorPositionChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether user limits has changed.
        /// </summary>
        public bool UserLimitsChanged { get { return this.userLimitsChanged; } set { this.userLimitsChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the X-Scale hasbeen changed.
        /// </summary>
        public bool PositionXScaleChanged { get { return this.positionXScaleChanged; } set { this.positionXScaleChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the device status has been changed.
        /// </summary>
        public bool DeviceStatusChanged { get { return this.deviceStatusChanged; } set { this.deviceStatusChanged = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the curve has been load.
        /// </summary>
        public bool CurveDataLoaded { get { return this.curveDataLoaded; } set { this.curveDataLoaded = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether the cursor values have beenchanged.
        /// </summary>
        public bool CursorValuesChanged { get { return this.cursorValuesChanged; } set { this.cursorValuesChanged = value; } }

        /// <summary>
        /// Initializes a new instance of the DataSetProperty class.
        /// Every property is indentified, to behave for the actions that has to be taken
        /// when form loads for the first time.
        /// </summary>
        public DataSetProperty()
        {
            // Every change flag starts as true, so the first pass over a new dataset handles every
            // aspect as changed. This is why a new instance must not be taken to mean "nothing
            // changed".
            this.cursorChannelChanged = true;
            this.cursorPositionChanged = true;
            this.userLimitsChanged = true;
            this.channelConfigurationChanged = true;
            this.triggerConditionChanged = true;
            this.triggerDelayChanged = true;
            this.triggerPropertiesChanged = true;
            this.triggerSourceChanged = true;
            this.timeBaseChanged = true;
            this.sampleRateChanged = true;
            this.positionXScaleChanged = true;
            this.deviceStatusChanged = true;
            // CurveDataLoaded is also set to true even though no data has been loaded yet. It
            // takes part in the same "all changed" start state.
            this.curveDataLoaded = true;
            this.cursorValuesChanged = true;
        }
    }
}
