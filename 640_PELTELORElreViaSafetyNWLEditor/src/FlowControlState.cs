namespace PELTELOR.ElreVia.SafetyNWLEditor {

    /// <summary>
    /// State of the flow control while monitoring
    /// </summary>
    public enum FlowControlState {
        /// <summary>
        /// Monitored is zero and so is the default value of an unset field.
        /// </summary>
        Monitored = 0,
        FlowNotReached = 1,
        FlowReached = 2,
        // The names the safety NWL editor (640) reads.
        None = Monitored,
        FlowNone = 7501,
        Inactive = 7502,
    }
}
