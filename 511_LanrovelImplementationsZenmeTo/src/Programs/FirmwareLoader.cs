/*
 * Describes a loader program that the base registry discovery finds under two entries. It counts
 * as hidden unless files with the .lfw extension exist anywhere under a FirmwareLoader folder in
 * common application data. The constructor creates that folder if needed and watches it for
 * created and deleted files. Each event re-evaluates Hide and raises an installation-changed
 * notification only when visibility actually flips, as tracked by loaderEnabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;
using File = System.IO.File;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal sealed class FirmwareLoader : ProgramBase, IProgram
    {
        private bool loaderEnabled;
        private FileSystemWatcher watcher;
        public FirmwareLoader()
        {
            // Records the starting visibility so the watcher handler can detect flips; reading
            // Hide scans the folder.
            loaderEnabled = !Hide;

            if (!Directory.Exists(LoaderInstallationFolder.FullName))
            {
                // If the folder cannot be created, the constructor returns without a watcher, and
                // later file changes raise no notifications.
                try
                {
                    Directory.CreateDirectory(LoaderInstallationFolder.FullName);
                }
                catch
                {
                    return;
                }
            }

            // The watcher is held in a field, so it lives as long as this program object.
            watcher = new FileSystemWatcher
            {
                Path = LoaderInstallationFolder.FullName,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess,
                IncludeSubdirectories = true
            };
            // Only the Created and Deleted events are handled; Changed and Renamed are not
            // subscribed.
            watcher.Created += OnLoaderInstallationChanged;
            watcher.Deleted += OnLoaderInstallationChanged;
            watcher.EnableRaisingEvents = true;
        }

        public override string Name
        {
            get { return "Firmware Loader"; }
        }

        public override bool Versioned
        {
            get { return true; }
        }

        public override bool Hide
        {
            get
            {
                // Any failure while listing files, such as an inaccessible folder, counts as
                // hidden.
                if (base.Hide)
                {
                    return true;
                }
                try
                {
                    return LoaderInstallationFolder.GetFiles("*.lfw", SearchOption.AllDirectories).Length == 0;
                }
                catch
                {
                    return true;
                }
            }
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get
            {
                return new []
                {
                    new ExecutableRegistryEntry(@"Lanrovel\EASYStarter", "ExePathFWLoader"), 
                    new ExecutableRegistryEntry(@"Lanrovel\EASYStarter.FirmwareLoader", "ExePath")
                };
            }
        }

        private void OnLoaderInstallationChanged(object sender, FileSystemEventArgs e)
        {
            // Runs on a watcher thread and returns when the recomputed visibility equals the
            // stored one. Adding a second .lfw file raises nothing, while adding the first raises
            // one notification with true.
            if (loaderEnabled == !Hide)
            {
                return;
            }
            loaderEnabled = !Hide;
            this.OnInstallationChanged(new ProgramChangedEventArgs(this, loaderEnabled, loaderEnabled));
        }

        /// <summary>
        /// Builds CommonApplicationData\CompanyName[\AdditionalFolderName]\FirmwareLoader from the
        /// customization service. The middle segment is skipped when the package repository or its
        /// folder name is null or empty. The path is recomputed on every access.
        /// </summary>
        private static DirectoryInfo LoaderInstallationFolder
        {
            get
            {
                ICustomization c = SystemManager.GetService<ICustomization>();
                var unifiedDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), c.CompanyName);
                var additionalFolderName = c.PackageRepository?.AdditionalFolderName;

                if (!string.IsNullOrEmpty(additionalFolderName))
                {
                    unifiedDataFolder = Path.Combine(unifiedDataFolder, additionalFolderName);
                }

                return new DirectoryInfo(Path.Combine(unifiedDataFolder, "FirmwareLoader"));
            }
        }
    }
}
