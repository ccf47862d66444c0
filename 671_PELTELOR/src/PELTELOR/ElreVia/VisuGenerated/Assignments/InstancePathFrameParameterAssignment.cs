namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    /// <summary>
    /// Special assignment to a frame parameter absolutely refering to the current instance.
    /// </summary>
    internal sealed class InstancePathFrameParameterAssignment : FrameParameterAssignment, IInstancePathFrameParameterAssignment
    {
        /// <summary>
        /// Adds no behaviour; the distinct type marks the assignment as an instance-path parameter.
        /// </summary>
        internal InstancePathFrameParameterAssignment(string stParameter, string stValue, VisualElem.BasicTypeNodeFlags parameterType)
            : base (stParameter, stValue, parameterType)
        {
        }
    }
}
