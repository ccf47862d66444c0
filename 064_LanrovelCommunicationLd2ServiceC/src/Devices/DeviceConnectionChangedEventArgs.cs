/*
 * Immutable event data for a device connection that opened or closed: the channel reporting it,
 * the parsed device address, the new open state, and whether an exchanged device was used.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Contracts.Devices;

public class DeviceConnectionChangedEventArgs : EventArgs
{
    public DeviceConnectionChangedEventArgs(ChannelHandle channel, IConnectionAddress address, bool isOpen, bool isExchangedDevice)
    {
        Channel = channel;
        Address = address;
        IsOpen = isOpen;
        IsExchangedDevice = isExchangedDevice;
    }

    public ChannelHandle Channel { get; }

    public IConnectionAddress Address { get; }

    public bool IsOpen { get; }

    public bool IsExchangedDevice { get; }
}
