using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the parameter instance with its initial value.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleParameterInstance2 : IScriptModuleParameterInstance
    {
        /// <summary>
        /// Returns the initial value of the parameter.
        /// </summary>
        string get_initial_value();
    }
}
