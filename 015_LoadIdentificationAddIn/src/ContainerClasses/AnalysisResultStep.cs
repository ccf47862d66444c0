/*
 * Holds one Step-Response-Identification result: integer rise and settling times, a never-settled
 * flag, overshoot as a float, controller settings, and the recorded speed and time series. The
 * copy constructor duplicates all of them.
 */
namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the result of the Step-Response-Identification.
    /// </summary>
    public class AnalysisResultStep
    {
        public int RiseTime { get; set; }
        public int SettlingTime { get; set; }
        public bool NeverSettled { get; set; }
        public float PercentageOvershoot { get; set; }
        public double Vp { get; set; }
        public double Tn { get; set; }
        public double Tv { get; set; }
        public double Tfilt { get; set; }
        public string Fchop { get; set; }
        public double[] MotorSpeedActual { get; set; }
        public double[] Time { get; set; }

        public AnalysisResultStep() { }

        /// <summary>
        /// Copies every scalar as it is, with no conversion between the int, float and double
        /// fields; a null argument throws at the first member read.
        /// </summary>
        public AnalysisResultStep(AnalysisResultStep a)
        {
            RiseTime = a.RiseTime;
            SettlingTime = a.SettlingTime;
            NeverSettled = a.NeverSettled;
            PercentageOvershoot = a.PercentageOvershoot;
            Vp = a.Vp;
            Tn = a.Tn;
            Tv = a.Tv;
            Tfilt = a.Tfilt;
            Fchop = a.Fchop;
            // MotorSpeedActual and Time each get a fresh array of the source length when they are
            // non-null and stay null otherwise. Edits to one object's samples therefore never show
            // in the other.
            if (a.MotorSpeedActual != null)
            {
                MotorSpeedActual = new double[a.MotorSpeedActual.Length];
                for (int i = 0; i < a.MotorSpeedActual.Length; ++i) MotorSpeedActual[i] = a.MotorSpeedActual[i];
            }
            if (a.Time != null)
            {
                Time = new double[a.Time.Length];
                for (int i = 0; i < a.Time.Length; ++i) Time[i] = a.Time[i];
            }
        }
    }
}
