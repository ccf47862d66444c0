namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Names one channel (one driver) of the service.
/// </summary>
public class ChannelInfo
{
    public ChannelInfo(ChannelHandle handle)
    {
        Handle = handle;
    }

    public ChannelHandle Handle { get; }

    public string Id { get; set; }

    public string DisplayName { get; set; }
}
