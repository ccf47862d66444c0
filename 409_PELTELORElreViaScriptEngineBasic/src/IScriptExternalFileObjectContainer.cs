using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.ExternalFileObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the extended script object for containers of external file objects.
    /// </summary>
    [ReleasedInterface]
    [Extends("Projects as they can contain external file objects", "3.5.9.0", typeof(IScriptProject))]
    [Extends("Objects which may contain external file objects, as some devices and applications", "3.5.9.0", typeof(IScriptObject))]
    public interface IScriptExternalFileObjectContainer : IScriptExternalFileObjectMarker
    {
        /// <summary>
        /// Create a new external file object (embedded or linked)
        /// </summary>
        /// <param name="file_path">
        /// Path of the file to copy into the project or to link to 
        /// (has to end with '\\' if object should have no name) 
        /// may be relative to the project directory  
        /// </param>
        /// <param name="name">User defined name of the external file object</param>
        /// <param name="reference_mode">This flag determines the referencing method, if the file is embedded or linked.</param>
        /// <param name="auto_update_mode">
        /// Update behavior if current downloaded version differs from current one
        /// </param>
        /// <returns>External file object (wrapped) </returns>
        /// <exception cref="RWException">
        ///     Name exists already or no name is present and 'path' ends with '\\'
        /// </exception>
        /// <exception cref="RWArgumentException">
        ///     'path' is not a valid path or filename, 'parent' is <c>null</c> or reference mode is not embedded or linked, 
        ///     name contains invalid character
        /// </exception>
        /// <exception cref="RWFileNotFoundException">
        ///     File specified via 'path' does not exist
        /// </exception>
        /// <exception cref="RWIOException">
        ///     Failed to open file specified via 'path' or IO error
        /// </exception>
        /// <exception cref="RWUnauthorizedAccessException">
        ///     Insufficient access to file specified via 'path'
        /// </exception>
        /// <exception cref="RWSecurityException">
        ///      Project is encrypted and this operation would have cause a project modification
        /// </exception>
        [return: TypeHint(typeof(IScriptExternalFileObject))]
        IExtendedObject<IScriptObject> create_external_file_object(
                string file_path, 
                string name = null, 
                ReferenceMode reference_mode = ReferenceMode.embedded,
                AutoUpdateMode auto_update_mode = AutoUpdateMode.from_project);
    }
}
