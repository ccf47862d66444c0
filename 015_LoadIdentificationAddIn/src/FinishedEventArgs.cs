using LoadIdentificationAddIn.ContainerClasses;
using System;

namespace LoadIdentificationAddIn
{
    /// <summary>
    /// The Event Args that are passed when the analysis has finished
    /// </summary>
    public class FinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly so handlers receive the result as it was when the event was raised.
        /// </summary>
        public readonly AnalysisResult ResultData;

        /// <summary>
        /// resultData is stored as given, without a null check.
        /// </summary>
        public FinishedEventArgs(AnalysisResult resultData)
        {
            this.ResultData = resultData;
        }
    }
}
