/*
 * A contract for running and analysing PRBS identification. BeginPrbsSequence drives a sequence on
 * Device. AnalysePrbsData turns PrbsScopeData into an AnalysisResultPrbs, using the same
 * kindOfAnalysis, kindOfExitation and mfeLowOrLong codes. That result then feeds the gain, reset
 * time, phase margin and filter time calculations.
 */
using LoadIdentificationAddIn.ContainerClasses;
using System;

namespace LoadIdentificationAddIn.Interfaces
{
    public interface IPrbsManager
    {
        IIdentificationDevice Device { get; set; }
        event ProgressReportEventHandler ProgressChanged;

        void BeginPrbsSequence(float amplitude, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong, int mfePrbsWithDCBrake);

        AnalysisResultPrbs AnalysePrbsData(PrbsScopeData data, int kindOfAnalysis, int kindOfExitation, int mfeLowOrLong);

        double CalculateGain(AnalysisResultPrbs data, double desiredCrossOverFreq, double resetTime, double actualFeedbackFilterTime);

        double CalculateResetTime(AnalysisResultPrbs data, double desiredPhaseMargin, double desiredCrossOverFreq, double actualFeedbackFilterTime);

        String GetMaxVerschliffzeit(AnalysisResultPrbs data);

        double ActualPhaseMargin(AnalysisResultPrbs data, int desiredPhaseMargin);

        void WeBrakeForNobody(float time);
    }
}

namespace LoadIdentificationAddIn
{
    /// <summary>
    /// These two delegate types sit in the root namespace so that managers and the GUI can share
    /// them.
    /// </summary>
    public delegate void FinishedEventHandler(object sender, FinishedEventArgs e);

    public delegate void ProgressReportEventHandler(object sender, ProgressReportEventArgs e);
}
