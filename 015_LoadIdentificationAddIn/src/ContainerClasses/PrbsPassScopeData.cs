/*
 * Holds the eight sampled signals of one PRBS pass, each as an array of doubles. The default
 * constructor leaves every array null. The copy constructor makes a deep copy: each non-null array
 * in the source is copied element by element into a new array, and null arrays stay null. As a
 * result, a copy shares no arrays with its source, and changing samples in one does not affect the
 * other. Nothing here checks that the arrays have equal lengths or hold any samples.
 */
namespace LoadIdentificationAddIn.ContainerClasses
{
    public class PrbsPassScopeData
    {
        public double[] TorqueSetpoint{ get; set; }
        public double[] MotorSpeedActual { get; set; }
        public double[] TorqueActual { get; set; }
        public double[] MotorSpeedSetpoint { get; set; }
        public double[] MotorPositionSetpoint { get; set; }
        public double[] MotorPositionActual { get; set; }
        public double[] Q_CurrentSet { get; set; }
        public double[] Q_CurrentAct { get; set; }

        public PrbsPassScopeData()
        { }

        /// <summary>
        /// The source must not be null, since its properties are read without a check. Example: a
        /// source whose TorqueSetpoint is {1, 2, 3} and whose other arrays are null gives a copy
        /// with its own three-element TorqueSetpoint and all seven other arrays null.
        /// </summary>
        public PrbsPassScopeData(PrbsPassScopeData a)
        {
            // Each block below repeats this pattern for one signal. Any signal added to the class
            // needs its own block here, or copies will leave it null.
            if (a.TorqueSetpoint != null)
            {
                this.TorqueSetpoint = new double[a.TorqueSetpoint.Length];
                for (int i = 0; i < a.TorqueSetpoint.Length; i++)
                {
                    this.TorqueSetpoint[i] = a.TorqueSetpoint[i];
                }
            }
            if (a.MotorSpeedActual != null)
            {
                this.MotorSpeedActual = new double[a.MotorSpeedActual.Length];
                for (int i = 0; i < a.MotorSpeedActual.Length; i++)
                {
                    this.MotorSpeedActual[i] = a.MotorSpeedActual[i];
                }

            }
            if (a.TorqueActual != null)
            {
                this.TorqueActual = new double[a.TorqueActual.Length];
                for (int i = 0; i < a.TorqueActual.Length; i++)
                {
                    this.TorqueActual[i] = a.TorqueActual[i];
                }
            }
            if (a.MotorSpeedSetpoint != null)
            {
                this.MotorSpeedSetpoint = new double[a.MotorSpeedSetpoint.Length];
                for (int i = 0; i < a.MotorSpeedSetpoint.Length; i++)
                {
                    this.MotorSpeedSetpoint[i] = a.MotorSpeedSetpoint[i];
                }
            }
            if (a.MotorPositionSetpoint != null)
            {
                this.MotorPositionSetpoint = new double[a.MotorPositionSetpoint.Length];
                for (int i = 0; i < a.MotorPositionSetpoint.Length; i++)
                {
                    this.MotorPositionSetpoint[i] = a.MotorPositionSetpoint[i];
                }
            }
            if (a.MotorPositionActual != null)
            {
                this.MotorPositionActual = new double[a.MotorPositionActual.Length];
                for (int i = 0; i < a.MotorPositionActual.Length; i++)
                {
                    this.MotorPositionActual[i] = a.MotorPositionActual[i];
                }
            }
            if (a.Q_CurrentSet != null)
            {
                this.Q_CurrentSet = new double[a.Q_CurrentSet.Length];
                for (int i = 0; i < a.Q_CurrentSet.Length; i++)
                {
                    this.Q_CurrentSet[i] = a.Q_CurrentSet[i];
                }
            }
            if (a.Q_CurrentAct != null)
            {
                this.Q_CurrentAct = new double[a.Q_CurrentAct.Length];
                for (int i = 0; i < a.Q_CurrentAct.Length; i++)
                {
                    this.Q_CurrentAct[i] = a.Q_CurrentAct[i];
                }
            }

        }


    }
}
