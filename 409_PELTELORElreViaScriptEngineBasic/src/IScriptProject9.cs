using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DocExport;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptProject8 with added project archive category(not to accidentally break compatibility with 3.5.4.0 (IDL was released))
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.5.0")]
    public interface IScriptProject9 : IScriptProject8, IScriptProject7, IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, System.IEquatable<IScriptProject>, System.IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// save archive as ZIP file
        /// </summary>
        void save_archive(string path, string comment, IEnumerable<string> additional_files, IEnumerable<IScriptProjectArchiveCategory> additional_categories);



        /// <summary>
        /// export documentation
        /// </summary>
        string export_doc([Optional]string path, [Optional]string ext_path, Formatting formatting = Formatting.None);


        #region IScriptObject5
        /// <summary>
        /// export a subtree of project as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="objects">the objects to export which should be in the same project</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recursively export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy(else folders will be flattened)</param>
        /// <param name="declarations_as_plaintext">act as if the serializedFormAttribute("SerializedForm") of the exported textual declarations is set to <see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/></param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);
        /// <summary>
        /// export a subtree of project as IEC XML
        /// </summary>
        /// <param name="objects">the objects to export which should be in the same project</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recursively export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy(else folders will be flattened)</param>
        /// <param name="declarations_as_plaintext">act as if the serializedFormAttribute("SerializedForm") of the exported textual declarations is set to <see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/></param>
        /// <returns>the complete xml</returns>
        string export_xml(IEnumerable<IExtendedObject<IScriptObject>> objects, string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);


        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="conflictResolve">defines how conflicts (which object to replace) while importing shoulde be resolved</param>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        /// <param name="import_folder_structure">whether the input has a nested folder structure, or the folders have to be flattened</param>
        void import_xml(PLCopenXML.ConflictResolve conflictResolve, string dataOrPath, bool import_folder_structure = false);


        /// <summary>
        ///  import IEC XML
        /// </summary>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        /// <param name="import_folder_structure">whether the input has a nested folder structure, or the folders have to be flattened</param>
        void import_xml(string dataOrPath, bool import_folder_structure);
        #endregion
    }
}
