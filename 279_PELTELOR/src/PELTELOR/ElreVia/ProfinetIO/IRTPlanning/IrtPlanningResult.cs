namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    /// <summary>
    /// The IRT planner's result, which the planner proxy (ProfinetIRTProxy.exe) returns as its exit code.
    /// No part held it here: the values are the proxy's own.
    /// </summary>
    internal enum IrtPlanningResult
    {
        ALL_OK = 0,
        SYNTAX_ERROR = -1,
        SEMANTICAL_ERROR = -2,
        FEASIBILITY_ERROR = -3,
        RESOURCE_ERROR = -4,
        INTERNAL_ERROR = -5,
        MISCELLANEOUS_ERROR = -6,
        WARNINGS_ISSUED = -7
    }
}
