using System;
using System.IO;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptObject, but removing the need of import/export reporters and using exceptions instead.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.4.0")]
    public interface IScriptObject5 : IScriptObject4, IScriptObject3, IScriptObject2, IScriptObject, IScriptTreeObject, IBaseObject<IScriptObject>, IEquatable<IScriptObject>, IEquatable<IExtendedObject<IScriptObject>>
    {
        /// <summary>
        /// the signature CRC of this object
        /// </summary>
        /// <param name="application">the application (or its guid) for which the CRC is requested, or null</param>
        /// <param name="default_value">the value to return if no CRC is available</param>
        /// <returns>the signature CRC</returns>
        string get_signature_crc([TypeHint(typeof(Guid), typeof(IScriptApplication), null)] object application = null, string default_value = null);

        /// <summary>
        /// export a subobject as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recusively export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy (else folders will be flattened)</param>
        /// <param name="declarations_as_plaintext">act as if the serializedFormAttribute ("SerializedForm") of the exported textual declarations is set to <see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/></param>
        /// <returns>the complete xml</returns>
        /// <exception cref="System.IO.FileNotFoundException"/>
        /// <exception cref="System.IO.IOException"/>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"/>
        /// <exception cref="System.InvalidOperationException"/>
        string export_xml(IExportReporter reporter, string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);


        /// <summary>
        /// export a subobject as IEC XML
        /// </summary>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recusively export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy (else folders will be flattened)</param>
        /// <param name="declarations_as_plaintext">act as if the serializedFormAttribute ("SerializedForm") of the exported textual declarations is set to <see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/></param>
        /// <returns>the complete xml</returns>
        /// <exception cref="System.IO.FileNotFoundException"/>
        /// <exception cref="System.IO.IOException"/>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"/>
        /// <exception cref="System.InvalidOperationException"/>
        string export_xml(string path = null, bool recursive = false, bool export_folder_structure = false, bool declarations_as_plaintext = false);


        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        /// <param name="import_folder_structure">whether the input has a nested folder structure, or the folders have to be flattened</param>
        /// <exception cref="System.IO.FileNotFoundException"/>
        /// <exception cref="System.IO.IOException"/>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"/>
        /// <exception cref="System.InvalidOperationException"/>
        void import_xml(string dataOrPath, bool import_folder_structure = false);


        /// <summary>
        /// import IEC XML
        /// </summary>
        /// <param name="conflictResolve">defines how conflicts (which object to replace) while importing shoulde be resolved</param>
        /// <param name="dataOrPath">xml to import or path to a file containing it</param>
        /// <param name="import_folder_structure">whether the input has a nested folder structure, or the folders have to be flattened</param>
        /// <exception cref="System.IO.FileNotFoundException"/>
        /// <exception cref="System.IO.IOException"/>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"/>
        /// <exception cref="System.InvalidOperationException"/>
        void import_xml(ConflictResolve conflictResolve, string dataOrPath, bool import_folder_structure = false);

    }
}
