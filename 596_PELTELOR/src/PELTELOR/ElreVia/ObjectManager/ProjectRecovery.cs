/*
 * Reads back data saved for recovering a project from a recovery directory. The constructor checks
 * that the directory holds the filter file and picks a working folder: the given one, or else the
 * restore image directory inside the recovery directory. It also loads the names of saved
 * auxiliaries into a lowercase set. The query methods then answer from that folder and set, with
 * deleted objects marked by files carrying a deleted extension. Shared storage files are opened
 * straight from the recovery directory, and a static helper copies a directory tree.
 */
using ELREVIA.Objects.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.ProjectFormat;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal class ProjectRecovery : IProjectRecovery
    {
        #region Constructors

        /// <summary>
        /// Extension of the marker files whose presence means an object was deleted.
        /// </summary>
        private const string EXT_DELETED = "deleted";
        private readonly string _recoveryDirectory;
        private readonly WorkingFolder _workingFolder;
        /// <summary>
        /// Lowercased auxiliary names, so lookups in ExistsAuxiliary ignore case.
        /// </summary>
        private readonly HashSet<string> _existingAuxiliaries;

        public ProjectRecovery(string stRecoverDirectory, string stWorkingFolder)
        {
            _recoveryDirectory = stRecoverDirectory;

            // Without the filter file, the directory is not treated as recovery data and
            // construction fails with ArgumentException.
            if (!LongPathFile.Exists(APEnvironment.ProjectRecoveryService.GetPath(stRecoverDirectory, ProjectRecoveryFiles.FilterFile)))
            {
                throw new ArgumentException("Directory does not contain project recovery data.");
            }

            if (string.IsNullOrEmpty(stWorkingFolder))
            {
                _workingFolder = new WorkingFolder(APEnvironment.ProjectRecoveryService.GetPath(_recoveryDirectory, ProjectRecoveryFiles.RestoreImageDirectory));
            }
            else
            {
                _workingFolder = new WorkingFolder(stWorkingFolder);
            }

            var recoveryInformation = APEnvironment.ProjectRecoveryService.ReadRecoveryInformation(stRecoverDirectory);
            _existingAuxiliaries = new HashSet<string>(recoveryInformation.Auxiliaries.Select(s => s.ToLowerInvariant()));
        }

        #endregion


        #region IProjectRecovery

        public bool IsDeletedObject(string stFileName)
        {
            string stDeletedFileName;
            // Only the base name is used, so "abc.obj" counts as deleted when the working folder
            // reports a file abc with the deleted extension; the found file name is discarded.
            return _workingFolder.Exists(LongPath.GetFileNameWithoutExtension(stFileName), EXT_DELETED, out stDeletedFileName);
        }


        public bool IsDeletedObject(System.Guid objectGuid)
        {
            string stDeletedFileName;
            // The Guid's default string form, lowercase hex digits with hyphens, is the base name
            // looked up for the marker.
            return _workingFolder.Exists(objectGuid.ToString(), EXT_DELETED, out stDeletedFileName);
        }


        public Stream GetStream(string stFileName)
        {
            return _workingFolder.GetStream(stFileName);
        }


        public bool ExistsAuxiliary(string stFileName)
        {
            // Strips the extension and lowercases the name, so a query for "Lib.xyz" finds a
            // stored "LIB".
            return _existingAuxiliaries.Contains(LongPath.GetFileNameWithoutExtension(stFileName).ToLowerInvariant());
        }


        public Stream GetStreamSharedStorageSchema()
        {
            return AuthFile.OpenRead(APEnvironment.ProjectRecoveryService.GetPath(_recoveryDirectory, ProjectRecoveryFiles.SharedStorageSchema));
        }


        public Stream GetStreamSharedStorageString()
        {
            return AuthFile.OpenRead(APEnvironment.ProjectRecoveryService.GetPath(_recoveryDirectory, ProjectRecoveryFiles.SharedStorageStrings));
        }


        public void IterateWorkingFolder(Action<string> action)
        {
            foreach (string s in _workingFolder.GetCurrentFiles())
            {
                // Only the file name, without its folder, is handed to the action.
                string stFile = LongPath.GetFileName(s);
                action(stFile);
            }
        }
        #endregion

        public static void CopyDirectory(string sourceDir, string destinationDir, bool recursive)
        {
            // Get information about the source directory
            var dir = new DirectoryInfo(sourceDir);

            // Check if the source directory exists
            if (!dir.Exists)
                throw new DirectoryNotFoundException($"Source directory not found: {dir.FullName}");

            // Cache directories before we start copying
            DirectoryInfo[] dirs = dir.GetDirectories();

            // Create the destination directory
            Directory.CreateDirectory(destinationDir);

            // Get the files in the source directory and copy to the destination directory
            foreach (FileInfo file in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(destinationDir, file.Name);
                // CopyTo without the overwrite flag throws IOException if the target exists, so
                // copying into a destination that already holds a file of the same name fails.
                file.CopyTo(targetFilePath);
            }

            // If recursive and copying subdirectories, recursively call this method
            if (recursive)
            {
                // The dirs array was listed before the destination was created, so a destination
                // placed inside the source is not copied into itself.
                foreach (DirectoryInfo subDir in dirs)
                {
                    string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                    CopyDirectory(subDir.FullName, newDestinationDir, true);
                }
            }
        }
    }
}
