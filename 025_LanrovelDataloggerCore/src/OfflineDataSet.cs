using System;
using System.IO;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Datalogger.Core.View;

namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Represents an offline data set of the Datalogger.
    /// </summary>
    public sealed class OfflineDataSet : DataSet
    {
        /// <summary>
        /// The loaded file type.
        /// </summary>
        private FileType loadedFileType;

        /// <summary>
        /// Gets the type of the loaded file.
        /// </summary>
        /// <value>The type of the loaded file.</value>
        public FileType LoadedFileType
        {
            get
            {
                return loadedFileType;
            }
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        protected override void RegisterEvents()
        {
            // The same subscriptions are made by the file-loading constructor directly, so calling
            // both would subscribe twice.
            RegisterOfflineEvents();
        }

        /// <summary>
        /// Registers the events for every subdataset.
        /// </summary>
        private void RegisterOfflineEvents()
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

        protected override void OnDataSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.Property)
            {
                case Property.TimeBase:
                    DataSetProperties.TimeBaseChanged = true;
                    break;
                case Property.CurveData:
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
            }

            base.OnDataSetPropertyChanged(sender, e);
        }

        /// <summary>
        /// Name of the associated file.
        /// </summary>
        private string filePath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the dataset as default offline dataset.
        /// </summary>
        /// <param name="displayName">The display name of the dataset.</param>
        public OfflineDataSet(string displayName)
        {
            DisplayName = displayName;
            // Default sets get no timing or trigger specifications and no DataSetProperties, so no
            // events are registered here.
            Channels = new DataloggerChannels();
            IsAutoScalingEnabled = true;
        }

        /// <summary>
        /// Initializes a new instance of the dataset as offline dataset loaded from a file.
        /// </summary>
        /// <param name="filePath">The name of the file to be loaded.</param>
        /// <param name="trendControl">The trend control.</param>
        /// <param name="channels">The channels.</param>
        /// <param name="timingSpecifications">The timing specifications.</param>
        /// <param name="triggerSpecifications">The trigger specifications.</param>
        /// <param name="fileType">Type of the file.</param>
        public OfflineDataSet(string filePath, TrendControl trendControl, IChannels channels, ITimingSpecifications timingSpecifications, ITriggerSpecifications triggerSpecifications, 
                              FileType fileType)
        {
            IsAutoScalingEnabled = true;
            this.filePath = filePath;
            Channels = channels;
            // Needed to forward sample changes from the channels to the dataset
            (Channels as DataloggerChannels).DataSet = this;
            TimingSpecifications = timingSpecifications;
            TriggerSpecifications = triggerSpecifications;
            TrendControl = trendControl;
            loadedFileType = fileType;

            // Set the display name
            if (File.Exists(this.filePath))
            {
                DisplayName = Path.GetFileNameWithoutExtension(this.filePath);
            }
            else
            {
                DisplayName = this.filePath;
            }

            // Events are registered before DataSetProperties exists, so an event raised in between
            // would reach a handler that sets flags on a null object.
            RegisterOfflineEvents();
            DataSetProperties = new DataSetProperty();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before clearing channels so RemoveAll does not raise
                // updates into this disposing set.
                if (TimingSpecifications != null)
                {
                    TimingSpecifications.TimeBaseChanged -= OnDataSetPropertyChanged;
                }
                if (Channels != null)
                {
                    Channels.ChannelsUpdated -= OnDataSetPropertyChanged;
                    Channels.RemoveAll();
                }
            }

            base.Dispose(disposing);
        }
    }
}
