namespace PELTELOR.ElreVia.AutoDeclare;

/// <summary>
/// NoError is the initial state; any other value marks a problem to report.
/// </summary>
public enum EKindOfError
{
    /// <summary>
    /// Initial state
    /// </summary>
    NoError = 0,
    /// <summary>
    /// Empty FB Init parameter found
    /// </summary>
    EmptyFB_InitParameterFound
}
