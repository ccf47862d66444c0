/*
 * Holds the outcome of the Inertia-Analysis: the total inertia, scalar controller and run
 * settings, friction speed and torque arrays, and recorded time, speed and torque series for a
 * forward and a backward run. The copy constructor builds an independent duplicate by copying each
 * scalar and allocating a fresh array for every non-null series.
 */
namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the result of the Inertia-Analysis.
    /// </summary>
    public class AnalysisResultInertia
    {
        /// <summary>
        /// The estimated total inertia.
        /// </summary>
        public double InertiaTotal { get; set; }
        /// <summary>
        /// Nothing in this class keeps the two friction arrays at equal length; each is set and
        /// copied on its own.
        /// </summary>
        public double[] FrictionSpeed { get; set; }
        public double[] FrictionTorque { get; set; }

        /// <summary>
        /// The forward and backward series are likewise separate arrays whose lengths are not tied
        /// together, and a copy keeps each one's own length.
        /// </summary>
        public double[] TimeForward { get; set; }
        public double[] TimeBackward { get; set; }
        public double[] MotorSpeedActualForward { get; set; }
        public double[] MotorTorqueActualForward { get; set; }
        public double[] MotorSpeedActualBackward { get; set; }
        public double[] MotorTorqueActualBackward { get; set; }

        public double AccMax { get; set; }
        public string Fchop { get; set; }
        public double Vp { get; set; }
        public double Tn { get; set; }
        public double Tv { get; set; }
        public double Tfilt { get; set; }
        public double Temperature { get; set; }

        public AnalysisResultInertia() { }

        /// <summary>
        /// Copies into a new instance; a null argument throws on the first read of a.InertiaTotal.
        /// Temperature and the other scalars are value copies, and Fchop shares the immutable
        /// string.
        /// </summary>
        public AnalysisResultInertia(AnalysisResultInertia a)
        {
            InertiaTotal = a.InertiaTotal;
            AccMax = a.AccMax;
            Vp = a.Vp;
            Tn = a.Tn;
            Tv = a.Tv;
            Tfilt = a.Tfilt;
            Fchop = a.Fchop;
            Temperature = a.Temperature;
            // Each of the eight arrays is copied only when it is non-null; a null one is left null
            // in the copy rather than becoming an empty array. For a three-element TimeForward, a
            // new length-3 array is filled for i = 0, 1, 2, so later writes to either object's
            // array do not reach the other.
            if (a.FrictionSpeed != null)
            {
                FrictionSpeed = new double[a.FrictionSpeed.Length];
                for (int i = 0; i < a.FrictionSpeed.Length; ++i) FrictionSpeed[i] = a.FrictionSpeed[i];
            }
            if (a.FrictionTorque != null)
            {
                FrictionTorque = new double[a.FrictionTorque.Length];
                for (int i = 0; i < a.FrictionTorque.Length; ++i) FrictionTorque[i] = a.FrictionTorque[i];
            }
            if (a.TimeForward != null)
            {
                TimeForward = new double[a.TimeForward.Length];
                for (int i = 0; i < a.TimeForward.Length; ++i) TimeForward[i] = a.TimeForward[i];
            }
            if (a.TimeBackward != null)
            {
                TimeBackward = new double[a.TimeBackward.Length];
                for (int i = 0; i < a.TimeBackward.Length; ++i) TimeBackward[i] = a.TimeBackward[i];
            }
            if (a.MotorSpeedActualForward != null)
            {
                MotorSpeedActualForward = new double[a.MotorSpeedActualForward.Length];
                for (int i = 0; i < a.MotorSpeedActualForward.Length; ++i) MotorSpeedActualForward[i] = a.MotorSpeedActualForward[i];
            }
            if (a.MotorTorqueActualForward != null)
            {
                MotorTorqueActualForward = new double[a.MotorTorqueActualForward.Length];
                for (int i = 0; i < a.MotorTorqueActualForward.Length; ++i) MotorTorqueActualForward[i] = a.MotorTorqueActualForward[i];
            }
            if (a.MotorSpeedActualBackward != null)
            {
                MotorSpeedActualBackward = new double[a.MotorSpeedActualBackward.Length];
                for (int i = 0; i < a.MotorSpeedActualBackward.Length; ++i) MotorSpeedActualBackward[i] = a.MotorSpeedActualBackward[i];
            }
            if (a.MotorTorqueActualBackward != null)
            {
                MotorTorqueActualBackward = new double[a.MotorTorqueActualBackward.Length];
                for (int i = 0; i < a.MotorTorqueActualBackward.Length; ++i) MotorTorqueActualBackward[i] = a.MotorTorqueActualBackward[i];
            }
        }
    }
}
