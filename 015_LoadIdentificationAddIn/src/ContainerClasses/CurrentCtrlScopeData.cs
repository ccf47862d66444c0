namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the data of the oscilloscope for all passes of the current-controller-stage.
    /// </summary>
    public class CurrentCtrlScopeData
    {
        /// <summary>
        /// Always has two passes after construction; each pass starts with null arrays.
        /// </summary>
        public CurrentCtrlPassScopeData[] Passes { get; set; }

        /// <summary>
        /// CTor
        /// </summary>
        public CurrentCtrlScopeData()
        {
            // Passes are created up front so callers can index [0] and [1] without null checks on
            // the pass objects.
            Passes = new CurrentCtrlPassScopeData[2];
            for (int pass = 0; pass < 2; ++pass) Passes[pass] = new CurrentCtrlPassScopeData();
        }
    }
}
