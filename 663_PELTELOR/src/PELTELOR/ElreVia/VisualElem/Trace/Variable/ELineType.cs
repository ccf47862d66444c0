namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Kind of line connecting the recorded values.
    /// </summary>
    public enum ELineType
        : byte
    {
        /// <summary>
        /// Line joins values directly, Step holds each value until the next, None draws no
        /// connection.
        /// </summary>
        Line,
        Step,
        None
    }
}
