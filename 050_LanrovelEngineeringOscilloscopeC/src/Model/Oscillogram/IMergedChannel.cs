/*
 * A channel in a merged view that refers to another channel and keeps its own MergeViewPosition.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IMergedChannel : IChannel
    {
        INumber MergeViewPosition { get; set; }
        IChannel ReferencedChannel { get; set; }
    }
}
