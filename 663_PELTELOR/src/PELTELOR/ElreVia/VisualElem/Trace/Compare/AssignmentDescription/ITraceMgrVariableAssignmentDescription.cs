using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    /// <summary>
    /// Description of an assignment to a variable of a trace.
    /// </summary>
    interface ITraceMgrVariableAssignmentDescription : IAssignmentDescription
    {
        /// <summary>
        /// Position of the variable within the trace.
        /// </summary>
        int Index { get; }
    }
}
