using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// a collection describing all archive categories known to the target system
    /// </summary>
    [ReleasedInterface]
    public interface IScriptProjectArchiveCategories : IList<IScriptProjectArchiveCategory>
    {
        /// <summary>
        /// the archive category with the given guid
        /// </summary>
        /// <param name="guid">the guid of the desired archive category</param>
        /// <returns>the category with the given guid or null</returns>
        IScriptProjectArchiveCategory this[Guid guid] { get; }

        /// <summary>
        /// the archive category by name
        /// </summary>
        /// <param name="name">the name of the desired archive category (either English or German)</param>
        /// <returns>the category with the given name or null</returns>
        IScriptProjectArchiveCategory this[string name] { get; }

        /// <summary>
        /// default category set
        /// </summary>
        IList<IScriptProjectArchiveCategory> @default { get; }

        /// <summary>
        /// empty category set
        /// </summary>
        IList<IScriptProjectArchiveCategory> none { get; }

        /// <summary>
        /// all categories
        /// </summary>
        IList<IScriptProjectArchiveCategory> all { get; }

        /// <summary>
        /// Archive category compile info, default: true
        /// </summary>
        IScriptProjectArchiveCategory compileinfo { get; }

        /// <summary>
        /// Archive category libraries, default: true
        /// </summary>
        IScriptProjectArchiveCategory libraries { get; }

        /// <summary>
        /// Archive category devices, default: true
        /// </summary>
        IScriptProjectArchiveCategory devices { get; }

        /// <summary>
        /// Archive category options, default: true
        /// </summary>
        IScriptProjectArchiveCategory options { get; }

        /// <summary>
        /// Archive category fdt, default: false
        /// </summary>
        IScriptProjectArchiveCategory fdt { get; }

        /// <summary>
        /// Archive category images, default: false
        /// </summary>
        IScriptProjectArchiveCategory images { get; }

        /// <summary>
        /// Archive category boot/pds project, default: true
        /// </summary>
        IScriptProjectArchiveCategory bootproject { get; }

        /// <summary>
        /// Archive category library profile, default: false
        /// </summary>
        IScriptProjectArchiveCategory libraryprofile { get; }

        /// <summary>
        /// Archive category visual styles, default: false
        /// </summary>
        IScriptProjectArchiveCategory visualstyles { get; }

        /// <summary>
        /// Archive category visualization profile, default: true
        /// </summary>
        IScriptProjectArchiveCategory visualprofile { get; }

        /// <summary>
        /// Archive category visualization extensions, default: true
        /// </summary>
        IScriptProjectArchiveCategory visuextensions { get; }

    }
}
