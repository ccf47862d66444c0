/*
 * Groups the channels that share one trend Y axis and works out that axis's ranges from them. The
 * constructor seeds the group with one channel and its axis, and AddAssociatedChannel appends more
 * channels that share it. RangeMin and RangeMax take the smallest user minimum and the largest
 * user maximum across the channels. DataRangeMin and DataRangeMax use the recorded curve extremes
 * converted to user units, and fall back to the user range when no channel has points.
 * IsBinaryScale and HasCurvePoints summarise the whole group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Datalogger.Core.Properties;
using OxyPlot;
using OxyPlot.Axes;

namespace Lanrovel.Datalogger.Core.View
{
    internal class CustomYScale
    {
        /// <summary>
        /// Holds at least the constructor's channel, and the code here only adds to it, so index 0
        /// in RangeMin and RangeMax always exists.
        /// </summary>
        private readonly List<IChannel> channelAssociated;

        internal CustomYScale(IChannel channel, TrendYAxis y)
        {
            this.channelAssociated = new List<IChannel> { channel };
            this.YAxis = y;
        }

        internal TrendYAxis YAxis { get; private set; }

        /// <summary>
        /// Read-only wrapper over the live list, so channels added later appear through it, but
        /// callers cannot add or remove channels.
        /// </summary>
        public ReadOnlyCollection<IChannel> AssociatedChannels { get { return this.channelAssociated.AsReadOnly(); } }

        /// <summary>
        /// True only when every channel passes Utility.IsBinaryChannel, so a single non-binary
        /// channel makes the whole scale non-binary.
        /// </summary>
        public bool IsBinaryScale
        {
            get
            {
                foreach (var channel in this.channelAssociated)
                {
                    if (!Utility.IsBinaryChannel(channel))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Lowest UserMinValue of all channels; for example, minimums of 0 and -5 give -5.
        /// </summary>
        public double RangeMin
        {
            get
            {
                // Seeded from the first channel, so the loop starts at index 1.
                double min = this.channelAssociated[0].Variable.UserMinValue;

                if (this.channelAssociated.Count > 1)
                {
                    double tempMin = 0;

                    for (int i = 1; i < this.channelAssociated.Count; i++)
                    {
                        tempMin = this.channelAssociated[i].Variable.UserMinValue;
                        if (tempMin < min)
                        {
                            min = tempMin;
                        }
                    }
                }

                return min;
            }
        }

        /// <summary>
        /// Highest UserMaxValue of all channels; for example, maximums of 10 and 4 give 10.
        /// </summary>
        public double RangeMax
        {
            get
            {
                double max = this.channelAssociated[0].Variable.UserMaxValue;

                if (this.channelAssociated.Count > 1)
                {
                    double tempMax = 0;

                    for (int i = 1; i < this.channelAssociated.Count; i++)
                    {
                        tempMax = this.channelAssociated[i].Variable.UserMaxValue;
                        if (tempMax > max)
                        {
                            max = tempMax;
                        }
                    }
                }

                return max;
            }
        }

        /// <summary>
        /// Smallest recorded value across the channels that have curve points, in user units;
        /// channels without points are skipped.
        /// </summary>
        public double DataRangeMin
        {
            get
            {
                bool hasDataAssociated = false;
                double? min = null;
                double temp = 0;

                foreach (var channel in this.channelAssociated)
                {
                    if (channel.HasCurvePoints)
                    {
                        hasDataAssociated = true;
                        // The stored minimum is parsed with the invariant culture and then mapped
                        // from internal to user units by the channel's variable, so channels with
                        // different scalings are compared in the same units.
                        temp = channel.Variable.TransformInternInUser(Convert.ToDouble(channel.CurvePointCollection.MinimumCurveYValue, System.Globalization.CultureInfo.InvariantCulture));
                        if (min == null || temp < min.Value)
                        {
                            min = temp;
                        }
                    }
                }

                // hasDataAssociated guarantees that min was assigned; with no points anywhere, the
                // user range keeps the axis usable.
                if (hasDataAssociated)
                {
                    return min.Value;
                }
                else
                {
                    return this.RangeMin;
                }
            }
        }

        /// <summary>
        /// Mirror of DataRangeMin for the largest value, falling back to RangeMax when no channel
        /// has points.
        /// </summary>
        public double DataRangeMax
        {
            get
            {
                bool hasDataAssociated = false;
                double? max = null;
                double temp = 0;

                foreach (var channel in this.channelAssociated)
                {
                    if (channel.HasCurvePoints)
                    {
                        hasDataAssociated = true;
                        temp = channel.Variable.TransformInternInUser(Convert.ToDouble(channel.CurvePointCollection.MaximumCurveYValue, System.Globalization.CultureInfo.InvariantCulture));
                        if (max == null || temp > max.Value)
                        {
                            max = temp;
                        }
                    }
                }

                if (hasDataAssociated)
                {
                    return max.Value;
                }
                else
                {
                    return this.RangeMax;
                }
            }
        }

        /// <summary>
        /// Stops at the first channel that has points.
        /// </summary>
        public bool HasCurvePoints
        {
            get
            {
                foreach (var channelAssociated in this.AssociatedChannels)
                {
                    if (channelAssociated.HasCurvePoints)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// No duplicate check; adding a channel twice does not change any min or max result.
        /// </summary>
        public void AddAssociatedChannel(IChannel channel)
        {
            this.channelAssociated.Add(channel);
        }
    }
}
