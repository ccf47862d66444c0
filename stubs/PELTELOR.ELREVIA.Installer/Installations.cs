// Stand-in for the installer host's installation contracts (ELREVIA.Installer): an installed product, the folders it has
// for shared (modular) installations, and the host's file helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;

namespace PELTELOR.ELREVIA.Installer
{
    public enum StartupContext
    {
        Default,
        Project
    }

    public interface IInstallationInfo
    {
        IProductId ProductId { get; }

        Guid InstallationId { get; }

        string Name { get; }

        string Location { get; }

        bool SupportsSharedInstallation { get; }

        string RootDirectory { get; }

        string AdditionalRootDirectory { get; }

        string RelativeProfilesPath { get; }

        string RelativePluginsPath { get; }

        string RelativeCommonPath { get; }

        string ExecutableFileName { get; }

        IInstallationInfo Duplicate(string name);

        string SelectProfile(IEnumerable<string> availableProfiles, string executableName, StartupContext context);
    }

    public static class InstallationInfoExtensions
    {
        private const string AdditionalFoldersName = "AdditionalFolders";
        private const string PlugInCacheFileName = "PlugInCache.cache";

        /// <summary>The names of the shared installation's additional folders.</summary>
        public static IEnumerable<string> GetAdditionalFolders(this IInstallationInfo info)
        {
            var folder = Path.Combine(info.RootDirectory, AdditionalFoldersName);
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName) : Enumerable.Empty<string>();
        }

        public static bool IsAdditionalFolder(this IInstallationInfo info) =>
            !string.Equals(info.AdditionalRootDirectory, info.RootDirectory, StringComparison.OrdinalIgnoreCase);

        /// <summary>The plug-in cache of the installation below the given root.</summary>
        public static string CalculatePlugInCacheFile(this IInstallationInfo info, string rootDirectory) =>
            Path.Combine(rootDirectory, info.RelativeCommonPath, PlugInCacheFileName);
    }

    public static class IOUtils
    {
        /// <summary>Deletes everything inside the folder; true when the folder is empty afterwards.</summary>
        public static Task<bool> ClearDirectoryAsync(string path, IFileSystem io)
        {
            return Task.Run(() =>
            {
                io = io ?? new FileSystem();
                if (!io.Directory.Exists(path))
                {
                    return false;
                }

                foreach (var file in io.Directory.GetFiles(path))
                {
                    io.File.Delete(file);
                }

                foreach (var folder in io.Directory.GetDirectories(path))
                {
                    io.Directory.Delete(folder, true);
                }

                return !io.Directory.EnumerateFileSystemEntries(path).Any();
            });
        }
    }
}

namespace PELTELOR.ELREVIA.Installer.Services
{
    /// <summary>The host's shell (start, open folder); the customization holds it without calling it.</summary>
    public interface IShellService
    {
    }
}
