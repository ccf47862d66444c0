using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Container interface which holds a possible imagepool object.
    /// </summary>
    [ReleasedInterface]
    [Extends("All IScriptObject instances representing an Application object.", "3.5.9.0", 
        typeof(IScriptProject),
        typeof(IScriptObject))]
    [Extends("All IScriptProject instances.", "3.5.9.0", 
        typeof(IScriptProject),
        typeof(IScriptObject))]
    public interface IScriptImagePoolObjectContainer
    {
        /// <summary>
        /// Create a new imagepool object.
        /// </summary>
        [return: TypeHint(typeof(IScriptImagePoolObject))]
        IExtendedObject<IScriptObject> create_imagepool(
            [System.Runtime.InteropServices.Optional]string name);

        /// <summary>
        /// Get the global imagepool object.
        /// </summary>
        [return: TypeHint(typeof(IScriptImagePoolObject))]
        IExtendedObject<IScriptObject> get_global_imagepool();

        /// <summary>
        /// <c>True</c> if the project has a global imagepool object.
        /// </summary>
        bool has_global_imagepool
        {
            // Check this before get_global_imagepool to avoid an empty result.
            get;
        }
    }
}
