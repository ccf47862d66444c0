using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptObject, but returning an object implementing <see cref="IScriptBuildProperties"/>, which give more information about whether and what is excluded from the build
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.7.0")]
    public interface IScriptObject6 : IScriptObject5, IScriptObject4, IScriptObject3, IScriptObject2, IScriptObject, IScriptTreeObject, IBaseObject<IScriptObject>, IEquatable<IScriptObject>, IEquatable<IExtendedObject<IScriptObject>>
    {
        /// <summary>
        /// the build properties of this object
        /// </summary>
        IScriptBuildProperties build_properties { get; }
        /// <summary>
        /// whether this object is excluded from the build, either directly or through exclusion of its parent
        /// </summary>
        bool effectively_excluded_from_build { get; }

        /// <summary>
        /// whether the object's exclusion_from_build is effectively caused by inheritance of a parent's exclusion_from_build_flag
        /// </summary>
        bool exclusion_from_build_is_inherited { get; }
    }
}
