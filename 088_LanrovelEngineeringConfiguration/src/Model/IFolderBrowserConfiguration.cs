/*
 * Contract for a folder browser's settings: the configured folder list and the last selected
 * folder, each kept under an option name the implementation exposes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Configuration.Contracts.Model
{
    public interface IFolderBrowserConfiguration
    {
        string LastSelectedFolder { get; set; }

        string FolderListOptionName { get; }

        string LastSelectedFolderOptionName { get; }

        int MaxNumberOfConfiguredFolders { get; set; }

        /// <summary>
        /// An observable collection raises change notifications, so bound views can follow
        /// additions and removals.
        /// </summary>
        ObservableCollection<string> ConfiguredFolders { get; }

        void StoreFolders(IEnumerable<string> folders, string selectedFolder);
    }
}
