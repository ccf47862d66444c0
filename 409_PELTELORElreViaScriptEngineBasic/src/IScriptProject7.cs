using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptProject6"/>, with support for export of plain text declarations
    /// </summary>
    [ReleasedInterface]
    public interface IScriptProject7 : IScriptProject6, IScriptProject5, IScriptProject4, IScriptProject3, IScriptProject2, IScriptProject, IScriptTreeObject, IBaseObject<IScriptProject>, System.IEquatable<IScriptProject>, System.IEquatable<IExtendedObject<IScriptProject>>
    {
        /// <summary>
        /// export a subtree of project as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="objects">the objects to export which should be in the same project</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recursievly export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy (else folders will be flattened)</param>
        /// <param name="declarations_as_plaintext">act as if the serializedFormAttribute ("SerializedForm") of the exported textual declarations is set to <see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/></param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, IEnumerable<IExtendedObject<IScriptObject>> objects, [DefaultParameterValue(null)]string path, [DefaultParameterValue(false)] bool recursive, [DefaultParameterValue(false)] bool export_folder_structure, bool declarations_as_plaintext);
    }
}
