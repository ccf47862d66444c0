namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>
    /// Flags describing the state of a trigger.
    /// </summary>
    enum TriggerFlags
        : uint
    {
        /// <summary>
        /// Zero means no flag is set; Defined and UpdatesAfterTrigger are separate bits that can be
        /// combined.
        /// </summary>
        Undefined = 0,
        Defined = 1,
        UpdatesAfterTrigger = 4
    }
}
