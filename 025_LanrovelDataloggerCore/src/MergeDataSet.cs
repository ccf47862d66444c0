using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Datalogger.Core.View;

namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Represents the data set for merging.
    /// It is a superset of the available curves from all other offline data sets.
    /// </summary>
    public sealed class MergeDataSet : DataSet
    {

        /// <summary>
        /// The merge position X data set reference
        /// </summary>
        private Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet mergePositionXDataSet;

        /// <summary>
        /// Gets or sets the merge position X data set.
        /// </summary>
        /// <value>The merge position X data set.</value>
        public Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet MergePositionXDataSet
        {
            get
            {
                return mergePositionXDataSet;
            }
            set
            {
                mergePositionXDataSet = value;
            }
        }

        /// <summary>
        /// Gets or sets the merge position X scale.
        /// </summary>
        /// <value>The merge position X scale.</value>
        public override double XScalePosition
        {
            get
            {
                // The horizontal position is stored per source recording; with no
                // MergePositionXDataSet chosen, reads return 0.0 and writes are dropped.
                return GetMergePositionX(MergePositionXDataSet);
            }
            set
            {
                SetMergePositionX(MergePositionXDataSet, value);
            }
        }

        /// <summary>
        /// The merge data set name.
        /// </summary>
        public const string MergeDataSetName = "Merge";

        /// <summary>
        /// The merge position X values for every data set
        /// </summary>
        private System.Collections.Generic.Dictionary<Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet, double> dataSetPositionHash = new Dictionary<Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet, double>();

        /// <summary>
        /// Initializes the merge data set with user defaults.
        /// </summary>
        /// <param name="trendControl">The trend control.</param>
        /// <param name="timingSpecifications">The timing specifications.</param>
        /// <param name="triggerSpecifications">The trigger specifications.</param>
        public MergeDataSet(Lanrovel.Datalogger.Core.View.TrendControl trendControl, ITimingSpecifications timingSpecifications, ITriggerSpecifications triggerSpecifications)
        {
            TrendControl = trendControl;
            TimingSpecifications = timingSpecifications;
            TriggerSpecifications = triggerSpecifications;

            // Channels must exist before RegisterEvents, which subscribes only to non-null
            // collections.
            Channels = new MergeChannels();
            RegisterEvents();

            DisplayName = MergeDataSetName;
            DataSetProperties = new DataSetProperty();

            // Set user defaults
            TimingSpecifications.TimeBaseMicroseconds = 2000000.0;
            TimingSpecifications.SampleRateMicroseconds = 100000.0;
        }

        /// <summary>
        /// Gets the merge position X.
        /// </summary>
        /// <param name="dataSet">The dataset.</param>
        /// <returns></returns>
        private double GetMergePositionX(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet)
        {
            // Unknown or null source sets read as offset 0.0 rather than failing.
            double value = 0.0;
            if (dataSet != null && dataSetPositionHash.ContainsKey(dataSet))
            {
                value = dataSetPositionHash[dataSet];
            }

            return value;
        }

        /// <summary>
        /// Sets the merge position X-scale of the merge data set.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="value"></param>
        private void SetMergePositionX(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet, double value)
        {
            if (dataSet != null)
            {
                if (!dataSetPositionHash.ContainsKey(dataSet))
                {
                    dataSetPositionHash.Add(dataSet, value);
                }
                else
                {
                    dataSetPositionHash[dataSet] = value;
                }
                // The change is raised only when a position was stored, so a null source set
                // raises nothing.
                OnDataSetPropertyChanged(this, new PropertyChangedEventArgs(Property.PositionX, value));
            }
        }

        /// <summary>
        /// Gets the merge position X of the channel's source data set.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        protected override double GetXScalePositionUsingChannel(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel channel)
        {
            // The cast throws for channels that do not implement IMergeChannel; every channel
            // created through MergeChannels does.
            Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IMergeChannel mergeChannel =
                (Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IMergeChannel)channel;
            return GetMergePositionX(mergeChannel.MergeSourceDataSet);
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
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
        /// Notify the data set about property changes.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The property changed event arguments.</param>
        protected override void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.Property)
            {
                case Property.TimeBase:
                    DataSetProperties.TimeBaseChanged = true;
                    break;
                case Property.CurveData:
                    // For CurveData events the value is expected to hold ChannelsUpdatedEventArgs;
                    // another type would make this cast throw.
                    ChannelsUpdatedEventArgs cA = (ChannelsUpdatedEventArgs)e.Value;
                    if (cA != null) {
                        DataSetProperties.ChannelConfigurationChanged = true;
                        switch (cA.Action)
                        {
                            case ChannelOperation.Add:
                            case ChannelOperation.Update:
                                foreach (IChannel chan in cA.ChannelsUpdated)
                                {
                                }
                                break;
                        }
                    }
                    break;
                case Property.PositionX:
                    DataSetProperties.PositionXScaleChanged = true;
                    break;
            }

            // Flags are set before the base handler runs, so handlers reached from there already
            // see them.
            base.OnDataSetPropertyChanged(sender, e);
        }

        /// <summary>
        /// Deletes all dependent channels from merge data set.
        /// </summary>
        /// <param name="dataSet">The data set whose dependent channels are removed.</param>
        /// <param name="channels">The available channels in the dataset which has to be removed.</param>
        public void DeleteDependentChannels(Lanrovel.Datalogger.Core.OnlineDataSet dataSet, ReadOnlyCollection<Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel> channels)
        {
            try
            {
                foreach (Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel c in channels)
                {
                    // Channel numbers are searched from 1 upward; the first gap, where GetChannel
                    // returns null, ends the search, so channels beyond a gap are not found.
                    int depIndex = 1;
                    Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IMergeChannel chanDep = null;
                    do
                    {
                        chanDep = (Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IMergeChannel)Channels.GetChannel(depIndex);
                        if (chanDep == null)
                        {
                            break;
                        }

                        // A match needs both the source channel number and the same source set
                        // instance, since numbers repeat across recordings.
                        if (chanDep.MergeSourceChannel.ChannelNumber == c.ChannelNumber && chanDep.MergeSourceDataSet == dataSet)
                        {
                            Channels.Remove(((Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel)chanDep).ChannelNumber);
                            // Only the first matching copy is removed per source channel.
                            break;
                        }

                        depIndex++;
                    }
                    while (chanDep != null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the dependent channels meta information used to add this object to merged data set.
        /// When working in a view and creating new merge curves the data sets are temporarily disposed and therefore the index
        /// and the reference to it is broken. In this case the dependent channels must be updated.
        /// </summary>
        /// <param name="dataSet">The data set that should be removed/updated from merged data set.</param>
        public void UpdateDependentChannelsDataSetIndex(Lanrovel.Datalogger.Core.OfflineDataSet dataSet)
        {
            try
            {
                // ToList iterates a snapshot, and the cast to MergeChannel throws for other
                // channel types; that exception is swallowed by the catch below.
                foreach (MergeChannel c in Channels.ToList())
                {
                    if (c.MergeSourceDataSet.Equals(dataSet))
                    {
                        // Index 0 marks the copy as no longer tied to a current source index.
                        c.MergeSourceDataSetIndex = 0;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the curve points for all dependent channels in the merged dataset.
        /// </summary>
        /// <param name="dataSet">The dataset<see cref="Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet"/>.</param>
        public void LoadCurvePoints(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet)
        {
            // Both collections are iterated as snapshots; each merge copy is compared with every
            // source channel, so the work grows with the product of both counts.
            foreach (MergeChannel c1 in Channels.ToList())
            {
                foreach (Channel c2 in dataSet.Channels.ToList())
                {
                    if (c1.Equals(c2))
                    {
                        // The copy takes the source's collection by reference, so later changes to
                        // those points show in the merge set.
                        c1.CurvePointCollection = c2.CurvePointCollection;
                    }
                }
            }
        }
    }
}
