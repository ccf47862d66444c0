/*
 * Gathers what a print needs: time and trigger text, channel configurations, legends and a graph
 * image. Through this interface the two collections are read-only and change only through
 * SetLegends and SetChannelConfigurations.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    public interface IPrintData
    {
        string TimeConfiguration { get; set; }
        string TriggerConfiguration { get; set; }
        ReadOnlyCollection<IChannelConfiguration> ChannelConfiguration { get; }
        ReadOnlyCollection<ILegend> Legends { get; }
        void SetLegends(IEnumerable<ILegend> newLegends);
        void SetChannelConfigurations(IEnumerable<IChannelConfiguration> listChannelConfiguration);
        Image Graph { get; set; }
    }
}
