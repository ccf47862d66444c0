namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents the result of the Current-Controller-Optimization.
    /// </summary>
    public class AnalysisResultCurrentCtrl
    {
        /// <summary>
        /// Gain and reset time found by the current-controller optimisation.
        /// </summary>
        public double Vp { get; set; }
        public double Tn { get; set; }
    }
}
