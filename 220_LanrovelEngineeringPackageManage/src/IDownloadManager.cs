namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageDictionaries.PackageGroups;

    /// <summary>
    /// Downloads packages and package content from the package server.
    /// </summary>
    [Service]
    public interface IDownloadManager
    {
        bool Connected { get; }

        System.IO.DirectoryInfo TempFolder { get; }

        void DownloadFileAsync(string fileName);

        DownloadState State { get; }

        ToolsState ToolState { get; }

        bool SearchForUpdates { get; set; }

        string ServerAddress { get; set; }

        string CurrentPackagesFilterId { get; set; }

        bool ActualStateInstallAutomatically { get; set; }

        FileSystemWatcher ToolHintsFileWatcher { get; }

        /// <summary>Compares the server's dictionary hash with the one last taken and sets <see cref="State"/>.</summary>
        void DownloadHash();

        /// <summary>Takes the server's dictionary hash as the known one.</summary>
        void ResetHash();

        void DownloadPackageDictionaryAsync();

        void DownloadPackageDictionaryAsync(Action<PackageDictionary, PackageGroupInformation, bool> callbackDownloadFinished);

        /// <summary>Downloads the package file of the manifest into the target folder and returns it.</summary>
        FileInfo DownloadPackage(PackageDictionary dictionary, PackageManifest manifest, DirectoryInfo targetFolder);

        void DownloadToolHintFile();

        event EventHandler<DownloadEventArgs> DownloadStarting;

        event EventHandler<DownloadEventArgs> DownloadProgressChanged;

        event EventHandler<DownloadContentEventArgs> DownloadContentCompleted;

        event EventHandler<DownloadManagerStateEventArgs> StateChanged;

        /// <summary>Carries no data: handlers read the options back from the properties.</summary>
        event EventHandler OptionsChanged;

        /// <summary>Occurs when the download of a package or file has finished.</summary>
        event EventHandler<DownloadEventArgs> DownloadCompleted;
    }
}
