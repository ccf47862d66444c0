namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the data, captured by the oscilloscope in one pass of the current-controller-stage.
    /// </summary>
    public class CurrentCtrlPassScopeData
    {
        /// <summary>
        /// The three arrays of one pass are expected to share the same sample index.
        /// </summary>
        public double[] ActualDirectCurrent { get; set; }
        public double[] DirectVoltage { get; set; }
        public double[] DirectCurrentSet { get; set; }
    }
}
