namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the data captured by the oscilloscope in the Inertia-Analysis-Stage
    /// </summary>
    public class InertiaScopeData
    {
        /// <summary>
        /// This member stores the sample-rate of the oscilloscope.
        /// </summary>
        public double SampleRate;
        /// <summary>
        /// This member stores the data, which were captured by the oscilloscope. not more than two passes are allowed.
        /// </summary>
        public InertiaPassScopeData[] Passes;

        /// <summary>
        /// This method is the CTor.
        /// </summary>
        public InertiaScopeData()
        {
            // Creates the two passes, forward and backward as in AnalysisResultInertia; their
            // arrays start null.
            Passes = new InertiaPassScopeData[2];
            for (int pass = 0; pass < 2; ++pass) Passes[pass] = new InertiaPassScopeData();
        }
    }
}
