using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnlineDevice"/> with user management
    /// </summary>
    [ReleasedInterface]
    public interface IScriptOnlineDevice6 : IScriptOnlineDevice5, IScriptOnlineDevice4, IScriptOnlineDevice3, IScriptOnlineDevice2, IScriptOnlineDevice, IDisposable
    {
        /// <summary>
        /// change password of a user within the user management of the Plc, device must be opened!
        /// </summary>
        void change_user_password(string user, string oldPassword, string newPassword);
    }
}
