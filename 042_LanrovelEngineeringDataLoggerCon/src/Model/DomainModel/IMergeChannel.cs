/*
 * A channel that also names the data set and channel it was merged from.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IMergeChannel : IChannel
    {
        IDataSet MergeSourceDataSet { get; }
        IChannel MergeSourceChannel { get; }
    }
}
