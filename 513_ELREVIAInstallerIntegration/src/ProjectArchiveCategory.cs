/*
 * Adds one item to project archives: the serialized installation configuration, saved as UTF-8
 * text and restored as a file next to the project file. GetArchiveItemIds offers a single id,
 * which GetArchiveItemDisplayName and SaveArchiveItem accept; any other id makes them throw
 * ArgumentException. ExtractArchiveItem ignores the id and always writes the stream through
 * FileWriteHelper, which may ask before overwriting an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("85D3BDB9-82E0-43E4-B71D-36A308EB17B8")]
    public class ProjectArchiveCategory : IProjectArchiveCategory
    {
        private const string InstallationConfiguration = "installationConfiguration";

        public string Name => Strings.InstallationConfiguration;

        public string Description => Strings.ProjectArchiveInstallationConfiguration_Description;

        public bool SelectByDefault => true;

        /// <summary>
        /// The same single id is returned for every project handle.
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            return new[] { InstallationConfiguration };
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            if (stArchiveItemId == InstallationConfiguration)
            {
                return Strings.InstallationConfiguration;
            }

            throw new ArgumentException("Unknown archive item ID.");
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            string configuration;

            if (stArchiveItemId == InstallationConfiguration)
            {
                configuration = GetInstallationConfiguration();
            }
            else
            {
                throw new ArgumentException("Unknown archive item ID.");
            }

            // When no configuration service is available, the configuration is an empty string, so
            // nothing is written to the stream.
            var bytes = Encoding.UTF8.GetBytes(configuration);
            stream.Write(bytes, 0, bytes.Length);
        }

        private string GetInstallationConfiguration()
        {
            var skipInformation = APEnvironment.InstallationConfigurationServiceOrNull;
            return skipInformation != null ? skipInformation.GetSerializedInstallationConfiguration() : string.Empty;
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream,
            IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            var projectDir = LongPath.GetDirectoryName(stProjectFilePath);
            var projectName = LongPath.GetFileNameWithoutExtension(stProjectFilePath);
            // Example: for C:\p\Demo.project the file is C:\p\Demo.installation-config.
            var configFilepath = LongPath.Combine(projectDir, projectName + ".installation-config");
            return FileWriteHelper(configFilepath, stream, notifyHandler);
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            // not needed
        }

        /// <summary>
        /// The result means Yes writes the file and returns true, ApplyToAll returns true without
        /// writing, No returns false, and any other prompt result also falls through to true
        /// without writing.
        /// </summary>
        private static bool FileWriteHelper(string stFile, Stream stream,
            IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            AuthFileStream fileStream = null;
            try
            {
                var overwriteResult = PromptOverwriteResult.Yes;
                // The user is asked only when the file exists and a handler is given; otherwise
                // the file is created or overwritten without asking.
                if (AuthFile.Exists(stFile) && notifyHandler != null)
                {
                    overwriteResult = notifyHandler.PromptOverwrite(stFile, null);
                }

                if (overwriteResult == PromptOverwriteResult.Yes)
                {
                    fileStream = AuthFile.Create(stFile);
                    int read;
                    var buffer = new byte[0x10000];
                    // Copies in 64 KiB chunks until Read returns 0, so the stream is read from its
                    // current position to its end.
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, read);
                    }

                    fileStream.Close();
                    // Clearing the reference keeps the finally block from closing the stream a
                    // second time.
                    fileStream = null;
                }
                else if (overwriteResult == PromptOverwriteResult.ApplyToAll)
                {
                    return true;
                }
                else if (overwriteResult == PromptOverwriteResult.No)
                {
                    return false;
                }
            }
            finally
            {
                // Closes the file when Create succeeded but a read or write threw part way
                // through.
                fileStream?.Close();
            }

            return true;
        }
    }
}
