using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// a marker interface to mark objects that are or contain project info objects
    /// </summary>
    [ReleasedInterface]
    [Extends("Each object in a project", "3.5.2.0", typeof(IScriptObject))]
    public interface IScriptProjectInfoMarker
    {
        /// <summary>
        /// whether the target object is or contains a project info object
        /// </summary>
        bool is_project_info { get; }
    }
}
