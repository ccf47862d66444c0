using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptProject3"/> with access to generic user management
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.1.0")]
    public interface IScriptProject4 : IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// the user management of this object
        /// </summary>
        IScriptUserManagement user_management { get; }

    }
}
