namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    /// <summary>
    /// Names the kind of change made to the channel list.
    /// </summary>
    public enum ChannelOperation
    {
        Added,
        Removed,
        Updated,
        RemovedAll
    }
}
