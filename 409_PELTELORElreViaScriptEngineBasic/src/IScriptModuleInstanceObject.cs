using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface for the application composer's module instance object.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleInstanceObject : IScriptApplicationComposerObjectMarker, IEquatable<IScriptModuleInstanceObject>
    {
        /// <summary>
        /// Name of the instance.
        /// </summary>
        string name
        {
            // Name of the instance.
            get;
        }

        /// <summary>
        /// Module of the instance.
        /// </summary>
        IExtendedObject<IScriptModule> module
        {
            // Module definition of this instance.
            get;
        }

        /// <summary>
        /// Parameters of the instance.
        /// </summary>
        IList<IScriptModuleParameterInstance> parameters
        {
            // Parameters with values that can be set.
            get;
        }

        /// <summary>
        /// IOs of the instance.
        /// </summary>
        IList<IScriptModuleIoInstance> ios
        {
            // IOs with mappings that can be set.
            get;
        }

        /// <summary>
        /// Slots of the instance.
        /// </summary>
        IList<IScriptModuleSlotInstance> slots
        {
            // Slots of this instance.
            get;
        }

        /// <summary>
        /// Instance references of the instance.
        /// </summary>
        IList<IScriptModuleInstRefInstance> inst_refs
        {
            // Instance references of this instance.
            get;
        }

        /// <summary>
        /// Toplevel info of the instance.
        /// </summary>
        IScriptModuleToplevelInfoInstance toplevel_info
        {
            // Toplevel information of this instance.
            get;
        }

        /// <summary>
        /// Parent instance.
        /// </summary>
        IExtendedObject<IScriptObject> parent_instance
        {
            // Parent instance; only submodules have one.
            get;
        }

        /// <summary>
        /// Slot of the parent instance holding this instance.
        /// </summary>
        IScriptModuleSlotInstance parent_slot
        {
            // Slot of the parent that holds this instance.
            get;
        }

        /// <summary>
        /// Is the instance a submodule?
        /// </summary>
        bool is_submodule
        {
            // True when the instance sits in a slot of another instance.
            get;
        }
    }
}
