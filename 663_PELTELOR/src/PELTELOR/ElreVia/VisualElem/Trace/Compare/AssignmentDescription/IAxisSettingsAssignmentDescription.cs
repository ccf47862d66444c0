namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    /// <summary>
    /// Description of an assignment to some axis (Time-,Y-Common-,AdditionalY-axis) of a trace.
    /// </summary>
    interface IAxisSettingsAssignmentDescription : IAssignmentDescription
    {
        /// <summary>
        /// Exactly one of TimeAxis, YAxisCommon and AdditionalAxisIndex is expected to identify the
        /// axis.
        /// </summary>
        bool TimeAxis { get; }
        bool YAxisCommon { get; }
        int AdditionalAxisIndex { get; }
    }
}
