namespace Lanrovel.Datalogger.Core {
    using System.Drawing;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

    /// <summary>
    /// implements the IPrintData Interface
    /// </summary>
    public class PrintData : IPrintData {
        private List<ILegend> legendData;
        private List<IChannelConfiguration> channelConfiguration;

        /// <summary>
        /// gets or sets , Time configuration as string
        /// </summary>
        public string TimeConfiguration { get; set; }

        /// <summary>
        /// gets or sets Trigger configuration as string
        /// </summary>
        public string TriggerConfiguration { get; set; }

        /// <summary>
        /// gets Channel Configuration
        /// </summary>
        public ReadOnlyCollection<IChannelConfiguration> ChannelConfiguration {
            get {
                if (this.channelConfiguration != null) {
                    // Each call wraps the current list in a new read-only view, so callers see
                    // later item changes but cannot add or remove items.
                    return this.channelConfiguration.AsReadOnly();
                }
                // Null until SetChannelConfigurations has been called, so callers must check for
                // null rather than an empty collection.
                return null;
            }
        }

        /// <summary>
        /// gets legend Data
        /// </summary>
        public ReadOnlyCollection<ILegend> Legends {
            get {
                if (this.legendData != null) {
                    return this.legendData.AsReadOnly();
                }
                // Null until SetLegends has been called; an empty input gives an empty collection
                // instead.
                return null;
            }
        }

        /// <summary>
        /// sets legend from configuration
        /// </summary>
        /// <param name="newLegends">legend Data</param>
        public void SetLegends(IEnumerable<ILegend> newLegends) {
            // Copies the sequence, so later changes to the caller's collection do not reach the
            // print data; a null argument throws.
            this.legendData = new List<ILegend>(newLegends);
        }

        /// <summary>
        /// sets Channel Configurations
        /// </summary>
        /// <param name="listChannelConfiguration">list of ChannelConfiguration</param>
        public void SetChannelConfigurations(IEnumerable<IChannelConfiguration> listChannelConfiguration) {
            // Replaces any earlier configuration list as a whole rather than appending to it; a
            // null argument throws.
            this.channelConfiguration = new List<IChannelConfiguration>(listChannelConfiguration);
        }

        /// <summary>
        /// gets or sets Graph Image
        /// </summary>
        public Image Graph { get; set; }
    }
}
