using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface of an application module's proxy definition.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleProxy : IEquatable<IScriptModuleProxy>
    {
        /// <summary>
        /// Id of the proxy.
        /// </summary>
        string id
        {
            // Id of the proxy.
            get;
        }

        /// <summary>
        /// IEC declaration of the proxy.
        /// </summary>
        IScriptModuleIECDecl iec_declaration
        {
            // IEC declaration of the proxy.
            get;
        }
    }
}
