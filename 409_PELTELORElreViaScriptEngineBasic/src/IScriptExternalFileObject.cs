using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.ExternalFileObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Extension of the extended script object for external file objects.
    /// </summary>
    [ReleasedInterface]
    [Extends("All external file objects", "3.5.9.0", typeof(IScriptObject))]
    public interface IScriptExternalFileObject : IScriptExternalFileObjectMarker
    {
        /// <summary>
        /// Parameter for external file path (returns the path to the external file, if the object is an external file object)
        /// </summary>
        String file_path
        {
            // Only meaningful when is_external_file_object is true; for a linked file this is the
            // path the project follows.
            get;
        }

        /// <summary>
        /// Parameter for referencing the external file (embedded at the time of creation or linked)
        /// </summary>
        ReferenceMode reference_mode
        {
            // Fixed at creation unless change_modes is called; embedded keeps a copy in the
            // project, linked keeps only the path.
            get;
        }

        /// <summary>
        /// Auto-update mode of the external file object.
        /// </summary>
        AutoUpdateMode auto_update_mode
        {
            // Set together with reference_mode through change_modes; from_project defers to the
            // project-wide setting.
            get;
        }

        /// <summary>
        /// Change reference mode and/or global auto-update mode for this external file object.
        /// </summary>
        /// <param name="reference_mode">This flag determines the referencing method, if the file is embedded or linked.
        /// </param>
        /// <param name="auto_update_mode">
        /// Update behavior in case to the referenced file has been changed.
        /// </param>
        void change_modes(
                        ReferenceMode reference_mode, 
                        AutoUpdateMode auto_update_mode = AutoUpdateMode.from_project);

        /// <summary>
        /// Update all connections like compiler, tasks, tasconfiguration
        /// </summary>
        void update();

        /// <summary>
        /// Parameter for calculate checksum
        /// </summary>
        Int64 calculate_checksum();

        /// <summary>
        /// Last modification of file or data
        /// </summary>
        DateTime last_modification
        {
            // Compare this with a stored value to decide whether update or a new checksum is worth
            // running.
            get;
        }

        /// <summary>
        /// Get length of file 
        /// </summary>
        Int64 length
        {
            // Length in bytes as a 64-bit value, so files above 2 GB do not overflow.
            get;
        }

        /// <summary>
        /// Get a copy of the embedded data.
        /// </summary>
        /// <returns>
        /// A new array that contains a copy of the embedded data.
        /// </returns>
        byte[] get_data();

        /// <summary>
        /// Gets the embedded data to the stream.
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stream"/> is <c>null</c> 
        /// </exception>
        void get_data(Stream stream);

        /// <summary>
        /// Gets the embedded data to a file.
        /// </summary>
        /// <param name="filename">Filename</param>
        /// <exception cref="ArgumentException">
        /// <paramref name="filename"/> contains a invalid character.
        /// </exception>
        void get_data(string filename);

        /// <summary>
        /// Creates and returns a valid new path to the temporary edit folder of this external file object.
        /// </summary>
        /// <returns>
        /// Path to edit folder
        /// </returns>
        string create_edit_path();
    }
}
