using System.Linq;

namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class represents all results, that came from the analysis in the 
    /// LoadIdentificationAddIn-Application.
    /// </summary>
    public class AnalysisResult
    {
        /// <summary>
        /// The stages, that were executed by the LoadIdentificationAddIn-Application.
        /// </summary>
        public Stages ExecutedStages { get; set; }
        /// <summary>
        /// The result of the PRBS-Analysis.
        /// </summary>
        public AnalysisResultPrbs PrbsData { get; set; }

        /// <summary>
        /// Result of the PRBS analysis with current as the measured quantity; copies of
        /// AnalysisResultPrbs made through its copy constructor also get their arrays duplicated.
        /// </summary>
        public AnalysisResultPrbs PrbsDataCurrent { get; set; }

        /// <summary>
        /// Result of the PRBS analysis taken on speed, held apart from PrbsData and PrbsDataCurrent
        /// so each run keeps its own data.
        /// </summary>
        public AnalysisResultPrbs PrbsDataSpeed { get; set; }

        /// <summary>
        /// Result of the PRBS analysis taken on position; null until that analysis has filled it.
        /// </summary>
        public AnalysisResultPrbs PrbsDataPosition { get; set; }

        /// <summary>
        /// The result of the Inertia-Analysis.
        /// </summary>
        public AnalysisResultInertia InertiaData { get; set; }
        /// <summary>
        /// The result of the Current-Analysis.
        /// </summary>
        public AnalysisResultCurrent CurrentData { get; set; }
        /// <summary>
        /// The result of the Step-Response-Identification Stage 0.
        /// </summary>
        public AnalysisResultStep StepResponseData_0 { get; set; }
        /// <summary>
        /// The result of the Step-Response-Identification Stage 1.
        /// </summary>
        public AnalysisResultStep StepResponseData_1 { get; set; }
        /// <summary>
        /// The result of the Current Controller-Optimization-Stage.
        /// </summary>
        public AnalysisResultCurrentCtrl CurrentCtrlData { get; set; }
    }
}
