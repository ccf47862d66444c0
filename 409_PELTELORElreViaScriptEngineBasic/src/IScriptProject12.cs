using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptProject11"/> with project encryption
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.13.0")]
    public interface IScriptProject12 : IScriptProject11, IScriptProject10, IScriptProject9, IScriptProject8, IScriptProject7, IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// enable the integrity check on the current project
        /// </summary>
        void enable_integrity_check();

        /// <summary>
        /// disable the encryption in the current project
        /// </summary>
        void disable_encryption();

        /// <summary>
        /// check whether the integrity check is enabled
        /// </summary>
        /// <returns>true if the currently open project enables the integrity check</returns>
        bool is_integrity_check_enabled();
    }
}
