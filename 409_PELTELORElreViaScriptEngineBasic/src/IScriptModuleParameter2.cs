using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the module parameter with its limits.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleParameter2 : IScriptModuleParameter
    {
        /// <summary>
        /// Minimum of the parameter.
        /// </summary>
        string minimum
        {
            // Kept as text, so compare it as text or convert it by type.
            get;
        }

        /// <summary>
        /// Maximum of the parameter.
        /// </summary>
        string maximum
        {
            // Kept as text, like minimum.
            get;
        }
    }
}
