namespace PELTELOR.ElreVia.SafetyNWLEditor {

    /// <summary>
    /// State of a group
    /// </summary>
    public enum GroupState {
        /// <summary>
        /// None is zero and marks an element that is not a group.
        /// </summary>
        None = 0,
        Collapsed = 1,
        Expanded = 2,
        // The names the safety NWL editor (640) reads.
        Stretched = Expanded,
        Contracted = Collapsed,
    }
}
