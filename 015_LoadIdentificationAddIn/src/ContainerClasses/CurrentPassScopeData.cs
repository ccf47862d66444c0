namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the data of the oscilloscope for one pass in the Current-Stage.
    /// </summary>
    public class CurrentPassScopeData
    {
        /// <summary>
        /// Null until the scope capture fills it.
        /// </summary>
        public double[] MotorCurrentActual { get; set; }
    }
}
