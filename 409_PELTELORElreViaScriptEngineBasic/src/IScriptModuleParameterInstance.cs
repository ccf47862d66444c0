using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface of a parameter within a module instance.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleParameterInstance : IScriptModuleParameter
    {
        /// <summary>
        /// Sets the value of the parameter.
        /// </summary>
        void set_value(string value);
    }
}
