using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnlineDevice"/> with file access
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.9.0")]
    public interface IScriptOnlineDevice4 : IScriptOnlineDevice3, IScriptOnlineDevice2, IScriptOnlineDevice, IDisposable
    {

        /// <summary>
        /// download one file from device (test)
        /// </summary>
        /// <param name="local_file">the path of the local file</param>
        /// <param name="remote_file">the path of the file on the device</param>
        /// <param name="force_overwrite">whether to overwrite the local file, <c>false</c> will lead to an exception</param>
        void download_file(string local_file, string remote_file, bool force_overwrite);

        /// <summary>
        /// upload one file (test), the file has to be on the device
        /// </summary>
        /// <param name="remote_file">the path of the file on the device</param>
        /// <param name="local_file">the path of the local file</param>
        /// <param name="force_overwrite">whether to overwrite the local file</param>
        void upload_file(string remote_file, string local_file, bool force_overwrite);

        /// <summary>
        /// rename a file on the device (test)
        /// </summary>
        /// <param name="old_name">the current path of the file on the device</param>
        /// <param name="new_name">the new path of the file on the device</param>
        void rename_file(string old_name, string new_name);

        /// <summary>
        /// delete a file on the device (test)
        /// </summary>
        /// <param name="remote_file">the path of the file on the device</param>
        void delete_file(string remote_file);

        /// <summary>
        /// create a directory on the device (test)
        /// </summary>
        /// <param name="remote_directory">the path of the directory on the device</param>
        void create_directory(string remote_directory);

        /// <summary>
        /// retrieve information about the files and directories within a directory (test)
        /// </summary>
        /// <param name="remote_directory">the path of the directory on the device</param>
        /// <returns>an information object</returns>
        IScriptDirectoryInfo[] get_file_list_of_directory(string remote_directory);

        /// <summary>
        /// rename a directory on the device (test)
        /// </summary>
        /// <param name="old_name">the current path of the directory on the device</param>
        /// <param name="new_name">the new path of the directory on the device</param>
        void rename_directory(string old_name, string new_name);

        /// <summary>
        /// delete a directory on the device (or clean the directory)(test)
        /// </summary>
        /// <param name="remote_directory">the path of the directory on the device</param>
        /// <param name="recursive">specify if all subdirectories should also be deleted (or also deeper levels if true is passed otherwise only the top level is cleaned)</param>
        void delete_directory(string remote_directory, bool recursive = false);
    }
}
