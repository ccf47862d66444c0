/*
 * Keeps channels keyed by channel number, supplies default display colors for new channels, and
 * raises ChannelsUpdated when channels are inserted, removed or cleared, or when an inserted
 * channel's cursor values change. CreateChannel builds a Channel with the color for its number and
 * passes it to InsertChannel. InsertChannel stores the channel, raises the insert notification and
 * subscribes to the channel's cursor event. The DataSet property is shared state that the
 * clipboard export reads to decide how to format X values of ordinary channels. GetClipboardData
 * renders every channel, in sorted order, as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using System.Collections.ObjectModel;



namespace Lanrovel.Datalogger.Core
{
    public class DataloggerChannels : IChannels, IClipboardData
    {
        /// <summary>
        /// Keyed by each channel's ChannelNumber, so there is at most one channel per number; a
        /// later insert with a number already taken is dropped.
        /// </summary>
        private Dictionary<int, IChannel> channelCollection = new Dictionary<int, IChannel>();
        private IDataSet iDataSet;
        private Dictionary<int, Color> defaultColor = new Dictionary<int, Color>();
        /// <summary>
        /// Highest channel number that InitializeDefaultColors generates a color for; it stays zero
        /// with the parameterless constructor, so only the four fixed colors exist then.
        /// </summary>
        private short maxChannels;

        public DataloggerChannels()
        {
            InitializeDefaultColors();
        }

        /// <summary>
        /// this() builds the colors while maxChannels is still zero. The second
        /// InitializeDefaultColors call runs after the field is set and rebuilds the dictionary
        /// with generated entries up to maxChannels. Swapping these two lines would leave only four
        /// colors.
        /// </summary>
        public DataloggerChannels(short maxChannels)
            : this()
        {
            this.maxChannels = maxChannels;
            InitializeDefaultColors();
        }

        public event EventHandler<Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs> ChannelsUpdated;

        public int Count {
            get { return this.channelCollection.Count; }
        }

        public IDataSet DataSet
        {
            get { return this.iDataSet; }
            set { this.iDataSet = value; }
        }

        public Dictionary<int, Color> DefaultColor
        {
            get { return this.defaultColor; }
        }

        /// <summary>
        /// Wraps the affected channels in a read-only collection inside the general
        /// PropertyChangedEventArgs; nothing is raised for a null array or when no handler is
        /// attached.
        /// </summary>
        private void OnChannelsUpdatedEvent(IChannel[] channels, ChannelOperation action) {
            if (channels != null && this.ChannelsUpdated != null)
            {
                this.ChannelsUpdated(this, new Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs(Property.ChannelsUpdated, new ChannelsUpdatedEventArgs(new ReadOnlyCollection<IChannel>(channels), action)));
            }
        }

        /// <summary>
        /// A duplicate number is ignored with no exception, no event and no cursor subscription.
        /// The subscription made here is what lets channel_CursorValuesChanged forward this
        /// channel's cursor changes.
        /// </summary>
        protected void InsertChannel(IChannel channel)
        {
            if (channel == null)
            {
                throw new DataloggerException(Strings.InvalidChannel);
            }

            if (!this.channelCollection.ContainsKey(channel.ChannelNumber))
            {
                this.channelCollection.Add(channel.ChannelNumber, channel);
                OnChannelsUpdatedEvent(new IChannel[] {channel}, ChannelOperation.Insert);
                channel.CursorValuesChanged += new EventHandler<PropertyChangedEventArgs>(channel_CursorValuesChanged);
             }

        }

        /// <summary>
        /// Re-raises ChannelsUpdated with the channel itself as sender rather than this collection,
        /// carrying Property.CursorValues and no payload, so handlers must read the values from the
        /// sender.
        /// </summary>
        private void channel_CursorValuesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.ChannelsUpdated != null)
            {
                this.ChannelsUpdated(sender, new Lanrovel.Engineering.DataLogger.Contracts.Model.PropertyChangedEventArgs(Property.CursorValues, null));
            }
        }

        /// <summary>
        /// Replaces the dictionary, so a reference taken earlier from DefaultColor no longer
        /// reflects it. Numbers 1 to 4 get fixed colors; each number from 5 up to maxChannels gets
        /// ColorTranslator.FromWin32(i * rgb), where rgb starts at -100 and grows by 800 per step.
        /// </summary>
        protected void InitializeDefaultColors() {
            this.defaultColor = new Dictionary<int, Color>();
            this.defaultColor.Add(1, Color.FromArgb(0, 128, 255));
            this.defaultColor.Add(2, Color.FromArgb(255, 0, 0));
            this.defaultColor.Add(3, Color.FromArgb(0, 128, 0));
            this.defaultColor.Add(4, Color.FromArgb(255, 128, 0));

            if (this.defaultColor.Count < this.maxChannels) {
                int rgb = -100;
                for(int i = (this.defaultColor.Count + 1); i <= this.maxChannels; i++) {
                    // Trace: i=5 gives 5*-100 = -500, i=6 gives 6*700 = 4200, i=7 gives 7*1500 =
                    // 10500.
                    Color col = ColorTranslator.FromWin32(i * rgb);
                    this.defaultColor.Add(i, col);
                    rgb = rgb + 800;
                }
            }
        }

        /// <summary>
        /// Falls back to red for a number with no registered color, for example 9 when maxChannels
        /// is 8, or any number above 4 after the parameterless constructor. If the number is
        /// already taken, the new Channel is still returned but is not stored and raises no event.
        /// </summary>
        public IChannel CreateChannel(short channelNumber, IVariable variable)
        {
            Color color = Color.Red;

            // if there is a color registered for this channel number -> use this color
            if (this.defaultColor.ContainsKey(channelNumber))
            {
                color = this.defaultColor[channelNumber];
            }

            Channel newChannel = new Channel(channelNumber, variable, color);
            this.InsertChannel(newChannel);
            return newChannel;
        }

        /// <summary>
        /// Only sourceChannel.Variable is used, and a null sourceChannel throws
        /// NullReferenceException; both data set arguments are ignored in this virtual base
        /// version.
        /// </summary>
        public virtual IChannel CreateChannel(short channelNumber, IDataSet dataSet, IDataSet sourceDataSet, IChannel sourceChannel)
        {
            return this.CreateChannel(channelNumber, sourceChannel.Variable);
        }

        /// <summary>
        /// Raises a Remove notification carrying the removed channel after it has left the
        /// collection; an unknown number returns false and raises no event.
        /// </summary>
        public bool Remove(int channelNumber)
        {
            if (this.channelCollection.ContainsKey(channelNumber))
            {
                IChannel channelToDelete = this.channelCollection[channelNumber];
                this.channelCollection.Remove(channelNumber);
                OnChannelsUpdatedEvent(new IChannel[] { channelToDelete }, ChannelOperation.Remove);
                return true;
            }
            return false;
        }

        public bool RemoveAll()
        {
            IChannel[] channelArray = null;
            if (this.channelCollection.Count > 0)
            {
                // The values are copied out before Clear so the Reset notification still lists
                // every removed channel; an empty collection returns false and raises nothing.
                channelArray = new IChannel[this.channelCollection.Count];
                this.channelCollection.Values.CopyTo(channelArray, 0);
                this.channelCollection.Clear();
                OnChannelsUpdatedEvent(channelArray, ChannelOperation.Reset);
                return true;
            }
            return false;
        }

        public IChannel GetChannel(int channelNumber)
        {
            if (this.channelCollection.ContainsKey(channelNumber))
            {
                return this.channelCollection[channelNumber];
            }
            return null;
        }

        public ReadOnlyCollection<IChannel> ToList()
        {
                // Returns a snapshot in the dictionary's enumeration order, which is not sorted by
                // number; later changes to the collection do not show in it.
                return new List<IChannel>(this.channelCollection.Values).AsReadOnly();
        }

        /// <summary>
        /// Casts every stored channel to Channel, so a stored IChannel of another type throws
        /// InvalidCastException; the order comes from Channel's default comparison.
        /// </summary>
        public ReadOnlyCollection<Channel> ToSortedList()
        {
            List<Channel> channelList = new List<Channel>();
            foreach (IChannel channel in this.channelCollection.Values)
            {
                channelList.Add((Channel)channel);

            }
            channelList.Sort();
            return channelList.AsReadOnly();
        }

        public bool Contains(int channelNumber)
        {
            if (this.channelCollection.ContainsKey(channelNumber))
            {
                return true;
            }
            return false;
        }

        public IChannel GetChannel(int channelNumber, bool throwException)
        {
            if (this.channelCollection.ContainsKey(channelNumber))
            {
                return this.channelCollection[channelNumber];
            }
            return null;
        }

        /// <summary>
        /// Only replaces an existing entry: unknown numbers are ignored, no ChannelsUpdated event
        /// is raised, and the new channel gets no cursor subscription.
        /// </summary>
        public void Update(int channelNumber, IChannel channel)
        {
            if (this.channelCollection.ContainsKey(channelNumber))
            {
                this.channelCollection[channelNumber] = channel;
            }
        }

        public void ResetActualRangeValues()
        {
            if (this.channelCollection.Count > 0)
            {
                foreach (IChannel channel in this.channelCollection.Values)
                {
                    channel.ActualRangeMax = null;
                    channel.ActualRangeMin = null;
                }
            }
        }

        /// <summary>
        /// The text has one row of channel labels, one row of variable display names and one row of
        /// device names. After that comes one row per curve point index, with each channel
        /// contributing a time cell and a Y cell. Any exception makes the whole result an empty
        /// string.
        /// </summary>
        public string GetClipboardData
        {
            get
            {
                try
                {
                    string timestamp;
                    StringBuilder dataString = new StringBuilder("");
                    ReadOnlyCollection<Channel> channelCol = this.ToSortedList();
                    int[] arraySize = new int[channelCol.Count];

                    for (int j = 0; j < channelCol.Count; j++)
                    {
                        dataString.Append(String.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, "{0} {1} \t \t \t", Strings.Channel, channelCol[j].ChannelNumber));
                        arraySize[j] = channelCol[j].CurvePointCollection.Count;
                    }

                    // Ascending sort puts the longest curve's point count last, and that count
                    // sets the number of data rows.
                    Array.Sort(arraySize);
                    dataString.Append(Environment.NewLine);
                    dataString.Append(Environment.NewLine);

                    for (int j = 0; j < channelCol.Count; j++)
                    {
                        Channel chtemp = channelCol[j];
                        dataString.Append(String.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, "{0} \t \t \t", chtemp.Variable.DisplayName));
                    }
                    dataString.Append(Environment.NewLine);

                    for (int j = 0; j < channelCol.Count; j++)
                    {
                        Channel chtemp = channelCol[j];
                        dataString.Append(String.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, "{0} \t \t \t", chtemp.Variable.DeviceName));
                    }
                    dataString.Append(Environment.NewLine);
                    dataString.Append(Environment.NewLine);

                    // With no channels this index is -1, which throws, so the catch returns an
                    // empty string.
                    int ArraySize = arraySize[channelCol.Count - 1];
                    for (int j = 0; j < ArraySize; j++)
                    {
                        for (int i = 0; i < channelCol.Count; i++)
                        {
                            Channel chtemp = channelCol[i];
                            // Channels with fewer points are padded with dashes so that later
                            // columns stay aligned.
                            if (j >= chtemp.CurvePointCollection.Count)
                            {
                                dataString.Append("- \t - \t \t");
                                continue;
                            }

                            double xTime = Convert.ToDouble(chtemp.CurvePointCollection[j].ValueX, Lanrovel.Engineering.CultureSettings.RegionalSettings);
                            timestamp = string.Empty;
                            bool _dataTypeTimestamp = false;
                            // A merged channel takes its time-scale flag from its merge source
                            // data set; every other channel uses this collection's DataSet, and if
                            // that is unset the export returns an empty string.
                            MergeChannel ch = chtemp as MergeChannel;
                            if (ch != null)
                            {
                                _dataTypeTimestamp = ch.MergeSourceDataSet.IsScaleTypeTime;
                            }
                            else
                            {
                                _dataTypeTimestamp = this.DataSet.IsScaleTypeTime;
                            }


                            // Time-scale X values are treated as OLE Automation dates and shown to
                            // ten-thousandths of a second.
                            if (_dataTypeTimestamp)
                            {
                                // The "HH" pattern is a 24-hour clock, so 13:05 shows as 13:05.
                                timestamp = DateTime.FromOADate(xTime).ToString("HH:mm:ss.ffff", Lanrovel.Engineering.CultureSettings.RegionalSettings);
                            }
                            else
                            {
                                // Otherwise X is rounded by Convert.ToInt64 and multiplied by 10
                                // ticks of 100 ns, so it is read as microseconds: 1500000 becomes
                                // 15000000 ticks and prints as 00:00:01.5000000.
                                TimeSpan newSpanTime = new TimeSpan((Convert.ToInt64(xTime) * 10));
                                timestamp = newSpanTime.ToString();
                            }

                            // A point whose ValueOk is false prints a dash instead of its Y value.
                            Object yValue = chtemp.CurvePointCollection[j].ValueOk ? chtemp.CurvePointCollection[j].ValueY : "-";
                            dataString.Append(timestamp + "\t" + Convert.ToString(yValue, Lanrovel.Engineering.CultureSettings.RegionalSettings) + "\t\t");
                        }
                        dataString.Append(Environment.NewLine);
                    }
                    return dataString.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
