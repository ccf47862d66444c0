using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// How a script's external file object refers to its file (see IScriptExternalFileObject.reference_mode).
    /// </summary>
    public enum ReferenceMode
    {
        /// <summary>
        /// A copy of the file is kept in the project.
        /// </summary>
        [ReleasedEnumMember]
        embedded,
        /// <summary>
        /// Only the path is kept; the project follows the file.
        /// </summary>
        [ReleasedEnumMember]
        linked
    }

    /// <summary>
    /// Auto-update mode of a script's external file object (see IScriptExternalFileObject.auto_update_mode).
    /// </summary>
    public enum AutoUpdateMode
    {
        /// <summary>
        /// Defers to the project-wide setting.
        /// </summary>
        [ReleasedEnumMember]
        from_project
    }
}
