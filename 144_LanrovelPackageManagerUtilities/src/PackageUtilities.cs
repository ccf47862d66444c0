/*
 * Static helpers for the package manager: registering and unregistering the current process with
 * the module repository server, asking that server whether any client is registered, and listing
 * files under a directory tree. The registration calls identify the process by its id and trace
 * any exception instead of throwing it, so a failure leaves the caller running. File enumeration
 * turns errors into an empty result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.PackageManager.Utilities
{
    public static class PackageUtilities
    {
        /// <summary>
        /// Created on first use by the Tracing property below.
        /// </summary>
        private static ITracing tracing;

        /// <summary>
        /// Registers the installation.
        /// </summary>
        public static void RegisterInstallation()
        {
            try
            {
                IModuleRepositoryServer moduleRepositoryServer = SystemManager.GetService<IModuleRepositoryServer>();
                // The process id is what the server receives; UnregisterInstallation sends the
                // same id when called from this process.
                int processId = Process.GetCurrentProcess().Id;
                moduleRepositoryServer.RegisterInstallation(processId);
            }
            catch (Exception exception)
            {
                Tracing.Exception(exception);
            }
        }

        /// <summary>
        /// Unregisters the installation.
        /// </summary>
        public static void UnregisterInstallation()
        {
            try
            {
                IModuleRepositoryServer moduleRepositoryServer = SystemManager.GetService<IModuleRepositoryServer>();
                int processId = Process.GetCurrentProcess().Id;
                moduleRepositoryServer.UnregisterInstallation(processId);
            }
            catch (Exception exception)
            {
                Tracing.Exception(exception);
            }
        }

        /// <summary>
        /// indicates whether any of LANROVEL enginering tools are running which locks the package manager
        /// </summary>
        /// <returns></returns>
        public static bool IsAnyEngineeringToolRunning()
        {
            // Asks for the service only when it is already running, and returns true only if the
            // service exists and reports a registered client.
            if (SystemManager.IsServiceRunning(typeof(IModuleRepositoryServer)))
            {
                var server = SystemManager.GetService<IModuleRepositoryServer>();
                if (server != null && server.IsClientRegistered())
                {
                    return true;
                }
            }

            return false;
        }

        public static IEnumerable<string> EnumerateFilePaths(string path, string searchPattern, SearchOption searchOption)
        {

            try
            {
                IEnumerable<string> subDirAll = Enumerable.Empty<string>();
                // Subdirectories are walked first, so files of nested folders come before those of
                // path itself in the result.
                if (searchOption == SearchOption.AllDirectories)
                {
                    // SelectMany and Concat are deferred, so the recursive calls run only when the
                    // result is enumerated, outside this try.
                    subDirAll = Directory.EnumerateDirectories(path).SelectMany(x => EnumerateFilePaths(x, searchPattern, searchOption));
                }
                return subDirAll.Concat(Directory.EnumerateFiles(path, searchPattern));
            }
            catch
            {
                return Enumerable.Empty<string>();
            }
        }

        public static IEnumerable<FileSystemInfo> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            try
            {
                List<FileSystemInfo> fileInfos = new List<FileSystemInfo>();
                // The foreach forces the whole walk inside this try; an exception anywhere
                // discards the partial list and the method returns an empty sequence.
                foreach (string subPath in EnumerateFilePaths(path, searchPattern, searchOption))
                {
                    FileInfo fileInfo = new FileInfo(subPath);
                    fileInfos.Add(fileInfo);
                }
                return fileInfos;
            }
            catch
            {
                return Enumerable.Empty<FileSystemInfo>();
            }
        }

        /// <summary>
        /// Gets the tracing.
        /// </summary>
        /// <value>The tracing.</value>
        private static ITracing Tracing
        {
            get
            {
                if (tracing == null)
                {
                    tracing = SystemManager.GetTracing(typeof(PackageUtilities));
                }
                return tracing;
            }
        }
    }
}
