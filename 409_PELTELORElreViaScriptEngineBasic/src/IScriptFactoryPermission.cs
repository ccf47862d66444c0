using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Script interface to wrap a factory permission - factory guid as member see.
    /// </summary>
     [ReleasedInterface]
    public interface IScriptFactoryPermission : IScriptPermission{
        /// <summary>
        /// GUID of factory this permission belongs to.
        /// </summary>
        Guid factory_guid{
            // Ties the inherited permission to one factory; compare by GUID, not by display name.
            get;
        }
    }
}
