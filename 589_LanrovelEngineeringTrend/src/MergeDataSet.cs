using Lanrovel.Engineering.Trend.Contracts.Model;
using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
using Lanrovel.Engineering.Trend.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lanrovel.Engineering.Trend
{
    public sealed class MergeDataSet : DataSet
    {
        /// <summary>
        /// Holding selected posiotion x value for current dataset
        /// </summary>
        private IDataSet mergePositionXDataSet;

        /// <summary>
        /// To identify merge dataset name
        /// </summary>
        public const string MergeDataSetName = "Merge";

        /// <summary>
        /// This property is to access the dataset from which the XCursor has been taken.
        /// </summary>
        public IDataSet MergePositionXDataSet
        {
            get
            {
                return this.mergePositionXDataSet;
            }
            set
            {
                this.mergePositionXDataSet = value;
            }
        }

        /// <summary>
        /// Is the Position X of the xAxis in the trendcontrol. Now it is taken from XCursor.
        /// </summary>
        public override double XScalePosition
        {
            get
            {
                // With no X data set selected, the position reads as 0 and writes are ignored.
                return GetMergePositionX(MergePositionXDataSet);
            }
            set
            {
                SetMergePositionX(MergePositionXDataSet, value);
            }
        }

        /// <summary>
        /// Dictionary holds the Position X for each dataset
        /// </summary>
        private Dictionary<IDataSet, double> dataSetPositionHash = new Dictionary<IDataSet, double>();
        public MergeDataSet(TrendControl trendControl,
            ITimingSpecifications timingSpecifications, ITriggerSpecifications triggerSpecifications)
        {
            this.TrendControl = trendControl;
            this.TimingSpecifications = timingSpecifications;
            this.TriggerSpecifications = triggerSpecifications;
            Channels = new MergeChannels();
            RegisterEvents();
            DisplayName = MergeDataSetName;
            this.DataSetProperties = new Contracts.Model.DomainModel.DataSetProperty();

            //set default time base for merge dataset
            this.TimingSpecifications.TimeBaseMicroseconds = 2000 * 1000;

            //set default sampletime for merge dataset
            this.TimingSpecifications.SampleRateMicroseconds = 100 * 1000;
        }

        /// <summary>
        /// Get the Position X from the dictionary
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private double GetMergePositionX(IDataSet dataSet)
        {
            double retValue = 0;
            if (dataSet != null)
            {

                if (dataSetPositionHash.ContainsKey(dataSet))
                {
                    retValue = dataSetPositionHash[dataSet];

                }
            }
            return retValue;
        }

        /// <summary>
        /// Maps the Position X to the selected dataset
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="value"></param>
        private void SetMergePositionX(IDataSet dataSet, double value)
        {
            if (dataSet != null)
            {
                if (!dataSetPositionHash.ContainsKey(dataSet))
                {
                    this.dataSetPositionHash.Add(dataSet, value);
                }
                else
                {
                    this.dataSetPositionHash[dataSet] = value;
                }

                //raise property changed here
                OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.PositionXScale, value));
            }
        }

        /// <summary>
        /// Gets the Position X value of the particular channel.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        protected override double GetXScalePositionUsingChannel(IChannel channel)
        {
            // This cast throws for a channel that is not an IMergeChannel.
            IMergeChannel mergeChannel = (IMergeChannel)channel;
            return GetMergePositionX(mergeChannel.MergeSourceDataSet);
        }

        protected override void RegisterEvents()
        {
            //register for events
            if (TimingSpecifications != null)
            {
                TimingSpecifications.TimeBaseChanged += OnDataSetPropertyChanged;
            }

            if (Channels != null)
            {
                Channels.ChannelsUpdated += OnDataSetPropertyChanged;
            }
        }

        /// <summary>
        /// For merge dataset, on data set property changed set the flags so that merge dataset
        /// will be saved with full information.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.Property)
            {
                case Property.TimeBase:
                    this.DataSetProperties.TimeBaseChanged = true;
                    break;
                case Property.Channels:
                    // The Value must be ChannelsUpdatedEventArgs or the cast throws; a null Value
                    // leaves the flag unset.
                    ChannelsUpdatedEventArgs channelsUpdatedEventArgs = (ChannelsUpdatedEventArgs)e.Value;
                    if (channelsUpdatedEventArgs != null)
                    {
                        this.DataSetProperties.ChannelConfigurationChanged = true;
                    }
                    break;
                case Property.PositionXScale:
                    this.DataSetProperties.PositionXScaleChanged = true;
                    break;
            }

            base.OnDataSetPropertyChanged(sender, e);
        }

        /// <summary>
        /// While a channel is removed in online dataset do the same in merge dataset.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="channels"></param>
        public void DeleteDependentChannels(OnlineDataSet dataSet, ReadOnlyCollection<IChannel> channels)
        {
            try
            {
                foreach (IChannel channel in channels)
                {
                    // Channels are searched from number 1 upward and the search stops at the first
                    // missing number, so a gap hides all higher channels from removal.
                    int channelNumber = 1; //NOTE : here we assume channel number starts from 1

                    IMergeChannel mergeChannel;
                    do
                    {
                        mergeChannel = (IMergeChannel)Channels.GetChannel(channelNumber);
                        if (mergeChannel == null)
                        {
                            break;
                        }

                        if (mergeChannel.MergeSourceChannel.ChannelNumber == channel.ChannelNumber
                            && mergeChannel.MergeSourceDataSet == dataSet)
                        {
                            // Only the first match per source channel is removed.
                            Channels.Remove((int)((IChannel)mergeChannel).ChannelNumber);
                            break;
                        }

                        channelNumber++;

                    } while (mergeChannel != null);
                }
            }
            catch { }
        }

        /// <summary>
        /// While a new dataset is opened and closed, each time indexes will be created, so the previous
        /// index is found and maintained in this we could able to save that merge channel once merge dataset is saved.
        /// </summary>
        /// <param name="dataSet"></param>
        public void UpdateDependentChannelsDataSetIndex(OfflineDataSet dataSet)
        {
            try
            {
                foreach (MergeChannel channel in Channels.ToList())
                {
                    if (channel.MergeSourceDataSet.Equals(dataSet))
                    {
                        // Every channel from this source gets index 0, whatever its earlier value
                        // was.
                        channel.MergeSourceDataSetIndex = 0;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Used to load all the curve points in the dataset.
        /// </summary>
        /// <param name="dataSet"></param>
        public void LoadCurvePoints(IDataSet dataSet)
        {
            foreach (MergeChannel channel in Channels.ToList())
            {
                foreach (Channel loaderChannel in dataSet.Channels.ToList())
                {
                    // This relies on Channel.Equals to match merge channels against source
                    // channels.
                    if (channel.Equals(loaderChannel))
                    {
                        channel.CurvePointCollection = loaderChannel.CurvePointCollection;
                    }
                }
            }
        }
    }
}
