using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for objects which can be used to access various online functionality of a device, e.g. file up-/download, source code up-/download, ...
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.0.0")]
    public interface IScriptOnlineDevice : IDisposable
    {
        /// <summary>
        /// remove all temporary changes that may have been made to the device origin before
        /// </summary>
        void reset_origin();

        /// <summary>
        /// the underlying object of the device object in the project
        /// </summary>
        IExtendedObject<IScriptObject> device { get; }
    }
}
