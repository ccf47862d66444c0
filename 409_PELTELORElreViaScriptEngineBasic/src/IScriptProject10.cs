using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for IScriptProject9 with added project comparison
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.12.0")]
    public interface IScriptProject10 : IScriptProject9, IScriptProject8, IScriptProject7, IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, IEquatable<IScriptProject>, IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// compares this project with the given one and picks all objects that are not equal
        /// </summary>
        /// <param name="right_project">the project to which this project should be compared</param>
        /// <param name="flags">a bit pattern of comparison flags</param>
        IScriptComparisonResult compare_to(IExtendedObject<IScriptProject> right_project, ComparisonFlags flags = ComparisonFlags.NONE);
    }
}
