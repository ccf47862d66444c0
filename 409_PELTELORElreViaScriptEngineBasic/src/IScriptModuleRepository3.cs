using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the module repository for creating module declarations.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleRepository3 : IScriptModuleRepository2
    {
        /// <summary>
        /// Creates a module declaration object with the given name and text.
        /// </summary>
        IExtendedObject<IScriptObject> create_module_declaration_object(string stDeclObjectName, string stDeclObjectText);
    }
}
