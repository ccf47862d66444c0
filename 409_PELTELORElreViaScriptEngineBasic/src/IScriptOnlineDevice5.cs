using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnlineDevice"/> with license management
    /// </summary>
    [VersionHint("3.5.10.0")]
    [ReleasedInterface]
    public interface IScriptOnlineDevice5 : IScriptOnlineDevice4, IScriptOnlineDevice3, IScriptOnlineDevice2, IScriptOnlineDevice, IDisposable
    {
        /// <summary>
        /// activate licenses on controller via a license ticket
        /// </summary>
        /// <param name="ticket">the license ticket to use</param>
        /// <param name="license_names">names of the licenses which should be activated</param>
        /// <param name="url">web API endpoint</param>
        void activate_license(string ticket, string url = null, params string[] license_names);
    }
}
