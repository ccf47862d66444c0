namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Adds flags to create_boot_application; both default to false, so calling it with only a
    /// filename matches the basic overload.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.5.0,3.5.3.10-3.5.3.9999")]
    public interface IScriptApplication2 : IScriptApplication
    {
        /// <summary>
        /// Creates the boot application.
        /// Requires support for native script execution.
        /// </summary>
        /// <param name="output_filename">The filename of the generated boot application.</param>
        /// <param name="update_compile_info">Generate compile info</param>
        /// <param name="write_visu_files">Update and write visualization files</param>
        void create_boot_application(string output_filename, bool update_compile_info = false, bool write_visu_files = false);
    }
}
