using System;

namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// Container for parameters needed during a identification sequence.
    /// Values for logic flags are here by default set to 'false'.
    /// </summary>
    public class StageParameters
    {
        /// <summary>
        /// Prbs amplitude
        /// </summary>
        public float PrbsAmplitude { get; set; }

        /// <summary>
        /// Speed for inertia stage in rpm
        /// </summary>
        public double InertiaSpeed { get; set; }

        /// <summary>
        /// Duration of inertia stage.
        /// </summary>
        public double InertiaTime { get; set; }

        /// <summary>
        /// Rotating speed during current stage.
        /// </summary>
        public double CurrentSpeed { get; set; }

        /// <summary>
        /// Duration of current stage.
        /// </summary>
        public double CurrentTime { get; set; }

        /// <summary>
        /// Rotating speed during step response stage.
        /// </summary>
        public double StepSpeed { get; set; }

        /// <summary>
        /// Using Rpm is prefered (!true).
        /// </summary>
        public bool InertiaSpeedIsRpm { get; set; }
        /// <summary>
        /// Using Rpm is prefered (!true)
        /// </summary>
        public bool CurrentSpeedIsRpm { get; set; }

        /// <summary>
        /// Using Rpm is prefered (!true).
        /// </summary>
        public bool StepSpeedIsRpm { get; set; }

        /// <summary>
        /// Percent value of how much deviation from desired step response filter time is tolerable.
        /// </summary>
        public int StepTolerance { get; set; }
        /// <summary>
        /// Stages, which will be executed.
        /// </summary>
        public Stages StagesToExecute { get; set; }

        /// <summary>
        /// ToString labels the Actual pair as Vp_act/Tn_act and the Calculated pair as
        /// Vp_opt/Tn_opt.
        /// </summary>
        public float StepVpActual { get; set; }
        public float StepTnActual { get; set; }
        public float StepVpCalculated { get; set; }
        public float StepTnCalculated { get; set; }

        public double BrakeTime { get; set; }

        /// <summary>
        /// Separate PRBS amplitudes, printed as PRBS_Drz and PRBS_Pos next to the general
        /// PrbsAmplitude.
        /// </summary>
        public float PrbsAmplitudeDrz { get; set; }
        public float PrbsAmplitudePos { get; set; }

        public StageParameters()
        {
        }

        /// <summary>
        /// Returns a string, containing all container attribute values.
        /// </summary>
        public override String ToString()
        {
            // Placeholders do not follow argument order. The three IsRpm flags are arguments 4 to
            // 6 but are printed after their speeds. InertiaTime and CurrentTime are not printed. A
            // new field needs both an appended argument and its placeholder index, currently up to
            // {15}.
            return String.Format("PRBS: Ampl {0}. Inertia speed: {1}. Is Rpm: {4}. Current stage speed: {2}. Is Rpm: {5}. Step resp. stage speed: {3}. Is Rpm: {6}. Toler. f. step resp. is {7}%. Executing stages: {8}. Vp_act: {9}. Tn_act: {10}. Vp_opt: {11}. Tn_opt: {12}. Brake time: {13}. PRBS_Drz: Ampl {14}. PRBS_Pos: Ampl {15}", PrbsAmplitude, InertiaSpeed, CurrentSpeed, StepSpeed, InertiaSpeedIsRpm, CurrentSpeedIsRpm, StepSpeedIsRpm, StepTolerance, StagesToExecute, StepVpActual, StepTnActual, StepVpCalculated, StepTnCalculated, BrakeTime, PrbsAmplitudeDrz, PrbsAmplitudePos);
        }
    }
}
