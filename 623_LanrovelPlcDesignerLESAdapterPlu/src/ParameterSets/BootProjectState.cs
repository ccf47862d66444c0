namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets
{
    /// <summary>
    /// The answer of the Essential monitoring service's IsBootProject: -1 error, 0 no boot project, 1 boot project.
    /// </summary>
    internal enum BootProjectState
    {
        Error = -1,
        NoBootProject = 0,
        IsBootProject = 1
    }
}
