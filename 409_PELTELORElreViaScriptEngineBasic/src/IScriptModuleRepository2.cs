using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the module repository with generator and wildcard settings.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleRepository2 : IScriptModuleRepository
    {
        /// <summary>
        /// Enables or disables the generator with the given guid.
        /// </summary>
        bool set_generator(string stGenGuid, bool bEnable);

        /// <summary>
        /// Loads the wildcard settings from the given file.
        /// </summary>
        bool load_wildcard_setting(string stFileName);
    }
}
