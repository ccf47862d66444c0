/*
 * Holds what one trend printout needs: time and trigger configuration texts, a graph image, and
 * lists of legends and channel configurations. Each list is filled only by its Set method and is
 * read back through a read-only property that returns null until that method has been called.
 */
using Lanrovel.Engineering.Trend.Contracts.Model.Application;

using System.Collections.Generic;
using System.Drawing;

namespace Lanrovel.Engineering.Trend
{
    public class PrintData : IPrintData
    {
        public string TimeConfiguration { get; set; }
        public string TriggerConfiguration { get; set; }
        List<ILegend> legendData = null;
        List<IChannelConfiguration> channelConfiguration = null;

        public System.Collections.ObjectModel.ReadOnlyCollection<IChannelConfiguration> ChannelConfiguration
        {
            get
            {
                if (this.channelConfiguration != null)
                {
                    // A later SetChannelConfigurations call swaps in a new list, so collections
                    // returned before it keep showing the old entries.
                    return (this.channelConfiguration).AsReadOnly();
                }
                else
                {
                    return null;
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<ILegend> Legends
        {
            get
            {
                if (legendData != null)
                {
                    return (legendData).AsReadOnly();
                }
                else
                {
                    return null;
                }
            }
        }

        public void SetLegends(IEnumerable<ILegend> newLegends)
        {
            // Copying keeps later changes to the caller's sequence out of the stored legends, and
            // a null argument makes the List constructor throw ArgumentNullException.
            this.legendData = new List<ILegend>(newLegends);
        }

        public void SetChannelConfigurations(IEnumerable<IChannelConfiguration> listChannelConfiguration)
        {
            this.channelConfiguration = new List<IChannelConfiguration>(listChannelConfiguration);
        }

        public Image Graph { get; set; }
    }

}
