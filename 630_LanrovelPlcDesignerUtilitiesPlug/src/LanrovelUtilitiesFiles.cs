using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;
using Lanrovel.PlcDesigner.Common;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    internal class LanrovelUtilitiesFiles : Contracts.ILanrovelUtilitiesFiles
    {
        #region INTERFACE DEFINITIONS

        public DirectoryInfo GetTemporaryDirectory
        {
            get { return TemporaryDirectory.Directory; }
        }

        public void DeleteAllFilesInProjectWithExtensions(string[] extensions)
        {
            // Get primary project file info
            FileInfo projectFileInfo = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path);

            // Get the base file name for all relevant files as it is same as project file name
            int lastDotIndex = projectFileInfo.Name.LastIndexOf('.');
            // A name with no dot, or one starting with a dot, has no usable base name; nothing is
            // deleted.
            if (lastDotIndex < 1)
            {
                return;
            }

            // The base keeps the trailing dot, e.g. "Plant.project" gives "Plant.", so the pattern
            // becomes "Plant.*.ext". It only matches files with at least one extra dot-separated
            // part.
            string deviceDescriptionBase = projectFileInfo.Name.Substring(0, lastDotIndex + 1);

            // Get all files from one firmware directory
            List<string> fileNameList = new List<string>();
            foreach (string ext in extensions)
            {
                // The extensions are given without a leading dot. Files matched by more than one
                // pattern can appear twice; the Exists check skips the second delete.
                fileNameList.AddRange(Directory.GetFiles(projectFileInfo.DirectoryName, string.Format("{0}*.{1}", deviceDescriptionBase, ext)));
            }

            // Delete all these files (e.g. device description and help and firmware/download files)
            foreach (string fileName in fileNameList)
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        // A failed delete is reported as a compiler error message and the
                        // remaining files are still processed.
                        File.Delete(fileName);
                    }
                    catch
                    {
                        // Get compiler message category to add error message
                        PELTELOR.ElreVia.Core.Messages.IMessageCategory compilerCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();

                        // Prepare message with failed file path
                        LanrovelCompilerMessage message = new LanrovelCompilerMessage(string.Format(Lanrovel.PlcDesigner.Utilities.Plugin.Properties.Resources.FileDeleteError, fileName), PELTELOR.ElreVia.Core.Messages.Severity.Error);

                        // Fire compiler message
                        APEnvironment.MessageStorage.AddMessage(compilerCategory, message);
                    }
                }
            }
        }

        /// <summary>
        /// Get all files below a given directory.
        /// </summary>
        /// <param name="fileList">List to store file infos.</param>
        /// <param name="parentDirectory">The directory info to search</param>
        /// <param name="hasCheckSum">Set to true if a checksum file was found.</param>
        public static void GetAllFiles(List<FileInfo> fileList, DirectoryInfo parentDirectory, ref bool hasCheckSum)
        {
            SortedList<string, FileInfo> files = new SortedList<string, FileInfo>(new ComparerEnUs());

            // Output all files in this folder
            foreach (FileInfo file in parentDirectory.GetFiles())
            {
                if (file.Name != "export.crc")
                {
                    files.Add(file.Name, file);
                }
                else
                {
                    hasCheckSum = true;
                }
            }

            fileList.AddRange(files.Values);

            SortedList<string, DirectoryInfo> directories = new SortedList<string, DirectoryInfo>(new ComparerEnUs());

            // Add all sub folder files
            foreach (DirectoryInfo subDir in parentDirectory.GetDirectories())
            {
                directories.Add(subDir.Name, subDir);
            }

            foreach (DirectoryInfo subDir in directories.Values)
            {
                GetAllFiles(fileList, subDir, ref hasCheckSum);
            }
        }
        #endregion

        #region INTERNAL MEMBERS

        private static CultureInfo cultureEnUs = new CultureInfo("en-US");

        internal class ComparerEnUs : IComparer<string>
        {
            public int Compare(string a, string b)
            {
                // Ordinal comparison is case-sensitive and independent of culture, despite the
                // class name.
                return string.CompareOrdinal(a, b);
            }
        }
        #endregion INTERNAL MEMBERS
    }
}
