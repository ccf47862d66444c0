/*
 * Stores the project's localization files in a project archive and restores them from it.
 * GetArchiveItemIds refreshes the localization manager's file cache and uses its file paths as
 * item ids, and SaveArchiveItem copies each such file into the archive stream. ExtractArchiveItem
 * writes a stream to a temporary file, reads its Language header, and copies the file to the path
 * the location provider gives for that culture. Both copy loops share one static 64 KB buffer.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Globalization;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{3CA86CD0-9E93-40D8-B5E2-AEB18021FEFD}")]
    class ProjectArchiveCategory : IProjectArchiveCategory
    {
        private static readonly byte[] s_buffer = new byte[64 * 1024];

        #region IProjectArchiveCategory Members

        public string Description
        {
            get { return Strings.ProjectArchive_Description; }
        }

        public string Name
        {
            get { return Strings.ProjectArchive_Name; }
        }

        public bool SelectByDefault
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false only when the user cancels an overwrite. A file without a readable
        /// language is not placed anywhere and still counts as success.
        /// </summary>
        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            string stTempFile = Path.GetTempFileName();
            FileWriteHelper(stTempFile, stream, notifyHandler);
            CultureInfo language = null;
            using (AuthFileStream asr = AuthFile.OpenRead(stTempFile))
            {
                StreamReader sr = new StreamReader(asr);
                language = PoParser.ParseCultureFromFile(sr);
                sr.Close();
            }
            if (language != null)
            {
                string stDest = APEnvironment.LocalizationManager.LocationProvider.GetLocalizationToWrite(stProjectFilePath, language);

                PromptOverwriteResult overwrite = PromptOverwriteResult.Yes;
                // Without a notify handler, an existing target is overwritten without asking.
                if (AuthFile.Exists(stDest) && notifyHandler != null)
                    overwrite = notifyHandler.PromptOverwrite(stDest, null);

                switch (overwrite)
                {
                    case PromptOverwriteResult.Yes:
                        // The copy with overwrite comes first, so the temporary file is deleted
                        // only after the copy has returned.
                        AuthFile.Copy(stTempFile, stDest, true);
                        AuthFile.Delete(stTempFile);
                        break;
                    case PromptOverwriteResult.No:
                        return true;
                    case PromptOverwriteResult.Cancel:
                        return false;
                }
                return true;
            }
            return true;
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            return Common.GetLocalizationDisplayName(stArchiveItemId);
        }

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            APEnvironment.LocalizationManager.UpdateFileCache();
            return APEnvironment.LocalizationManager.AvailableLocalizationFiles;
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            AuthFileStream ifs = null;
            // A path that no longer exists writes nothing to the archive stream.
            if (AuthFile.Exists(stArchiveItemId))
            {
                try
                {
                    ifs = AuthFile.OpenRead(stArchiveItemId);
                    int nRead;
                    // Read returns 0 at the end of the file, which ends the loop; each chunk is
                    // written with its actual length.
                    while ((nRead = ifs.Read(s_buffer, 0, s_buffer.Length)) > 0)
                        stream.Write(s_buffer, 0, nRead);
                }
                finally
                {
                    ifs?.Close();
                }
            }
        }
        #endregion

        public static void FileWriteHelper(string stFile, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            AuthFileStream ofs = null;
            try
            {
                ofs = AuthFile.Create(stFile);
                int nRead = 0;
                while ((nRead = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                    ofs.Write(s_buffer, 0, nRead);
                // Closing and clearing the stream inside the try keeps the finally block from
                // closing it a second time; that block closes only when copying threw.
                ofs.Close();
                ofs = null;
            }
            finally
            {
                ofs?.Close();
            }
        }
    }
}
