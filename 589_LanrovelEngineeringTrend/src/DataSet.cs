/*
 * Holds the view state of a trend chart over a set of channels (x-scale offset, cursor channel,
 * ruler and second-line positions) and pushes scaled curve data to a TrendControl.
 * GetScaledCurveXValue adds the x-scale offset to each raw x value, and
 * GetNearestDataPointFromXPosition searches in that shifted scale, so ruler snapping, cursor
 * readouts and drawing all use the same x axis. SetRulerGridScaleXPosition snaps the ruler to the
 * nearest sample among visible channels and then re-snaps the second line at its stored
 * LineTimeValue; GetCursorDateTime later reads y values at those two stored positions. Setting
 * XScalePosition or a different CursorChannel raises DataSetPropertyChanged, and
 * OnDataSetPropertyChanged redraws every curve when the point count changes before forwarding the
 * event. DrawCurve fills three buffers shared by all channels and passes them to
 * TrendControl.UpdateChartData, so TrendControl must be assigned before any drawing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
using Lanrovel.Engineering.Trend.HelperClasses;
using Lanrovel.Engineering.Trend.View;
using Lanrovel.Engineering.Trend.Contracts.Model;
using System.Globalization;

namespace Lanrovel.Engineering.Trend
{
    /// <summary>
    /// Contains an array of Channels with its collection
    /// </summary>
    public abstract class DataSet : IDisposable, IDataSet
    {
        #region Private Fields

        /// <summary>
        /// Assigned only through the protected Channels setter and set to null by Dispose, so most
        /// members here throw a NullReferenceException if used before a derived class assigns it or
        /// after disposal.
        /// </summary>
        private IChannels channels;
        private int curveClicked;
        private bool isZoomActive;
        /// <summary>
        /// Starts as true; nothing in this class reads it, so any switch between time and trigger
        /// scaling depends on the code that reads the property.
        /// </summary>
        private bool isScaleTypeTime = true;
        private ITimingSpecifications timingSpecifications;
        private DataSetProperty dataSetProperty;
        private string comment = string.Empty;
        private ITriggerSpecifications triggerSpecifications;
        private double xScalePosition;
        private bool isCursorTabVisible;
        private string displayName = string.Empty;
        private TrendControl trendControl;
        /// <summary>
        /// These three buffers are shared by every channel that DrawCurve handles and are resized
        /// to the current channel's point count, so after a call they hold the last channel drawn;
        /// UpdateChartData receives these same array instances.
        /// </summary>
        private double[] dManipulatedXValue;
        private double[] dManipulatedYValue;
        private int[] errors;
        /// <summary>
        /// Cleared and refilled on every read of AllCursors, so one list instance backs every
        /// collection that AllCursors has returned.
        /// </summary>
        private List<CursorFrameDetails> allCursorFrames;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// Raised by the XScalePosition and CursorChannel setters and forwarded by
        /// OnDataSetPropertyChanged, with this instance as sender in every case.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> DataSetPropertyChanged;

        #endregion Public Events

        #region Protected Constructors

        /// <summary>
        /// Empty arrays let the first DrawCurve call resize from zero length, and creating
        /// DataSetProperty here lets CursorChannel and the ruler members use it without a null
        /// check.
        /// </summary>
        protected DataSet()
        {
            dataSetProperty = new DataSetProperty();
            allCursorFrames = new List<CursorFrameDetails>();
            dManipulatedXValue = new double[] { };
            dManipulatedYValue = new double[] { };
            errors = new int[] { };
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Gets Upper Line Scaling Position.
        /// </summary>
        /// <exception cref="DataloggerException"></exception>
        private double LineScalePosition
        {
            // Converts the stored LineDataPoint index to a scaled x value on the cursor channel;
            // reading it with no cursor channel set throws instead of returning a position.
            get
            {
                if (CursorChannel == null)
                {
                    throw new DataloggerException("Cursor channel is null");
                }
                return GetScaledCurveXValue(CursorChannel, dataSetProperty.LineDataPoint);
            }
        }

        /// <summary>
        /// Gets or sets to verify whether zoom functionality is still enabled.
        /// </summary>
        public bool IsZoomingActive
        {
            get
            {
                return isZoomActive;
            }
            set
            {
                isZoomActive = value;
            }
        }
        /// <summary>
        /// IDataSet clicked on curve
        /// </summary>
        public int CurveClicked
        {
            get
            {
                return curveClicked;
            }
            set
            {
                curveClicked = value;
            }
        }

        public bool IsAutoScalingEnabled { get; set; }

        /// <summary>
        /// Verify if Scaling is on Time or Trigger
        /// </summary>
        /// <value>
        /// <c>true</c> if Scaling Type is time; otherwise, <c>false</c>.
        /// </value>
        public bool IsScaleTypeTime
        {
            get
            {
                return isScaleTypeTime;
            }
            set
            {
                isScaleTypeTime = value;
            }
        }

        public ITriggerSpecifications TriggerSpecifications
        {
            get
            {
                return triggerSpecifications;
            }
            set
            {
                triggerSpecifications = value;
            }
        }

        /// <summary>
        /// Gets or sets sampling specifications.
        /// </summary>
        public ITimingSpecifications TimingSpecifications
        {
            get
            {
                return timingSpecifications;
            }
            set
            {
                timingSpecifications = value;
            }
        }

        /// <summary>
        /// In the base class this value is the offset that GetScaledCurveXValue adds to every
        /// channel's x values, so changing it shifts every curve and every ruler search.
        /// </summary>
        public virtual double XScalePosition
        {
            get
            {
                return xScalePosition;
            }
            set
            {
                // The changed flag is set and the event raised on every assignment, even when the
                // new value equals the old one.
                xScalePosition = value;
                dataSetProperty.PositionXScaleChanged = true;
                if (DataSetPropertyChanged != null)
                {
                    this.DataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.PositionXScale, value));
                }
            }
        }

        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
            }
        }

        /// <summary>
        /// Gets or sets Variables
        /// </summary>
        public IEnumerable<int> RulerLatchChannelEnumerable { get; set; }

        /// <summary>
        /// Gets or sets Variable for Ruler line
        /// </summary>
        public IEnumerable<int> RulerLineLatchChannelEnumerable { get; set; }

        public DataSetProperty DataSetProperties
        {
            get
            {
                return this.dataSetProperty;
            }
            set
            {
                dataSetProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets All channels
        /// </summary>
        public IChannels Channels
        {
            get
            {
                return channels;
            }
            protected set
            {
                channels = value;
            }
        }

        /// <summary>
        /// Gets or sets value representing cursor visibility
        /// </summary>
        public bool CursorTabVisible
        {
            get
            {
                return isCursorTabVisible;
            }
            set
            {
                isCursorTabVisible = value;
            }
        }

        public IChannel CursorChannel
        {
            get
            {
                return dataSetProperty.CursorChannel;
            }
            set
            {
                // Interfaces cannot overload ==, so this is a reference check: assigning the same
                // channel again sets no flag and raises no event.
                if (dataSetProperty.CursorChannel == value)
                {
                    return;
                }
                dataSetProperty.CursorChannel = value;
                dataSetProperty.CursorChannelChanged = true;
                if (DataSetPropertyChanged != null)
                {
                    this.DataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.CursorChannel, value));
                }
            }
        }

        /// <summary>
        /// Returns with no change when channels is null; the channels scanned come from the
        /// Channels property, by number from 1 through maxChannels inclusive, and only visible
        /// channels with at least one sample become candidates.
        /// </summary>
        public void SetRulerGridScaleXPosition(IChannels channels, double horizontalRulerGridScalePosition, int maxChannels)
        {
            if (channels == null)
            {
                return;
            }
            var dataPoint = 0;
            var minNearestValue = 0d;
            // Cleared first, so every early return below leaves no latched channels from an
            // earlier call.
            RulerLatchChannelEnumerable = null;
            var nearestChannelList = new List<Tuple<int, double, double>>();
            IChannel activeChannel = null;
            for (var index = 1; index <= maxChannels; index++)
            {
                activeChannel = Channels.GetChannel(index);
                if ((activeChannel != null) && activeChannel.Visible)
                {
                    // Channels without samples are left out of the candidates.
                    if (activeChannel.CurvePointCollection.Count <= 0)
                        continue;
                    dataPoint = GetNearestDataPointFromXPosition(activeChannel, horizontalRulerGridScalePosition);
                    minNearestValue = this.GetScaledCurveXValue(activeChannel, dataPoint);
                    // Each candidate is (channel number, snapped scaled x, distance from the
                    // requested position).
                    nearestChannelList.Add(new Tuple<int, double, double>((int)activeChannel.ChannelNumber, minNearestValue, Math.Abs(horizontalRulerGridScalePosition - minNearestValue)));
                }
            }
            if (nearestChannelList.Count == 0) // Check no visible channel is available
            {
                return;
            }
            // The candidate closest to the request wins; e.g. a request of 5.0 with channel 1
            // snapping to 4.9 (distance 0.1) and channel 2 to 5.2 (0.3) gives 4.9. OrderBy is
            // stable, so on equal distances the lower-numbered channel wins, and the filter below
            // then keeps every channel whose snapped x exactly equals that value.
            minNearestValue = nearestChannelList.OrderBy(item => item.Item3).First().Item2;
            //Select the enumeration of channel number of which x position is selected
            var items = nearestChannelList.Where(nearestVal => nearestVal.Item2.Equals(minNearestValue)).Select(nearestVal => nearestVal.Item1).ToList();
            RulerLatchChannelEnumerable = items;
            if (!RulerLatchChannelEnumerable.Any())
            {
                return;
            }
            // The returned index is an index into this channel's own point collection.
            IChannel ChannelId = Channels.GetChannel(RulerLatchChannelEnumerable.First()); // Get any one channel from the collection of channel id's which have same x position, because all these channel share same x-Coordinate so any one can be passed for GetNearestDataPointFromXPosition() 
            if (ChannelId == null)
            {
                return;
            }

            // The index is searched again on the first latched channel, so RulerDataPoint is an
            // index into that channel's points.
            dataPoint = GetNearestDataPointFromXPosition(ChannelId, minNearestValue);
            dataSetProperty.RulerTimeValue = minNearestValue;
            dataSetProperty.RulerDataPoint = dataPoint;

            // The second line is re-snapped at its own stored position, so
            // RulerLineLatchChannelEnumerable and LineDataPoint match the current data after every
            // ruler move.
            this.SetRulerLineGridScaleXPosition(dataSetProperty.LineTimeValue, maxChannels);
        }

        /// <summary>
        /// Runs the same nearest-sample search as SetRulerGridScaleXPosition for the second line
        /// and writes LineTimeValue, LineDataPoint and RulerLineLatchChannelEnumerable; unlike the
        /// ruler method it has no null check of its own and reads Channels directly.
        /// </summary>
        private void SetRulerLineGridScaleXPosition(double horizontalLineGridScalePosition, int maxChannels)
        {
            RulerLineLatchChannelEnumerable = null;
            var dataPoint = 0;
            var minNearestValue = 0d;
            var nearestChannelList = new List<Tuple<int, double, double>>();
            IChannel activeChannel = null;
            for (var index = 1; index <= maxChannels; index++)
            {
                activeChannel = Channels.GetChannel(index);

                if ((activeChannel != null) && activeChannel.Visible)
                {
                    if (activeChannel.CurvePointCollection.Count <= 0)
                        continue;
                    dataPoint = GetNearestDataPointFromXPosition(activeChannel, horizontalLineGridScalePosition);
                    minNearestValue = this.GetScaledCurveXValue(activeChannel, dataPoint);
                    nearestChannelList.Add(new Tuple<int, double, double>((int)activeChannel.ChannelNumber, minNearestValue, Math.Abs(horizontalLineGridScalePosition - minNearestValue)));
                }
            }

            if (nearestChannelList.Count == 0) // Check no visible channel is available
            {
                return;
            }
            // Same winner rule as the ruler: smallest distance, lowest channel number on a tie,
            // then every channel with exactly that snapped x.
            minNearestValue = nearestChannelList.OrderBy(item => item.Item3).First().Item2;
            //Select the enumeration of channel number of which x position is selected
            var items = nearestChannelList.Where(nearestVal => nearestVal.Item2.Equals(minNearestValue)).Select(nearestVal => nearestVal.Item1).ToList();
            RulerLineLatchChannelEnumerable = items;
            if (!RulerLineLatchChannelEnumerable.Any())
            {
                return;
            }
            IChannel ChannelId = Channels.GetChannel(RulerLineLatchChannelEnumerable.First()); // Get any one channel from the collection of channel id's which have same x position, because all these channel share same x-Coordinate so any one can be passed for GetNearestDataPointFromXPosition() 
            if (ChannelId == null)
            {
                return;
            }

            dataPoint = GetNearestDataPointFromXPosition(ChannelId, minNearestValue);

            // Stored as the snapped sample x, not the requested position, so a later call with
            // this value snaps to the same sample.
            dataSetProperty.LineTimeValue = minNearestValue;
            dataSetProperty.LineDataPoint = dataPoint;
        }

        /// <summary>
        /// Gets Positioned time in micro seconds
        /// </summary>
        public double PoxXUserMicroseconds
        {
            // The current scale position multiplied by the time base; e.g. 2.5 with a time base of
            // 1000 gives 2500. A null TimingSpecifications throws a NullReferenceException here.
            get
            {
                return (this.XScalePosition * this.TimingSpecifications.TimeBaseMicroseconds);
            }
        }

        /// <summary>
        /// A point-count change redraws all channels with autoscale on; for ChannelAdded, Value is
        /// cast to ChannelsUpdatedEventArgs, and any other type throws InvalidCastException. The
        /// event is forwarded in every case, even when e is null.
        /// </summary>
        protected virtual void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                switch (e.Property)
                {
                    case Property.CurvePointCount:
                        this.DrawCurves(CurveDraw.All, true);
                        break;
                    case Property.ChannelAdded:
                        var args = (ChannelsUpdatedEventArgs)e.Value;
                        if (args != null)
                        {
                            var action = args.Action;
                        }
                        break;
                }
            }
            if (this.DataSetPropertyChanged != null)
            {
                this.DataSetPropertyChanged(this, e);
            }
        }

        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
            protected set
            {
                displayName = value;
            }
        }
        // Obtain the X offset based on cursor channel and return the scaled curve value
        public double GetScaledCurveXValue(IChannel channel, int rulerPoint)
        {
            // E.g. a raw x of 3.0 at rulerPoint with an offset of 0.5 returns 3.5. Any exception,
            // such as a bad index or a null channel, gives -1 instead of propagating.
            try
            {
                return channel.GetCurveXValueByIndex(rulerPoint) + GetXScalePositionUsingChannel(channel);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// The base version returns the shared field, not the virtual XScalePosition property, so
        /// an override of that property does not change curve positions unless this method is
        /// overridden too.
        /// </summary>
        protected virtual double GetXScalePositionUsingChannel(IChannel channel)
        {
            return this.xScalePosition;
        }

        /// <summary>
        /// The frame starts with HasError set, so an exception at any step, including a null
        /// activeChannel, returns a frame marked as failed rather than throwing. Ruler and line
        /// values are read at the positions stored in dataSetProperty.
        /// </summary>
        public CursorFrameDetails GetCursorDateTime(IChannel activeChannel, bool isAutoScale = true)
        {
            CursorFrameDetails cur = null;
            try
            {
                cur = new CursorFrameDetails() { HasError = true };
                cur.ChannelNumber = activeChannel.ChannelNumber;
                var dataPoint = 0;
                var lineDataPoint = 0;
                double YValue = 0;
                double lineYValue = 0;

                dataPoint = GetNearestDataPointFromXPosition(activeChannel, dataSetProperty.RulerTimeValue);
                // An empty channel makes the search return 0, which fails the count check, so the
                // value is null rather than an exception.
                if ((dataPoint < 0) || dataPoint >= activeChannel.CurvePointCollection.Count)
                {
                    cur.VerticalValue = null;
                }
                else
                {
                    YValue = activeChannel.GetUserCurveYValueByIndex(dataPoint);
                    cur.VerticalValue = Utility.GetRoundedValue(YValue, activeChannel.UserDecimalPosition);
                }
                lineDataPoint = GetNearestDataPointFromXPosition(activeChannel, dataSetProperty.LineTimeValue);
                if ((lineDataPoint < 0) || lineDataPoint >= activeChannel.CurvePointCollection.Count)
                {
                    cur.VerticalLineValue = null;
                }
                else
                {
                    lineYValue = activeChannel.GetUserCurveYValueByIndex(lineDataPoint);
                    cur.VerticalLineValue = Utility.GetRoundedValue(lineYValue, activeChannel.UserDecimalPosition);
                }
                // When one side was null its y stays 0, so the delta is the other value's
                // magnitude; e.g. a ruler value of 12.3 with no line value gives a delta of 12.3.
                cur.VerticalDelta = Utility.GetRoundedValue(Math.Abs(YValue - lineYValue), activeChannel.UserDecimalPosition);

                cur.HasError = false;
                return cur;
            }
            catch
            {
                cur.HasError = true;
                return cur;
            }
        }

        /// <summary>
        /// Each call moves by a fixed 0.1, and goes through the XScalePosition setter, so every
        /// step raises DataSetPropertyChanged.
        /// </summary>
        public virtual void MovePositionX(LeftRight setPosition, bool fast)
        {
            var scalePosition = 0.1;
            switch (setPosition)
            {
                case LeftRight.Left:
                    // Rounding to two decimals stops repeated steps from drifting; e.g. 0.3 - 0.1
                    // is stored as 0.2 rather than 0.19999999999999998.
                    this.XScalePosition = Math.Round(this.XScalePosition - scalePosition, 2);
                    break;
                case LeftRight.Right:
                    this.XScalePosition = Math.Round(this.XScalePosition + scalePosition, 2);
                    break;
                default:
                    // Nothing to do here
                    break;
            }
        }

        /// <summary>
        /// Assumes x values rise with the index: positions past either end clamp to the last or
        /// first index, and inside the range a linear scan skips points whose value is not OK and
        /// picks the nearer of the last point below and the first point at or above. On equal
        /// distance the later point wins; e.g. points at 1.0 and 2.0 give index 1 for 1.5 but index
        /// 0 for 1.4 (0.4 against 0.6).
        /// </summary>
        protected int GetNearestDataPointFromXPosition(IChannel channel, double positionScaleToSearch)
        {
            int resultPointPosition = 0;
            int prePoint = 0;
            var curvePoint = 0d;

            if (channel.CurvePointCollection.Count <= 0)
            {
                return resultPointPosition;
            }
            else if (positionScaleToSearch > GetScaledCurveXValue(channel, channel.CurvePointCollection.Count - 1))
            {
                // Compared against scaled values, so the clamp follows the current x-scale offset.
                resultPointPosition = channel.CurvePointCollection.Count - 1;
                return resultPointPosition;
            }
            else if (positionScaleToSearch < GetScaledCurveXValue(channel, 0))
            {
                resultPointPosition = 0;
                return resultPointPosition;
            }

            // prePoint starts at 0 and moves only on valid points below the target, so invalid
            // points are never chosen as the lower neighbour after the first.
            for (int i = 0; i < channel.CurvePointCollection.Count; i++)
            {
                if (!channel.GetCurveValueOkByIndex(i))
                    continue;

                curvePoint = this.GetScaledCurveXValue(channel, i);
                if (curvePoint == positionScaleToSearch)
                {
                    resultPointPosition = i;
                    return resultPointPosition;
                }
                else if (curvePoint >= positionScaleToSearch)
                {
                    // Both distances are measured in the same scaled units as the search position.
                    var d1 = Math.Abs(this.GetScaledCurveXValue(channel, prePoint) - positionScaleToSearch);
                    var d2 = Math.Abs(this.GetScaledCurveXValue(channel, i) - positionScaleToSearch);
                    if (d1 < d2)
                    {
                        resultPointPosition = prePoint;
                        return resultPointPosition;
                    }
                    else
                    {
                        resultPointPosition = i;
                        return resultPointPosition;
                    }
                }
                else
                {
                    prePoint = i;
                }
            }
            // If "position_to_search" is greater than the length of the Trend
            // it returns the nearest point which is the last index.
            return resultPointPosition;
        }

        /// <summary>
        /// Returns the numbers of channels that hold curve points, sorted ascending; the result is
        /// a read-only wrapper over a new list, so callers cannot change the dataset through it.
        /// </summary>
        public virtual ReadOnlyCollection<int> GetAddedChannels(bool curveUnloaded, bool curveLoaded)
        {
            var list = new List<int>();
            var lists = Channels.ToList().ToList();
            foreach (IChannel ch in lists)
            {
                if (ch.HasCurvePoints)
                {
                    list.Add((int)ch.ChannelNumber);
                }
            }
            if (Channels.Count > 0)
            {
                list.Sort();
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Returns false for an unknown channel number as well as for a hidden channel.
        /// </summary>
        public virtual bool IsCurveVisible(int channelNumber)
        {
            IChannel channel = channels.GetChannel(channelNumber);
            return channel != null && channel.Visible;
        }

        /// <summary>
        /// Follows the standard dispose pattern; only references are released, so calling Dispose
        /// twice has no further effect.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose(bool disposing)
        {
            // Once these are null, the members that read Channels, TrendControl or
            // TimingSpecifications throw NullReferenceException.
            if (disposing)
            {
                // free managed resources
                trendControl = null;
                triggerSpecifications = null;
                timingSpecifications = null;
                channels = null;
            }
        }

        public TrendControl TrendControl
        {
            get
            {
                return trendControl;
            }
            set
            {
                trendControl = value;
            }
        }

        /// <summary>
        /// Builds one frame per channel on each read from the current ruler and line positions, so
        /// reading it is as costly as a full cursor evaluation.
        /// </summary>
        public ReadOnlyCollection<CursorFrameDetails> AllCursors
        {
            get
            {
                // Clearing the shared list also changes any collection returned by an earlier
                // read.
                allCursorFrames.Clear();
                foreach (IChannel channel in Channels.ToList())
                {
                    allCursorFrames.Add(GetCursorDateTime(channel));
                }
                return allCursorFrames.AsReadOnly();
            }
        }

        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Always returns a new default frame, whatever activeChannel is.
        /// </summary>
        public CursorFrameDetails GetCursorValues(IChannel activeChannel)
        {
            return new CursorFrameDetails();
        }

        /// <summary>
        /// Derived classes supply their event wiring here.
        /// </summary>
        protected abstract void RegisterEvents();

        /// <summary>
        /// Draws curve of single channel
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="curveDirection"></param>
        public void DrawCurve(IChannel channel, CurveDraw curveDirection, bool isAutoScale)
        {
            // Returns early when the channel has no points. With autoscale on, each y is the
            // transformed user value; with it off, y becomes sign*(value+offset)/divY+posY, e.g.
            // value 10, offset 2, divY 4, posY 1 gives 4, or -2 with CurveInverse set. A
            // DivYUserValue of 0 yields infinities through double division.
            Collection<CurvePoint> manipulatedcurvePointCollection = new Collection<CurvePoint>();
            if (channel.CurvePointCollection != null)
            {
                var count = channel.CurvePointCollection.Count;
                if (count == 0)
                {
                    return;
                }
                var negativeFlag = (channel.CurveInverse) ? -1 : +1;

                if (dManipulatedYValue.Length != count)
                {
                    Array.Resize(ref dManipulatedYValue, count);
                }
                if (dManipulatedXValue.Length != count)
                {
                    Array.Resize(ref dManipulatedXValue, count);
                }
                if (errors.Length != count)
                {
                    Array.Resize(ref errors, count);
                }
                double divYUser = channel.DivYUserValue;
                double posY = channel.YScalePosition;
                double offsetYUserValue = channel.OffsetYUserValue;
                manipulatedcurvePointCollection.Clear();

                for (int i = 0; i < count; i++)
                {
                    // Each stored y is converted with the invariant culture, so the result does
                    // not depend on the thread culture, and then passed through the channel
                    // variable's transform.
                    var temp = channel.Variable.TransformInternInUser(Convert.ToDouble(channel.CurvePointCollection[i].ValueY, CultureInfo.InvariantCulture));

                    dManipulatedXValue[i] = this.GetScaledCurveXValue(channel, i);
                    // X values come from GetScaledCurveXValue, so a failed lookup there puts -1
                    // into the buffer.
                    dManipulatedYValue[i] = isAutoScale ? temp : (negativeFlag * (temp + offsetYUserValue) / divYUser + posY);

                    if (!isAutoScale)
                    {
                        var tempCurvePoint = new CurvePoint(dManipulatedXValue[i], dManipulatedYValue[i], true);
                        manipulatedcurvePointCollection.Add(tempCurvePoint);
                    }
                    // One flag per point: 0 when the point's value is OK, 1 otherwise, passed with
                    // the data so the chart can tell bad samples apart.
                    errors[i] = channel.GetCurveValueOkByIndex(i) ? 0 : 1;
                }

                // ModifiedCurvePointCollection is replaced only in the scaled mode; with autoscale
                // on it keeps whatever a previous call stored.
                if (!isAutoScale)
                    channel.ModifiedCurvePointCollection.CurvePoint = manipulatedcurvePointCollection;

                // The series is keyed by the channel number as a string; a null TrendControl
                // throws NullReferenceException here.
                TrendControl.UpdateChartData(channel.ChannelNumber.ToString(), dManipulatedXValue, dManipulatedYValue, errors, false);
            }
        }

        /// <summary>
        /// Draws each channel in turn from a list built from Channels; curveDraw is passed through
        /// to every DrawCurve call.
        /// </summary>
        public void DrawCurves(CurveDraw curveDraw, bool isAutoScale)
        {
            var lists = Channels.ToList().ToList();
            foreach (IChannel ch in lists)
            {
                DrawCurve(ch, curveDraw, isAutoScale);
            }
        }

        #endregion // Public Methods
    }
}
