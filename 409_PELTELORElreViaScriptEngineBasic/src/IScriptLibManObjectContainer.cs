using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Script object for an library manager container, like an application or a project.
    /// </summary>
    [Extends("All IScriptProject instances.", "3.5.2.0", 
        typeof(IScriptProject),
        typeof(IScriptObject))]
    [Extends("All IScriptObject instances representing an Application object.", "3.5.2.0", 
        typeof(IScriptProject),
        typeof(IScriptObject))]
    [ReleasedInterface]
    public interface IScriptLibManObjectContainer
    {
        /// <summary>
        /// <c>True</c> if the project has a library manager.
        /// </summary>
        bool has_library_manager
        {
            // Check this first, since get_library_manager has nothing to return otherwise.
            get;
        }

        /// <summary>
        /// Returns the library manager object, if present.
        /// </summary>
        IExtendedObject<IScriptObject> get_library_manager();
    }
}
