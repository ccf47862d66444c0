using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DocExport;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptProject7, but save an archive with various categories
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.4.0")]
    public interface IScriptProject8 : IScriptProject7, IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, System.IEquatable<IScriptProject>, System.IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, params IScriptProjectArchiveCategory[] additional_categories);

        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, IEnumerable<string> additional_files, params IScriptProjectArchiveCategory[] additional_categories);

        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, string comment, IEnumerable<string> additional_files, params IScriptProjectArchiveCategory[] additional_categories);

        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, string comment, params IScriptProjectArchiveCategory[] additional_categories);

        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, IEnumerable<IScriptProjectArchiveCategory> additional_categories);

        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, string[] additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories);

        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, string comment, string[] additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories);
    }
}
