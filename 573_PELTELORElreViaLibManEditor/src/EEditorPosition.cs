using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Translates between Editor Position Controls and presentation layer controls.
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>
        /// Undefined is the zero default, so an unset position matches no control.
        /// </summary>
        Undefined,
        StartDownload,
        CancelDownload,
        Uninstall,
        ProgressIndicator,
        Close,
        // The positions the repository and repository-locations dialogs of this namespace enable.
        Details,
        Export,
        Add,
        Edit,
        Remove,
        MoveUp,
        MoveDown,
    }
}
