namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    /// <summary>
    /// Kind of trigger source passed to GetTriggerSource factories.
    /// </summary>
    public enum TriggerType
    {
        ForcedTrigger,
        VariableTrigger,
        ChannelTrigger
    }
}
