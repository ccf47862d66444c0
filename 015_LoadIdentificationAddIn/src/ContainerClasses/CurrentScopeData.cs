namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the data of the oscilloscope for all passes in the Current-Stage.
    /// </summary>
    public class CurrentScopeData
    {
        /// <summary>
        /// This member stores the data, which were captured by the oscilloscope. not more than two passes are allowed.
        /// </summary>
        public CurrentPassScopeData[] Passes;
        /// <summary>
        /// This member stores the sample-rate of the oscilloscope.
        /// </summary>
        public int SampleRate;
        /// <summary>
        /// This member stores the frequency, that was injected to excitate the drive during the loadidentificationprocess.
        /// </summary>
        public double MechanicalFrequency;

        /// <summary>
        /// This method is the CTor.
        /// </summary>
        public CurrentScopeData()
        {
            // Exactly two pass objects are created, so indices 0 and 1 are valid and 2 throws. The
            // arrays inside each pass stay null until filled.
            Passes = new CurrentPassScopeData[2];
            for (int pass = 0; pass < 2; ++pass) Passes[pass] = new CurrentPassScopeData();
        }
    }
}
