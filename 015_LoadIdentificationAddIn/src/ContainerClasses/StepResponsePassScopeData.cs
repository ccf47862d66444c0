namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// One step-response pass: actual speed and the positioner busy channel. SampleRate holds the
    /// interval between samples in microseconds, not a frequency.
    /// </summary>
    public class StepResponsePassScopeData
    {
        public double[] MotorSpeedActual { get; set; }

        public double[] PositionerBusy { get; set; }


        /// <summary>
        /// Time interval between two sampling values.
        /// [us]
        /// </summary>
        public int SampleRate { get; set; }

        public StepResponsePassScopeData()
        {
        }


    }
}
