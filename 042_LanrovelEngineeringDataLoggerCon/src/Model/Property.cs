/*
 * Names the properties a change event can report, 0 to 20. Many members are aliases of earlier
 * values, so several names can stand for one change.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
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

        ChannelStatus,

        // Names the code of the datalogger core uses for the same changes.
        Channels = ChannelConfiguration,

        /// <summary>
        /// Channels, ChannelsUpdated and CurveData all equal ChannelConfiguration, 7, so a handler
        /// cannot tell them apart and a switch may name only one of them.
        /// </summary>
        ChannelsUpdated = ChannelConfiguration,

        CurveData = ChannelConfiguration,

        PropertyTimeBaseChanged = TimeBase,

        PropertyTriggerSourceChanged = TriggerSource,

        PropertyTriggerDelayChanged = TriggerDelay,

        PropertyTriggerPropertiesChanged = TriggerProperties,

        TriggerProperty = TriggerProperties,

        PropertyUserMinMaxValuesChanged = ChannelUserLimit,

        PropertyXPosition = XScalePosition,

        PositionX = XScalePosition,

        SetCursorValues = CursorValues,

        /// <summary>
        /// ChannelStatus + 1 gives 14, so PropertyRangeChanged through ChannelCollapsibleExpandable
        /// become 15 to 20, new values rather than aliases.
        /// </summary>
        PropertyCurrentValueOffline = ChannelStatus + 1,

        PropertyRangeChanged,

        ValueAmplitude,

        CurveInverseType,

        XScale,

        YAxis,

        ChannelCollapsibleExpandable,

        /// <summary>
        /// An alias of 13, so it adds no new value.
        /// </summary>
        ChannelsStatus = ChannelStatus
    }
}
