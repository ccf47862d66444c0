using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Adds folder-structure options for XML and native import/export. export_folder_structure has
    /// no default, which keeps this overload distinct from the IScriptProject one that ends at
    /// recursive.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.4.4.0")]
    public interface IScriptProject2 : IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, System.IEquatable<IScriptProject>, System.IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// export a subtree of project as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="objects">the objects to export which should be in the same project</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recursievly export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy (else folders will be flattened)</param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, [DefaultParameterValue(null)]string path, [DefaultParameterValue(false)] bool recursive, bool export_folder_structure);

        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="reporter">reporter for import logging (or null, if not required)</param>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        /// <param name="import_folder_structure">whether the input has a nested folder structure, or the folders have to be flattened</param>
        void import_xml(IImportReporter reporter, string dataOrPath, bool import_folder_structure);

        /// <summary>
        /// export a subobject as in native format
        /// </summary>
        /// <param name="objects">a collection of objects to export</param>
        /// <param name="destination">path to target files or directory</param>
        /// <param name="recursive">whether the export should be recursive</param>
        /// <param name="one_file_per_subtree">whether objects should be exported into different files which have the same names as the subtrees directly under the given objects</param>
        /// <param name="profile_name">name of conversion profile to export with, or null to force no conversion (the global setting - File/Export/Export project - will be ignored)</param>
        /// <param name="reporter">an object which is notified about exported objects, or null</param>
        void export_native(IEnumerable<IExtendedObject<IScriptObject>> objects, string destination, [DefaultParameterValue(false)] bool recursive, [DefaultParameterValue(false)] bool one_file_per_subtree, [DefaultParameterValue(null)] string profile_name, [DefaultParameterValue(null)] INativeExportReporter reporter);

        /// <summary>
        /// import native file
        /// </summary>
        /// <param name="filenames">names of the files to import from</param>
        /// <param name="filter">the filter which should be applied on the imported object (or null to import everything without filtering)</param>
        /// <param name="handler">optional: custom handler to use for replacing existing objects</param>
        /// <returns>an <see cref="NativeImportResult"/> object containing notification about import skipped, replaced objects and error details</returns>
        NativeImportResult import_native(IEnumerable<string> filenames, [DefaultParameterValue(null)] NativeImportFilter filter, [DefaultParameterValue(null)]INativeImportHandler handler);

        /// <summary>
        /// import native file
        /// </summary>
        /// <param name="filename">name of the file to import from</param>
        /// <param name="filter">the filter which should be applied on the imported object (or null to import everything without filtering)</param>
        /// <param name="handler">optional: custom handler to use for replacing existing objects</param>
        /// <returns>an <see cref="NativeImportResult"/> object containing notification about import skipped, replaced objects and error details</returns>
        NativeImportResult import_native(string filename, [DefaultParameterValue(null)] NativeImportFilter filter, [DefaultParameterValue(null)] INativeImportHandler handler);

    }
}
