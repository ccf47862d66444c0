namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Defines different kinds of variables
    /// </summary>
    public enum EKindOfVariable
        : byte
    {
        /// <summary>
        /// Undefinded kind
        /// </summary>
        Undefined,
        /// <summary>
        /// The trigger variable
        /// </summary>
        TriggerVariable,
        /// <summary>
        /// The trigger condition
        /// </summary>   
        RecordCondition,
        /// <summary>
        /// The variable for the measure slowdown factor, selected through the input assistant.
        /// </summary>
        TrendMeasureSlowdownFactor
    }
}
