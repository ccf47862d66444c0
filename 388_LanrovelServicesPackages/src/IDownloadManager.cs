using System;
using System.IO;
using DrameTro.Dictionary;
using DrameTro.Manifest;
using DrameTro.PackageGroups;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    /// <summary>
    /// Resolved as a shared service, so every consumer sees the same connection state, server
    /// address and options.
    /// </summary>
    [Service]
    public interface IDownloadManager {
        bool Connected { get; }
        DownloadState State { get; }
        ToolsState ToolState { get; }
        string ServerContentHashFileName { get; }
        string InstalledContentHashFileName { get; }
        void DownloadHash();
        void ResetHash();
        void DownloadPackageDictionaryAsync();
        /// <summary>
        /// The callback receives the dictionary, the group information and a success flag, the same
        /// values that DownloadContentCompleted carries.
        /// </summary>
        void DownloadPackageDictionaryAsync(Action<PackageDictionary, PackageGroupInformation, bool> callbackDownloadFinished);
        void DownloadFileAsync(string fileName);
        /// <summary>
        /// Runs synchronously, unlike the Async members, and returns the downloaded package file
        /// inside the target folder.
        /// </summary>
        FileInfo DownloadPackage(PackageDictionary dictionary, PackageManifest manifest, DirectoryInfo targetFolder);
        bool SearchForUpdates { get; set; }
        string ServerAddress { get; set; }
        void ResetServerAddress();
        bool InstallAutomatically { get; set; }
        string CurrentPackagesFilterId { get; set; }

        /// <summary>
        /// Kept apart from InstallAutomatically, which holds the stored option, so the two can
        /// differ while a session is running.
        /// </summary>
        bool ActualStateInstallAutomatically { get; set; }
        /// <summary>
        /// Occurs when downloading of a packages has been started
        /// </summary>
        event EventHandler<DownloadEventArgs> DownloadStarting;

        /// <summary>
        /// Occurs when the download progress of an package has changed.
        /// </summary>
        event EventHandler<DownloadEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Occurs when the download of an package has finished.
        /// </summary>
        event EventHandler<DownloadEventArgs> DownloadCompleted;

        /// <summary>
        /// Occurs when the download of package content has finished.
        /// </summary>
        event EventHandler<DownloadContentEventArgs> DownloadContentCompleted;

        /// <summary>
        /// Occurs when information about new packages are available or when only old packages are existent
        /// </summary>
        event EventHandler<DownloadManagerStateEventArgs> StateChanged;

        /// <summary>
        /// Occurs when information about new tools are available or when only old tools are existent
        /// </summary>
        event EventHandler<DownloadManagerToolsStateEventArgs> ToolsStateChanged;
        /// <summary>
        /// Carries no data, so handlers must read the options back from the properties.
        /// </summary>
        event EventHandler OptionsChanged;
        void ClearTempFolder();
        /// <summary>
        /// Two overloads accept either a hash file or a ready hash value for the same default.
        /// </summary>
        void SetDefaultServerHashValue(FileInfo hashFile);
        void SetDefaultServerHashValue(HashValue hashValue);
        IReadOnlyCollection<string> ServerAddresses { get; }
        DirectoryInfo TempFolder { get; }
        FileSystemWatcher ToolHintsFileWatcher { get; }

        void DownloadToolHintFile();
        void DownloadToolsHintFileAsync(string fileName);
    }

    /// <summary>
    /// Reported through StateChanged; the first two members compare the server dictionary with the
    /// local repository.
    /// </summary>
    public enum DownloadState {
        /// <summary>
        /// The server dictionary contains packages that are not in the dictionary of the local repository.
        /// </summary>
        NewPackagesAvailable,

        /// <summary>
        /// The server dictionary contains no package that is not in the dictionary of the local repository.
        /// </summary>
        PackagesInstalled,
        Maintenance
    }

    /// <summary>
    /// None is the only member with no counterpart in DownloadState.
    /// </summary>
    public enum ToolsState {
        NewToolsAvailable,
        ToolsInstalled,
        Maintenance,
        None
    }
}
