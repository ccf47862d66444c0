using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extended script interface for the application composer's script object module.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModule : IBaseObject<IScriptModule>
    {
        /// <summary>
        /// Property for the name.
        /// </summary>
        string name
        {
            // Short name of the module; qualified_name is the one find_module takes.
            get;
        }

        /// <summary>
        /// Property for the qualified_name.
        /// </summary>
        string qualified_name
        {
            // Fully qualified name, the key for find_module.
            get;
        }

        /// <summary>
        /// Property for the parameters.
        /// </summary>
        IList<IScriptModuleParameter> parameters
        {
            // Definitions only; instances carry values that can be set.
            get;
        }

        /// <summary>
        /// Property for the list of ios.
        /// </summary>
        IList<IScriptModuleIo> ios
        {
            // IO definitions; instances carry the mappings.
            get;
        }

        /// <summary>
        /// Property for the slots.
        /// </summary>
        IList<IScriptModuleSlot> slots
        {
            // Slots take submodules through add_submodule_instance.
            get;
        }

        /// <summary>
        /// Property for the inst refs.
        /// </summary>
        IList<IScriptModuleInstRef> inst_refs
        {
            // Instance reference definitions of the module.
            get;
        }

        /// <summary>
        /// Property for the var arrays.
        /// </summary>
        IList<IScriptModuleVarArray> var_arrays
        {
            // Variable arrays of the module.
            get;
        }

        /// <summary>
        /// Property for the toplevel info.
        /// </summary>
        IScriptModuleToplevelInfo toplevel_info
        {
            // Toplevel information of the module.
            get;
        }

        /// <summary>
        /// Property for the meta data of the module.
        /// </summary>
        IScriptModuleMetaData meta_data
        {
            // Description, category and naming defaults.
            get;
        }

        /// <summary>
        /// Property for the proxies of the module.
        /// </summary>
        IList<IScriptModuleProxy> proxies
        {
            // Proxies, each with its own IEC declaration.
            get;
        }

        /// <summary>
        /// Property for the iec declaration of the module.
        /// </summary>
        IScriptModuleIECDecl iec_declaration
        {
            // IEC declaration of the module.
            get;
        }

        /// <summary>
        /// Property for the param page flag of the module.
        /// </summary>
        bool is_param_page_disabled
        {
            // True when the parameter page is hidden.
            get;
        }

        /// <summary>
        /// Property for the toplevel page flag of the module.
        /// </summary>
        bool is_toplevel_page_disabled
        {
            // True when the toplevel page is hidden.
            get;
        }
    }
}
