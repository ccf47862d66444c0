using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface of the application composer's module repository.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleRepository
    {
        /// <summary>
        /// Returns the toplevel module instances.
        /// </summary>
        IList<IExtendedObject<IScriptObject>> get_toplevel_instances();

        /// <summary>
        /// Returns all module instances.
        /// </summary>
        IList<IExtendedObject<IScriptObject>> get_all_instances();

        /// <summary>
        /// Returns the toplevel modules.
        /// </summary>
        IList<IExtendedObject<IScriptModule>> get_toplevel_modules();

        /// <summary>
        /// Returns all modules.
        /// </summary>
        IList<IExtendedObject<IScriptModule>> get_all_modules();

        /// <summary>
        /// Finds a module by its qualified name.
        /// </summary>
        IExtendedObject<IScriptModule> find_module(string stQualifiedName);

        /// <summary>
        /// Returns the modules that fit into the given slot.
        /// </summary>
        IList<IExtendedObject<IScriptModule>> get_compatible_modules(IScriptModuleSlot slot);

        /// <summary>
        /// Adds a toplevel instance of the given module.
        /// </summary>
        IExtendedObject<IScriptObject> add_toplevel_instance(string stInstanceName, IExtendedObject<IScriptModule> scriptMd);

        /// <summary>
        /// Adds a submodule instance of the given module into the given slot.
        /// </summary>
        IExtendedObject<IScriptObject> add_submodule_instance(string stInstanceName, IExtendedObject<IScriptModule> scriptMd, IScriptModuleSlotInstance scriptSlot, int index);

        /// <summary>
        /// Adds a reference to the given instance into the given slot.
        /// </summary>
        IExtendedObject<IScriptObject> add_reference_instance(IExtendedObject<IScriptObject> scriptObj, IScriptModuleSlotInstance scriptSlot, int index);
    }
}
