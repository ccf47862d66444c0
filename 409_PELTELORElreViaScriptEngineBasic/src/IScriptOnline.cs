using PELTELOR.ElreVia.Core.Components;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for objects representing online applications and access to their functionality (log in, commands, ...)
    /// </summary>
    [ReleasedInterface]
    public interface IScriptOnline
    {
        /// <summary>
        /// create an instance for accessing online applications' functionality 
        /// </summary>
        /// <param name="application">a specific application for which this online application object will be used, or null if not required</param>
        /// <returns>a valid object</returns>
        IScriptOnlineApplication create_online_application([Optional]IExtendedObject<IScriptObject> application);

        /// <summary>
        /// simple string which can be used with the method modify_variable to unforce all variables
        /// </summary>
        string UNFORCE { get; }

        /// <summary>
        /// simple string which can be used with the method modify_variable to restore all variables
        /// </summary>
        string UNFORCE_RESTORE { get; }

    }
}
