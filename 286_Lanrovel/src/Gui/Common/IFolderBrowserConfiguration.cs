using System.Collections.ObjectModel;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// Contract only, so nothing here keeps ConfiguredFolders within MaxNumberOfConfiguredFolders;
    /// any cap must be applied by the implementation. ConfiguredFolders has no setter, but the
    /// ObservableCollection itself stays mutable, so callers can add or remove entries and bound
    /// views are notified. The two option names are the storage keys and must stay stable for saved
    /// values to load again.
    /// </summary>
    public interface IFolderBrowserConfiguration
    {
        /// <summary>
        /// Gets or sets the last selected folder in the folder browser dialog.
        /// </summary>
        /// <value>
        /// The last selected folder.
        /// </value>
        string LastSelectedFolder { get; set; }

        /// <summary>
        /// Gets the folder list option name is used to save and load the configured folder list from the configuration.
        /// </summary>
        /// <value>
        /// The folder list option name.
        /// </value>
        string FolderListOptionName { get; }

        /// <summary>
        /// Gets the last selected folder option name is used to save and load the last selected path
        /// from the configuration.
        /// </summary>
        /// <value>
        /// The last selected folder option name.
        /// </value>
        string LastSelectedFolderOptionName { get; }

        /// <summary>
        /// Gets or sets the maximum number of configured folders.
        /// </summary>
        /// <value>
        /// The maximum number of additional folders.
        /// </value>
        int MaxNumberOfConfiguredFolders { get; set; }

        /// <summary>
        /// Returns the additional configured folders.
        /// </summary>
        /// <value>
        /// The configured folders.
        /// </value>
        ObservableCollection<string> ConfiguredFolders { get; }

        /// <summary>
        /// Saves the folders and the last selected folder in the configuration.
        /// </summary>
        /// <param name="folders">The folders.</param>
        /// <param name="selectedFolder">The selected folder.</param>
        void StoreFolders(System.Collections.Generic.IEnumerable<string> folders, string selectedFolder);
    }
}
