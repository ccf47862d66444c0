namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the data captured by the oscilloscope in the Inertia-Analysis-Stage
    /// </summary>
    public class InertiaPassScopeData
    {
        /// <summary>
        /// Index i refers to the same sample in all three arrays.
        /// </summary>
        public double[] MotorSpeedActual { get; set; }
        public double[] MotorTorqueActual { get; set; }
        public double[] PositionerBusy { get; set; }
    }
}
