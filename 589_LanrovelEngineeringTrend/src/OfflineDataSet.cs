using Lanrovel.Engineering.Trend.Contracts.Model;
using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
using Lanrovel.Engineering.Trend.Contracts.Model.Specification;
using Lanrovel.Engineering.Trend.Session.Common;
using Lanrovel.Engineering.Trend.View;
using System.IO;
using System.Linq;

namespace Lanrovel.Engineering.Trend
{
    public sealed class OfflineDataSet : DataSet
    {
        /// <summary>
        /// Current loaded file type
        /// </summary>
        private FileType loadedFileType;

        public FileType LoadedFileType
        {
            get
            {
                return this.loadedFileType;
            }
        }

        protected override void RegisterEvents()
        {
            RegisterOfflineEvents();
        }

        /// <summary>
        /// Registering offline specific events
        /// </summary>
        private void RegisterOfflineEvents()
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
        /// For offline dataset, on data set property changed set the flags so that dataset includes all the infomation
        /// while save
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

                // Sets ChannelConfigurationChanged so that the next save writes the full channel
                // configuration.
                case Property.Channels:
                    ChannelsUpdatedEventArgs channelsUpdatedEventArgs = (ChannelsUpdatedEventArgs)e.Value;
                    if (channelsUpdatedEventArgs != null)
                    {
                        this.DataSetProperties.ChannelConfigurationChanged = true;
                    }
                    break;
            }
            base.OnDataSetPropertyChanged(sender, e);
        }

        /// <summary>
        /// Holds the file path of the offline dataset.
        /// </summary>
        private string filePath = string.Empty;

        /// <summary>
        /// Offline Dataset
        /// </summary>
        /// <param name="displayName"></param>
        public OfflineDataSet(string displayName)
        {
            DisplayName = displayName;
            Channels = new DataloggerChannels();
            IsAutoScalingEnabled = true;
        }

        /// <summary>
        /// Offline dataset with filepath
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="channels"></param>
        public OfflineDataSet(string filePath, TrendControl trendControl, IChannels channels,
            ITimingSpecifications timingSpecifications, ITriggerSpecifications triggerSpecifications, FileType fileType)
        {
            this.IsAutoScalingEnabled = true;
            this.filePath = filePath;
            this.Channels = channels;

            //by default we have set device channels to datset instead of empty instance
            (Channels as DataloggerChannels).DataSet = this;
            this.TimingSpecifications = timingSpecifications;
            this.TriggerSpecifications = triggerSpecifications;
            this.TrendControl = trendControl;
            this.loadedFileType = fileType;

            // An existing file shows its name without extension; anything else, such as a project
            // display name, is shown as given.
            if (File.Exists(this.filePath))
            {
                DisplayName = System.IO.Path.GetFileNameWithoutExtension(this.filePath);
            }
            else
            {
                DisplayName = this.filePath;
            }

            //property register events
            RegisterOfflineEvents();

            this.DataSetProperties = new Contracts.Model.DomainModel.DataSetProperty();
        }

        //Override from base class
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //unregister to properties
                if (TimingSpecifications != null)
                {
                    TimingSpecifications.TimeBaseChanged -= OnDataSetPropertyChanged;
                }

                if (Channels != null)
                {
                    Channels.ChannelsUpdated -= OnDataSetPropertyChanged;

                    // Disposing clears the channels, which raises channel-removed notifications
                    // while the handler here is already detached.
                    Channels.RemoveAll();
                }
            }

            //Call Base class dispose
            base.Dispose(disposing);
        }

    }
}
