namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    /// <summary>
    /// Error state stored on a channel through IChannel.Error.
    /// </summary>
    public enum DeviceStatus
    {
        None,
        Offline,
        Deleted,
        ReadError
    }
}
