/*
 * An internal contract for current-controller optimization: it works against an
 * IIdentificationDevice, reports progress through ProgressChanged, and analyses
 * CurrentCtrlScopeData with StageParameters.
 */
using LoadIdentificationAddIn.ContainerClasses;

namespace LoadIdentificationAddIn.Interfaces
{
    internal interface ICurrentCtrlOptimization
    {
        IIdentificationDevice Device { get; set; }
        event ProgressReportEventHandler ProgressChanged;

        int ICtrl_Optimierung();

        AnalysisResultCurrentCtrl AnalyseICtrlData(CurrentCtrlScopeData scopedata, StageParameters parameters);
    }
}
