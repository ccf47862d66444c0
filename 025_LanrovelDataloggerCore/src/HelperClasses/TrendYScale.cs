/*
 * Groups the channels that share one Y axis of a trend display and derives that axis's properties
 * from them. Channels are added one at a time through AddAssociatedChannel. Every range, precision
 * and flag property is recomputed from the channel list on each read, so nothing is cached. The
 * configured limits come from each channel's variable. The data limits scan the recorded curve
 * points, convert them to user units, and fall back to the configured limits when nothing has been
 * recorded. The equality and ordering operators all route through Compare, Equals and CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using System.Runtime.CompilerServices;


namespace Lanrovel.Datalogger.Core.HelperClasses
{
    public class TrendYScale
    {
        #region =============================== DECLARATIONS ==================================

        // channels or curves which are associated with this YScale object
        private List<IChannel> channelAssociated = new List<IChannel>();
        private List<TrendCurve> curveAssociated = new List<TrendCurve>();
        #endregion

        #region =============================== PROPERTIES ====================================
        /// <summary>
        /// True only when every associated channel is binary; with no channels the loop never runs,
        /// so an empty scale reports true.
        /// </summary>
        public bool IsBinaryScale
        {
            get
            {
                foreach (IChannel foundChannel in channelAssociated)
                {
                    if (!Utility.IsBinaryChannel(foundChannel))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Counts channels, not entries in the curve list, so two or more added channels make this
        /// true.
        /// </summary>
        public bool HasMultipleCurves
        {
            get
            {
                if (channelAssociated.Count > 1)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Returns a read-only wrapper over the live list, so channels added later show up through
        /// an already obtained collection.
        /// </summary>
        public ReadOnlyCollection<IChannel> AssociatedChannels
        {
            get
            {
                return channelAssociated.AsReadOnly();
            }
        }
        public ReadOnlyCollection<TrendCurve> AssociatedCurves
        {
            get
            {
                return curveAssociated.AsReadOnly();
            }
        }
        /// <summary>
        /// Lowest configured user minimum over all channels; for user minimums -10 and 0 the result
        /// is -10.
        /// </summary>
        public double RangeMin
        {
            get
            {
                // Indexing the first element requires at least one channel; on an empty scale this
                // throws ArgumentOutOfRangeException.
                double min = channelAssociated[0].Variable.UserMinValue;
                if (channelAssociated.Count > 1)
                {
                    double w = 0.0;
                    for (int i = 1; i < channelAssociated.Count; i++)
                    {
                        w = channelAssociated[i].Variable.UserMinValue;
                        if (w < min) min = w;
                    }
                }
                return min;
            }
        }
        public double RangeMax
        {
            get
            {
                double max = channelAssociated[0].Variable.UserMaxValue;
                if (channelAssociated.Count > 1)
                {
                    double w = 0.0;
                    for (int i = 1; i < channelAssociated.Count; i++)
                    {
                        w = channelAssociated[i].Variable.UserMaxValue;
                        if (w > max) max = w;
                    }
                }
                return max;
            }
        }
        /// <summary>
        /// Uses the largest decimal-place count of any channel, so values with 1 and 3 places both
        /// display with 3; it also needs at least one channel.
        /// </summary>
        public int DefaultAfterComma
        {
            get
            {
                int maxAfterComma = channelAssociated[0].Variable.DefaultAfterComma;
                if (channelAssociated.Count > 1)
                {
                    int w = 0;
                    for (int i = 1; i < channelAssociated.Count; i++)
                    {
                        w = channelAssociated[i].Variable.DefaultAfterComma;
                        if (w > maxAfterComma) maxAfterComma = w;
                    }
                }
                return maxAfterComma;

            }
        }

        /// <summary>
        /// Returns the MIN of all Channels for one curve scale
        /// </summary>
        public double DataRangeMin
        {
            // Only channels with curve points take part, and each recorded minimum is converted to
            // user units before comparing.
            get
            {

                bool hasData = false;

                // The nullable starts empty, so the first contributing channel sets the minimum
                // whatever its value.
                double? min = null;
                double w = 0.0;

                foreach (IChannel foundChannel in channelAssociated)
                {
                    if (foundChannel.HasCurvePoints)
                    {
                        hasData = true;
                        // The stored minimum is parsed with the invariant culture, so the result
                        // does not depend on the machine's decimal separator.
                        w = foundChannel.Variable.TransformInternInUser(Convert.ToDouble(foundChannel.CurvePointCollection.MinimumCurveYValue, System.Globalization.CultureInfo.InvariantCulture));
                        if (min == null)
                            min = w;
                        else
                        {
                            if (w < min)
                                min = w;
                        }
                    }
                }
                // When no channel has points, this returns the configured RangeMin instead; on an
                // empty scale that fallback throws.
                if (hasData)
                    return (double)min;
                return RangeMin;
            }
        }
        public double DataRangeMax
        {
            // Mirrors DataRangeMin using recorded maximums; for a channel whose points reach 7 in
            // user units, and another with none, the result is 7.
            get
            {

                bool hasData = false;

                double? max = null;
                double w = 0.0;

                foreach (IChannel foundChannel in channelAssociated)
                {
                    if (foundChannel.HasCurvePoints)
                    {
                        hasData = true;
                        w = foundChannel.Variable.TransformInternInUser(Convert.ToDouble(foundChannel.CurvePointCollection.MaximumCurveYValue, System.Globalization.CultureInfo.InvariantCulture));
                        if (max == null)
                            max = w;
                        else
                        {
                            if (w > max)
                                max = w;
                        }
                    }
                }
                if (hasData)
                    return (double)max;
                return RangeMax;
            }
        }

        /// <summary>
        /// Stops at the first channel with curve points and returns false when there are no
        /// channels.
        /// </summary>
        public bool HasCurvePoints
        {
            get
            {
                foreach(var ch in this.AssociatedChannels)
                {
                    if (ch.HasCurvePoints)
                        return true;
                }
                return false;
            }
        }

        #endregion


        #region =============================== METHODS  ====================================

        /// <summary>
        /// No null or duplicate check is made; each duplicate counts again in HasMultipleCurves and
        /// in every loop.
        /// </summary>
        public void AddAssociatedChannel(IChannel channel)
        {
            channelAssociated.Add(channel);
        }

        #endregion
        #region Compare
        public int CompareTo(Object obj)
        {
            return 0;
        }



        /// <summary>
        /// Casting to object compares references without calling this operator again, which would
        /// recurse; two nulls are equal, and a null left side equals nothing else.
        /// </summary>
        public static bool operator ==(TrendYScale left, TrendYScale right)
        {
            if (left as object == null)
            {
                return right as object == null;
            }
            return left.Equals(right);
        }

        public static bool operator !=(TrendYScale left, TrendYScale right)
        {
            return !(left == right);
        }

        public static bool operator <(TrendYScale left, TrendYScale right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(TrendYScale left, TrendYScale right)
        {
            return Compare(left, right) > 0;
        }
        /// <summary>
        /// Identical references, including two nulls, give 0, and a null left side sorts first;
        /// otherwise the result comes from the left side's CompareTo.
        /// </summary>
        public static int Compare(TrendYScale left, TrendYScale right)
        {
            if (left as object == right)
                return 0;
            if (left as object == null)
                return -1;
            return left.CompareTo(right);
        }

        /// <summary>
        /// Returns false for null and for objects that are not a TrendYScale, and otherwise defers
        /// to CompareTo.
        /// </summary>
        public override bool Equals(object obj)
        {
            TrendYScale rightSide = obj as TrendYScale;
            if (rightSide as object == null)
                return false;
            return CompareTo(rightSide) == 0;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
