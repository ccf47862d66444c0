using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Model.Configuration
{
  /// <summary>
  /// Configuration of the folder browser used to select a project or device descriptor file
  /// </summary>
  public interface IFolderBrowserConfiguration
  {
    /// <summary>
    /// Last selected folder
    /// </summary>
    string LastSelectedFolder { get; set; }

    /// <summary>
    /// Option name to store the list of  configured folders
    /// </summary>
    string FolderListOptionName { get; }

    /// <summary>
    /// Option name to store the last selected folder
    /// </summary>
    string LastSelectedFolderOptionName { get; }

    /// <summary>
    /// Maximum number of configured folders
    /// </summary>
    int MaxNumberOfConfiguredFolders { get; set; }

    /// <summary>
    /// List of configured folders
    /// </summary>
    ObservableCollection<string> ConfiguredFolders { get; }

    /// <summary>
    /// Store folders and last selected folder
    /// </summary>
    /// <param name="folders">Folder list</param>
    /// <param name="selectedFolder">Last selected folder</param>
    void StoreFolders(IEnumerable<string> folders, string selectedFolder);
  }
}
