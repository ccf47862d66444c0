namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// Condition for a value trigger.
    /// </summary>
    public enum TriggerEdge
    {
        /// <summary>
        /// Rising, Falling and Changing react to an edge.
        /// </summary>
        Rising,
        Falling,
        Changing,
        /// <summary>
        /// These compare with the trigger value.
        /// </summary>
        LessThanValue,
        GreaterThanValue,
        EqualToValue,
        NotEqualToValue
    }
}
