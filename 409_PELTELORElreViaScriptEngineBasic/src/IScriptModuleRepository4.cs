using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the module repository for generating and updating.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleRepository4 : IScriptModuleRepository3
    {
        /// <summary>
        /// Runs the generation.
        /// </summary>
        bool generate();

        /// <summary>
        /// Scans all modules.
        /// </summary>
        bool scan_all_modules();

        /// <summary>
        /// Runs the generation and logs in.
        /// </summary>
        bool generate_and_login();

        /// <summary>
        /// Updates all module instances.
        /// </summary>
        void update_all_module_instances();
    }
}
