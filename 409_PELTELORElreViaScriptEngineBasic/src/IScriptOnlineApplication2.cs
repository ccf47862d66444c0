using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnlineApplication"/> with additional functionality
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.0.0")]
    public interface IScriptOnlineApplication2 : IScriptOnlineApplication, IDisposable
    {
        /// <param name="reset_option">the type of reset which should be performed</param>
        /// <param name="force_kill">kill the application even if not belonging to the active project and not downloaded to the device</param>
        void reset(ResetOption reset_option = default(ResetOption), bool force_kill = false);

        /// <summary>
        /// create an instance for accessing an online device's functionality 
        /// </summary>
        /// <returns>a valid object</returns>
        IScriptOnlineDevice get_online_device();

        /// <summary>
        /// the underlying application object from the project
        /// </summary>
        IExtendedObject<IScriptObject> application { get; }
    }
}
