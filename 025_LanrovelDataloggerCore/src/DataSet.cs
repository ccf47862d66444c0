/*
 * Abstract base for one chart data set in the datalogger. It holds the channels, the timing and
 * trigger specifications, a horizontal scroll offset, and a DataSetProperty record with the ruler,
 * line and cursor state. Ruler and line positions are snapped to the nearest sample of the visible
 * channels, and the cursor readouts are taken from those snapped positions. Curves are converted
 * to user units and pushed to the TrendControl. Derived classes must set Channels, and
 * TrendControl must be assigned before any drawing. The XScalePosition and CursorChannel setters
 * mark DataSetProperty as changed and raise DataSetPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Datalogger.Core.View;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using DataSetProperty = Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.DataSetProperty;
using DataSetPropertyChangedEventArgs = Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs;

namespace Lanrovel.Datalogger.Core
{
    public abstract class DataSet : IDisposable, IDataSet
    {
        protected abstract void RegisterEvents();
        private IChannels channels;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto scaling enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is auto scaling enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoScalingEnabled { get; set; }
        private bool isScaleTypeTime = true;
        private int curveClicked;
        private bool isZoomActive;
        private ITimingSpecifications timingSpecifications;
        private DataSetProperty dataSetProperty;
        private string comment = string.Empty;
        private double xScalePosition;
        private string displayName = string.Empty;
        private ITriggerSpecifications triggerSpecifications;
        /// <summary>
        /// Scaled X value of the line's stored sample index on the cursor channel. It throws
        /// DataloggerException when no cursor channel is set.
        /// </summary>
        private double LineScalePosition
        {
            get
            {
                if (CursorChannel == null)
                {
                    throw new DataloggerException("Cursor channel is null");
                }
                return GetScaledCurveXValue(CursorChannel, dataSetProperty.LineDataPoint);
            }
        }
        public bool IsZoomingActive
        {
            get
            {
                return this.isZoomActive;
            }
            set
            {
                this.isZoomActive = value;
            }
        }

        public int CurveClicked
        {
            get
            {
                return this.curveClicked;
            }
            set
            {
                this.curveClicked = value;
            }
        }
        public void ShowRulers()
        {
            throw new NotImplementedException();
        }

        public void SetCurveSymbolsInvisible()
        {
            throw new NotImplementedException();
        }
       /// <summary>
        /// Gets or sets the trigger specifications.
        /// </summary>
        /// <value>
        /// The trigger specifications.
        /// </value>
        public ITriggerSpecifications TriggerSpecifications
        {
            get
            {
                return this.triggerSpecifications;
            }
            set
            {
                triggerSpecifications = value;
            }
        }
        public ITimingSpecifications TimingSpecifications
        {
            get
            {
                return this.timingSpecifications;
            }
            set
            {
                this.timingSpecifications = value;
            }
        }
        public bool IsScaleTypeTime
        {
            get
            {
                return this.isScaleTypeTime;
            }
            set
            {
                isScaleTypeTime = value;
            }
        }
        public virtual double XScalePosition
        {
            get
            {
                return this.xScalePosition;
            }
            // Raises the event and sets the PositionXScaleChanged flag on every assignment, even
            // when the value is the same. MovePositionX therefore notifies on each step.
            set
            {
                xScalePosition = value;
                dataSetProperty.PositionXScaleChanged = true;
                if (DataSetPropertyChanged != null)
                {
                    DataSetPropertyChanged(this, new DataSetPropertyChangedEventArgs(Engineering.DataLogger.Contracts.Model.Property.XScale, value));
                }
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }
        public IEnumerable<int> RulerLatchChannelEnumerable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ruler line latch channel enumerable.
        /// </summary>
        /// <value>
        /// The ruler line latch channel enumerable.
        /// </value>
        public IEnumerable<int> RulerLineLatchChannelEnumerable
        {
            get;
            set;
        }
        public DataSetProperty DataSetProperties
        {
            get
            {
                return dataSetProperty;
            }
            set
            {
                this.dataSetProperty = value;
            }
        }
        public IChannels Channels
        {
            get
            {
                return this.channels;
            }
            protected set
            {
                channels = value;
            }
        }

        private bool isCursorTabVisible;
        public bool CursorTabVisible
        {
            get
            {
                return this.isCursorTabVisible;
            }
            set
            {
                this.isCursorTabVisible = value;
            }
        }
        public IChannel CursorChannel
        {
            get
            {
                return dataSetProperty.CursorChannel;
            }
            // The early return on an unchanged value keeps the CursorChannelChanged flag and the
            // event from firing for repeated assignments of the same channel.
            set
            {
                if (dataSetProperty.CursorChannel == value)
                {
                    return;
                }
                dataSetProperty.CursorChannel = value;
                dataSetProperty.CursorChannelChanged = true;
                if (DataSetPropertyChanged != null)
                {
                    DataSetPropertyChanged(this, new DataSetPropertyChangedEventArgs(Engineering.DataLogger.Contracts.Model.Property.CursorChannel, value));
                }
            }
        }

        /// <summary>
        /// Snaps the ruler to the sample nearest the requested X among visible, non-empty channels
        /// numbered 1 to maxChannels. Each candidate records its channel number, its snapped X and
        /// its distance from the request. The closest snapped X wins, and every channel whose
        /// snapped X equals it exactly is latched. Example: request 2.3, channel 1 snaps to 2.25,
        /// channel 2 to 2.4, channel 3 to 2.25, giving X 2.25 and latched channels 1 and 3. The
        /// line is then re-snapped against the same channel set.
        /// </summary>
        public void SetRulerGridScaleXPosition(IChannels channels, double horizontalRulerGridScalePosition, int maxChannels)
        {
            if (channels == null)
            {
                return;
            }
            var nearestPointIndex = 0;
            double minNearestValue = 0;
            List<Tuple<int, double, double>> nearestValuesList = new List<Tuple<int, double, double>>();
            IChannel current = null;
            // Cleared first, so the property stays null when no channel qualifies and the method
            // returns early.
            RulerLatchChannelEnumerable = null;

            for (var channelNumber = 1; channelNumber <= maxChannels; channelNumber++)
            {
                current = Channels.GetChannel(channelNumber);

                if (current == null || !current.Visible)
                {
                    continue;
                }

                // Channels without samples are left out of the candidates.
                if (current.CurvePointCollection.Count <= 0)
                {
                    continue;
                }
                nearestPointIndex = GetNearestDataPointFromXPosition(current, horizontalRulerGridScalePosition);
                minNearestValue = GetScaledCurveXValue(current, nearestPointIndex);
                nearestValuesList.Add(
                    new Tuple<int, double, double>(
                        (int)current.ChannelNumber,
                        minNearestValue,
                        Math.Abs(horizontalRulerGridScalePosition - minNearestValue)));
            }
            if (nearestValuesList.Count == 0)
            {
                return;
            }
            // OrderBy is a stable sort. On equal distances the earlier-added candidate wins, which
            // is the lower channel number.
            minNearestValue = nearestValuesList.OrderBy(item => item.Item3).First().Item2;
            List<int> channelNumberList =
                nearestValuesList.Where(nearestVal => nearestVal.Item2.Equals(minNearestValue)).Select(
                    nearestVal => nearestVal.Item1).ToList();
            RulerLatchChannelEnumerable = channelNumberList;

            if (!RulerLatchChannelEnumerable.Any())
            {
                return;
            }
            IChannel rulerLatchChannel = Channels.GetChannel(RulerLatchChannelEnumerable.First());
            if (rulerLatchChannel == null)
            {
                return;
            }
            // Recomputes the index on the first latched channel, because the index stored with the
            // ruler must belong to that channel's samples.
            nearestPointIndex = GetNearestDataPointFromXPosition(rulerLatchChannel, minNearestValue);
            dataSetProperty.RulerTimeValue = minNearestValue;
            dataSetProperty.RulerDataPoint = nearestPointIndex;
            // Keeps the line cursor aligned with the same snapping rules after every ruler move,
            // using the line's last stored time value.
            SetRulerLineGridScaleXPosition(dataSetProperty.LineTimeValue, maxChannels);
        }

        /// <summary>
        /// Same snapping as for the ruler, applied to the second (line) cursor. It writes
        /// LineTimeValue and LineDataPoint, and writes nothing when no visible channel has samples.
        /// </summary>
        private void SetRulerLineGridScaleXPosition(double horizontalLineGridScalePosition, int maxChannels)
        {
            RulerLineLatchChannelEnumerable = null;
            int nearestPointIndex = 0;
            double minNearestValue = 0;
            List<Tuple<int, double, double>> nearestValuesList = new List<Tuple<int, double, double>>();
            IChannel current = null;
            for (int channelNumber = 1; channelNumber <= maxChannels; channelNumber++)
            {
                current = Channels.GetChannel(channelNumber);

                if (current == null || !current.Visible)
                {
                    continue;
                }

                if (current.CurvePointCollection.Count <= 0)
                {
                    continue;
                }
                nearestPointIndex = GetNearestDataPointFromXPosition(current, horizontalLineGridScalePosition);
                minNearestValue = GetScaledCurveXValue(current, nearestPointIndex);
                nearestValuesList.Add(
                    new Tuple<int, double, double>(
                        (int)current.ChannelNumber,
                        minNearestValue,
                        Math.Abs(horizontalLineGridScalePosition - minNearestValue)));
            }
            if (nearestValuesList.Count == 0)
            {
                return;
            }
            minNearestValue = nearestValuesList.OrderBy(item => item.Item3).First().Item2;
            List<int> channelNumberList =
                nearestValuesList.Where(nearestVal => nearestVal.Item2.Equals(minNearestValue)).Select(
                    nearestVal => nearestVal.Item1).ToList();
            RulerLineLatchChannelEnumerable = channelNumberList;
            if (!RulerLineLatchChannelEnumerable.Any())
            {
                return;
            }
            IChannel rulerLatchChannel = Channels.GetChannel(RulerLineLatchChannelEnumerable.First());
            if (rulerLatchChannel == null)
            {
                return;
            }
            nearestPointIndex = GetNearestDataPointFromXPosition(rulerLatchChannel, minNearestValue);
            dataSetProperty.LineTimeValue = minNearestValue;
            dataSetProperty.LineDataPoint = nearestPointIndex;
        }
        /// <summary>
        /// Scroll offset converted to microseconds. For example, 0.5 × a time base of 1000 µs gives
        /// 500. TimingSpecifications must be set before reading this.
        /// </summary>
        public double PoxXUserMicroseconds
        {
            get
            {
                return this.XScalePosition * TimingSpecifications.TimeBaseMicroseconds;
            }
        }
        public event EventHandler<DataSetPropertyChangedEventArgs> DataSetPropertyChanged;


        /// <summary>
        /// A curve inversion change redraws every curve in auto-scale mode. For ChannelsUpdated,
        /// the value must be a ChannelsUpdatedEventArgs or the cast throws. Every event, including
        /// a null one, is then re-raised to subscribers with this data set as sender.
        /// </summary>
        protected virtual void OnDataSetPropertyChanged(object sender, DataSetPropertyChangedEventArgs e)
        {
            if (e != null)
            {
                switch (e.Property)
                {
                    case Engineering.DataLogger.Contracts.Model.Property.CurveInverseType:
                        DrawCurves(CurveDraw.All, true);

                        break;

                    case Engineering.DataLogger.Contracts.Model.Property.ChannelsUpdated:
                        var channelsUpdatedArgs = (ChannelsUpdatedEventArgs)e.Value;
                        break;
                    default:
                        break;
                }
            }

            if (DataSetPropertyChanged != null)
            {
                DataSetPropertyChanged(this, e);
            }
        }
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            protected set
            {
                displayName = value;
            }
        }
        /// <summary>
        /// Channel-relative X of the sample plus the horizontal offset. For example, 1.5 + 0.2
        /// gives 1.7. Any exception, such as an index outside the curve, yields -1 instead of
        /// propagating.
        /// </summary>
        public double GetScaledCurveXValue(IChannel channel, int rulerPoint)
        {
            try
            {
                return (channel.GetCurveXValueByIndex(rulerPoint) + GetXScalePositionUsingChannel(channel));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// The default uses the single shared offset. Derived classes can supply a per-channel
        /// offset, which every scaled X value in this class then uses.
        /// </summary>
        protected virtual double GetXScalePositionUsingChannel(IChannel channel)
        {
            return xScalePosition;
        }
        public CursorFrameDetails GetCursorDateTime(IChannel activeChannel, bool isAutoScale = true)
        {
            CursorFrameDetails cursorFrameDetails = null;
            try
            {
                cursorFrameDetails = new CursorFrameDetails();
                // HasError starts true and is cleared only after every step succeeds. Any
                // exception, including a null channel, returns the partially filled object with
                // HasError true.
                cursorFrameDetails.HasError = true;
                cursorFrameDetails.ChannelNumber = activeChannel.ChannelNumber;

                int nearestPointIndex = 0;
                int nearestLinePointIndex = 0;
                double value = 0;
                double lineValue = 0;

                nearestPointIndex = GetNearestDataPointFromXPosition(activeChannel, dataSetProperty.RulerTimeValue);
                if (nearestPointIndex < 0 || activeChannel.CurvePointCollection.Count <= nearestPointIndex)
                {
                    cursorFrameDetails.VerticalValue = null;
                }
                else
                {
                    value = activeChannel.GetUserCurveYValueByIndex(nearestPointIndex);
                    cursorFrameDetails.VerticalValue = (Utility.GetRoundedValue(value, activeChannel.UserDecimalPosition));
                }
                nearestLinePointIndex = GetNearestDataPointFromXPosition(activeChannel, dataSetProperty.LineTimeValue);
                if (nearestLinePointIndex < 0 || activeChannel.CurvePointCollection.Count <= nearestLinePointIndex)
                {
                    cursorFrameDetails.VerticalLineValue = null;
                }
                else
                {
                    lineValue = activeChannel.GetUserCurveYValueByIndex(nearestLinePointIndex);
                    cursorFrameDetails.VerticalLineValue = (Utility.GetRoundedValue(lineValue, activeChannel.UserDecimalPosition));
                }
                cursorFrameDetails.VerticalDelta = Utility.GetRoundedValue(Math.Abs(value - lineValue), activeChannel.UserDecimalPosition);
                cursorFrameDetails.HasError = false;
                return cursorFrameDetails;
            }
            catch
            {
                cursorFrameDetails.HasError = true;
                return cursorFrameDetails;
            }
        }

        /// <summary>
        /// Steps the offset by 0.1 in either direction and rounds to two decimals so repeated steps
        /// do not accumulate binary drift. For example, 0.2 + 0.1 = 0.30000000000000004 becomes
        /// 0.3. Any other LeftRight value leaves the offset unchanged.
        /// </summary>
        public virtual void MovePositionX(LeftRight setPosition, bool fast)
        {
            double moveBy = 0.1;

            if (setPosition == LeftRight.Right)
            {
                XScalePosition = Math.Round((XScalePosition + moveBy), 2);
            }
            else if (setPosition == LeftRight.Left)
            {
                XScalePosition = Math.Round((XScalePosition - moveBy), 2);
            }
        }

        /// <summary>
        /// Gets the nearest data point from X position.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="positionScaleToSearch">The position scale to search.</param>
        /// <returns></returns>
        protected int GetNearestDataPointFromXPosition(IChannel channel, double positionScaleToSearch)
        {
            // tmpIndex tracks the last sample whose value is flagged OK, starting at 0. It is the
            // "previous" point compared against the first OK sample at or beyond the target.
            int index = 0, tmpIndex = 0;
            double indexValue = 0.0, minValue = 0.0;

            // An empty curve returns 0. Callers that index with the result must check the count
            // themselves, as GetCursorDateTime does.
            if (channel.CurvePointCollection.Count <= 0)
            {
                return index;
            }

            // Positions past the last sample clamp to the last index, and positions before the
            // first clamp to 0. The clamping assumes scaled X values ascend with the index.
            if (positionScaleToSearch > GetScaledCurveXValue(channel, channel.CurvePointCollection.Count - 1))
            {
                index = channel.CurvePointCollection.Count - 1;
                return index;
            }
            if (positionScaleToSearch < GetScaledCurveXValue(channel, 0))
            {
                index = 0;
                return index;
            }

            // Linear scan over samples flagged OK only. An exact match returns immediately. At the
            // first OK sample at or beyond the target, the closer of it and the previous OK sample
            // is chosen, and a tie goes to the later sample. Example: OK samples at 1.0, 1.5 and
            // 2.0 with target 1.6 give distances 0.1 and 0.4, so index 1 is returned.
            for (int ind = 0; ind < channel.CurvePointCollection.Count; ind++)
            {
                if (channel.GetCurveValueOkByIndex(ind))
                {
                    indexValue = GetScaledCurveXValue(channel, ind);
                    if (indexValue == positionScaleToSearch)
                    {
                        index = ind;
                        return index;
                    }
                    if (indexValue >= positionScaleToSearch)
                    {
                        double prevValue = Math.Abs(GetScaledCurveXValue(channel, tmpIndex) - positionScaleToSearch);
                        minValue = Math.Abs(GetScaledCurveXValue(channel, ind) - positionScaleToSearch);
                        if (prevValue < minValue)
                        {
                            index = tmpIndex;
                        }
                        else
                        {
                            index = ind;
                        }
                        return index;
                    }
                    tmpIndex = ind;
                }
            }
            // Reached when no OK sample lies at or beyond the target; the result is then 0.
            return index;
        }
 
        public bool CurvePointsVisible(IChannel channel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the numbers of channels that currently hold curve points, in ascending order.
        /// Iterating over a ToList copy keeps the loop independent of later changes to the
        /// collection.
        /// </summary>
        public virtual ReadOnlyCollection<int> GetAddedChannels(bool curveUnloaded, bool curveLoaded)
        {
            var addedChannelNumbers = new List<int>();
            foreach (var channel in channels.ToList())
            {
                if (channel.HasCurvePoints)
                {
                    addedChannelNumbers.Add((int)channel.ChannelNumber);
                }
            }
            if (channels.Count > 0)
            {
                addedChannelNumbers.Sort();
            }
            return addedChannelNumbers.AsReadOnly();
        }

        public void SetRulerGridScaleXPosition(double horizontalRulerGridScalePosition)
        {
            throw new NotImplementedException();
        }

        public void SetCurveSymbolVisible(IChannel currentChannel)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// A channel number that does not resolve to a channel counts as not visible rather than
        /// throwing.
        /// </summary>
        public virtual bool IsCurveVisible(int channelNumber)
        {
            var channel = channels.GetChannel(channelNumber);
            return ((channel != null) && channel.Visible);
        }

        #region IDataSet Members


        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue to prevent 
            // finalization code from executing a second time
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases references only; dataSetProperty is kept. After disposal, Channels,
        /// TrendControl and the specifications are null, so drawing, ruler snapping and AllCursors
        /// throw NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                trendControl = null;
                triggerSpecifications = null;
                timingSpecifications = null;
                channels = null;
            }
        }
        #endregion
        private TrendControl trendControl;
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
        /// Rebuilds cursor readouts for every channel on each read. The same list is reused, and
        /// AsReadOnly wraps that list rather than copying it, so a collection obtained earlier
        /// changes on the next read.
        /// </summary>
        public ReadOnlyCollection<CursorFrameDetails> AllCursors
        {
            get
            {
                allCursorFrames.Clear();
                foreach (var channel in Channels.ToList())
                {
                    allCursorFrames.Add(GetCursorDateTime(channel));
                }

                return allCursorFrames.AsReadOnly();
            }
        }

        public void SetCurvePointsVisible(bool curvePointsVisibility)
        {
            throw new NotImplementedException();
        }

        public virtual void Refresh()
        {
           
        }
        public CursorFrameDetails GetCursorValues(IChannel activeChannel)
        {
            return new CursorFrameDetails();
        }

        public bool RulerMouseMove(short button, float mousePosX)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Working buffers for DrawCurve, shared by all channels. They are resized only when a
        /// channel's point count differs from the previous draw.
        /// </summary>
        private List<CursorFrameDetails> allCursorFrames;
        private double[] dManipulatedXValue;
        private double[] dManipulatedYValue;
        private int[] errors;
        /// <summary>
        /// Creates DataSetProperty up front so the cursor and ruler accessors can dereference it
        /// immediately. The drawing buffers start empty and grow on the first draw.
        /// </summary>
        protected DataSet()
        {
            dataSetProperty = new DataSetProperty();
            allCursorFrames = new List<CursorFrameDetails>();
            dManipulatedXValue = new double[0];
            dManipulatedYValue = new double[0];
            errors = new int[0];
        }
        /// <summary>
        /// Converts each raw sample to user units. In auto-scale mode the value is passed through
        /// unchanged. Otherwise it becomes inverse × ((value + offset) / division) + Y position.
        /// Example: value 4, offset 1, division 2, position 0.5 gives 3.0, or -2.0 when the curve
        /// is inverted. The arrays are then sent to TrendControl under the channel number. A null
        /// or empty point collection draws nothing.
        /// </summary>
        public void DrawCurve(IChannel channel, CurveDraw curveDirection, bool isAutoScale)
        {

            int nInverse;
            int nPoints;
            double SingleValue;
            Collection<Engineering.DataLogger.Contracts.Model.DomainModel.CurvePoint> curvePointsCollection = new Collection<Engineering.DataLogger.Contracts.Model.DomainModel.CurvePoint>();

            if (channel.CurvePointCollection != null)
            {
                nPoints = channel.CurvePointCollection.Count;
                if (nPoints == 0)
                {
                    return;
                }
                nInverse = channel.CurveInverse ? -1 : 1;
                if (dManipulatedYValue.Length != nPoints)
                {
                    Array.Resize(ref dManipulatedYValue, nPoints);
                }
                if (dManipulatedXValue.Length != nPoints)
                {
                    Array.Resize(ref dManipulatedXValue, nPoints);
                }
                if (errors.Length != nPoints)
                {
                    Array.Resize(ref errors, nPoints);
                }
                var yScale = channel.DivYUserValue;
                var yPosition = channel.YScalePosition;
                var yOffset = channel.OffsetYUserValue;

                curvePointsCollection.Clear();
                for (int index = 0; index < nPoints; index++)
                {
                    // ValueY is converted with the invariant culture so a decimal separator does
                    // not depend on the machine's regional settings.
                    SingleValue = channel.Variable.TransformInternInUser(Convert.ToDouble(channel.CurvePointCollection[index].ValueY, CultureInfo.InvariantCulture));
                    dManipulatedXValue[index] = GetScaledCurveXValue(channel, index);
                    dManipulatedYValue[index] = isAutoScale ? SingleValue : nInverse * ((SingleValue + ((yOffset))) / yScale) + yPosition;
                    // Only manual scaling builds a new point list. That list replaces the
                    // channel's ModifiedCurvePointCollection, so auto-scale draws leave the
                    // previous modified points in place.
                    if (!isAutoScale)
                    {
                        var point = new Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.CurvePoint(dManipulatedXValue[index], dManipulatedYValue[index], true);
                        curvePointsCollection.Add(point);
                    }
                    // Samples not flagged OK are marked 1 in the error array passed with the data,
                    // and valid samples are marked 0.
                    if (!channel.GetCurveValueOkByIndex(index))
                    {
                        errors[index] = 1;
                    }
                    else
                    {
                        errors[index] = 0;
                    }
                }
                if (!isAutoScale)
                {
                    channel.ModifiedCurvePointCollection.CurvePoint = curvePointsCollection;
                }
                trendControl.UpdateChartData((channel.ChannelNumber).ToString(), dManipulatedXValue, dManipulatedYValue, errors, false);
            }
        }

        /// <summary>
        /// Draws each channel from a snapshot of the collection in turn. All channels share the
        /// same buffers, one draw completing before the next starts.
        /// </summary>
        public void DrawCurves(CurveDraw curveDraw, bool isAutoScale)
        {
            foreach (IChannel channel in channels.ToList())
            {
                DrawCurve(channel, curveDraw, isAutoScale);
            }
        }
    }
}
