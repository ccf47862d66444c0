namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    /// <summary>
    /// Names the data set property whose change is being reported.
    /// </summary>
    public enum Property
    {
        SampleRate,

        TimeBase,

        CursorChannel,

        TriggerSource,

        TriggerDelay,

        TriggerCondition,

        TriggerProperties,

        ChannelConfiguration,

        DeviceStatus,

        ChannelUserLimit,

        XScalePosition,

        CurveDataLoaded,

        CursorValues,

        ChannelStatus
    }
}
