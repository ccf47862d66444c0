using PELTELOR.ElreVia.Core.Components;
using System;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// as IScriptObject, with additional signatures. Especially to export declarations as plaintext (<see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/>)
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.3.0")]
    public interface IScriptObject4 : IScriptObject3, IScriptObject2, IScriptObject, IScriptTreeObject, IBaseObject<IScriptObject>, IEquatable<IScriptObject>, IEquatable<IExtendedObject<IScriptObject>>
    {
        /// <summary>
        /// export a subobject as IEC XML
        /// </summary>
        /// <param name="reporter">reporter for export logging (or null, if not required)</param>
        /// <param name="path">destination filename (or null, if not required)</param>
        /// <param name="recursive">recusively export subobjects as well</param>
        /// <param name="export_folder_structure">export folder structures as a nested XML hierarchy (else folders will be flattened)</param>
        /// <param name="declarations_as_plaintext">act as if the serializedFormAttribute ("SerializedForm") of the exported textual declarations is set to <see cref="PELTELOR.ElreVia.PLCopenXML._schema.serialized_form.plaintext"/></param>
        /// <returns>the complete xml</returns>
        string export_xml(IExportReporter reporter, [DefaultParameterValue(null)]string path, [DefaultParameterValue(false)] bool recursive, [DefaultParameterValue(false)] bool export_folder_structure, bool declarations_as_plaintext);
    }
}
