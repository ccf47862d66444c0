using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface of an instance reference within a module instance.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleInstRefInstance : IScriptModuleInstRef
    {
        /// <summary>
        /// Sets the instances connected to this instance reference.
        /// </summary>
        void set_connected_instances(IList<string> listInstances);
    }
}
