using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptProject10"/> with project settings
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.12.10")]
    public interface IScriptProject11 : IScriptProject10, IScriptProject9, IScriptProject8, IScriptProject7, IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// the settings of this project
        /// </summary>
        IScriptProjectSettings project_settings { get; }
    }
}
