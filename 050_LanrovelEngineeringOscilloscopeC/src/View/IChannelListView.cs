/*
 * A view that lists an oscillogram's channels, with a settable oscillogram and a settable selected
 * channel.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
    public interface IChannelListView : IView
    {
        IOscillogram Oscillogram { get; set; }
        IChannel SelectedChannel { get; set; }
    }
}
