using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for project-specific user management
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.4.1.10")]
    public interface IScriptProject3 : IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// log open project into userAdmin with the given credentials
        /// </summary>
        /// <param name="username">the username to log into</param>
        /// <param name="password">the password for the given user</param>
        void login(string username, string password);

        /// <summary>
        /// log current user out of userAdmin
        /// </summary>
        void logout();


    }
}
