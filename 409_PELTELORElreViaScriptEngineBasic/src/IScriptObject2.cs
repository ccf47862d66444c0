using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptObject, with additional signatures. 
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.4.4.0")]
    public interface IScriptObject2 : IScriptObject, IScriptTreeObject, IBaseObject<IScriptObject>, System.IEquatable<IScriptObject>, System.IEquatable<IExtendedObject<IScriptObject>>
    {
        /// <summary>
        /// export a subobject as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recusively export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy (else folders will be flattened)</param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, [DefaultParameterValue(null)]string path, [DefaultParameterValue(false)] bool recursive, bool export_folder_structure);

        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="reporter">reporter for import logging (or null, if not required)</param>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        /// <param name="import_folder_structure">whether the input has a nested folder structure, or the folders have to be flattened</param>
        void import_xml(IImportReporter reporter, string dataOrPath, bool import_folder_structure);


        /// <summary>
        /// export a subobject in native format
        /// </summary>
        /// <param name="destination">path to target file or directory</param>
        /// <param name="recursive">whether the export should be recursive</param>
        /// <param name="profile_name">name of conversion profile to export with, or null to use no conversion</param>
        /// <param name="reporter">an object which is notified about exported objects, or null</param>
        void export_native(string destination, [DefaultParameterValue(true)] bool recursive, [DefaultParameterValue(null)] string profile_name, [DefaultParameterValue(null)] INativeExportReporter reporter);

        /// <summary>
        /// import native file
        /// </summary>
        /// <param name="filenames">names of the files to import from</param>
        /// <param name="filter">the filter which should be applied on the imported object (or null to import everything without filtering)</param>
        /// <param name="handler">optional: custom handler to use for replacing existing objects</param>
        /// <returns>an <see cref="NativeImportResult"/> object containing notification about import skipped, replaced objects and error details</returns>
        NativeImportResult import_native(IEnumerable<string> filenames, [DefaultParameterValue(null)] NativeImportFilter filter, [DefaultParameterValue(null)] INativeImportHandler handler);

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
