namespace CommissioningSequence.Steps
{
    /// <summary>
    /// The step that sets the kinematics of the axis (in no part; written from the other steps'
    /// calls): the unit of the load side and the kind of technology application it found.
    /// </summary>
    public class KinematicStep : Step
    {
        /// <summary>The unit of the load side: linear (mm) or rotary (degrees).</summary>
        public enum Unit
        {
            Mm,
            Grad
        }

        /// <summary>The technology application of the device, which decides where the load inertia is written.</summary>
        public enum TaClassification
        {
            NotInitialized,
            Cia402,
            Cia402Advanced,
            LanrovelOrUserTa
        }

        public KinematicStep(Sequence sequence) : base(sequence)
        {
        }
    }
}
