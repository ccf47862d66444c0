/*
 * Describes one entry in a directory listing, which may be a file or a directory, with three
 * timestamps, a size and extra directory information.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Online;

    [ReleasedInterface]
    [VersionHint("3.5.9.0")]
    public interface IScriptDirectoryInfo
    {
        string name { get; }

        DateTime creation_time { get; }
        DateTime last_access_time { get; }
        DateTime last_modification_time { get; }
        bool is_directory { get; }
        bool is_file { get; }
        /// <summary>
        /// size is an unsigned 32-bit value.
        /// </summary>
        uint size { get; }
        AdditionalDirInfo additional_dir_info { get; }
    }
}
