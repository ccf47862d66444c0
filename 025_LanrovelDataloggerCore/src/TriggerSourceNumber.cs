namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Key of a trigger source in ITriggerSpecifications.TriggerSources.
    /// </summary>
    public enum TriggerSourceNumber : byte
    {
        First,
        Second
    }
}
