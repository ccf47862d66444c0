/*
 * Installs one archived repository item into a repository source, with the item-specific steps
 * left to subclasses through the abstract members. Extract resolves the target source from the
 * archive id and falls back to the system repository. It unzips the stream into a fresh temporary
 * folder and passes that folder to DoInstallIfNecessary. That method does version gating,
 * comparison with any existing item, the overwrite prompt, copying, a consistency check and
 * loading. The temporary folder is deleted in finally, whether installation succeeds or throws.
 * The result is false only when the user answers No to overwriting; skipped, unchanged, cancelled
 * and installed items all return true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal abstract class ExtractionHelpBase
    {
        private string _archiveItemId;
        private Stream _stream;
        private IExtractProjectArchiveNotifyHandler _notifyHandler;

        /// <summary>
        /// Returns true with the version of the visuelembase library in the extracted content;
        /// false means no version is known and the version check is skipped.
        /// </summary>
        protected abstract bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion);
        protected abstract IRepositoryItem FindExistingByName(RepositorySource src, string name);
        protected abstract string OverwriteMsgPattern { get; }
        protected abstract string DestinationFolder(RepositorySource src, string name);
        protected abstract ICollection<string> ConsistencyCheck(RepositorySource src, string name);
        protected abstract void CreateAndLoadAfterExtraction(RepositorySource src, string name);

        protected ExtractionHelpBase(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            _archiveItemId = archiveItemId;
            _stream = stream;
            _notifyHandler = notifyHandler;
        }

        internal bool Extract()
        {
            ArchiveId id = new ArchiveId(_archiveItemId);
            RepositorySource source = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName) as RepositorySource;
            if (source == null)
            {
                source = ArchiveCategoryUtils.GetSystemRepository() as RepositorySource;
            }
            if (source == null)
            {
                throw new Exception(@"No Repository source existing");
            }
            string stExtractedRepository = null;
            try
            {
                // A new GUID as folder name keeps each extraction in its own empty temporary
                // folder.
                stExtractedRepository = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString());
                ArchiveCategoryUtils.ExtractZippedFolderStructure(stExtractedRepository, _stream);

                return DoInstallIfNecessary(source, id, stExtractedRepository);
            }
            finally
            {
                // The variable is still null if GetTempFolder threw, and then there is nothing to
                // delete.
                if (stExtractedRepository != null)
                {
                    Utilities.DeleteDirectory(stExtractedRepository);
                }
            }
        }

        private bool DoInstallIfNecessary(RepositorySource srcExisting, ArchiveId id, string extractedContent)
        {
            Debug.Assert(srcExisting != null, @"src != null");
            Debug.Assert(id != null, @"id != null");

            string destinationFolder = DestinationFolder(srcExisting, id.ProfileName);

            Version visuElemBaseVersion;
            // The version gate applies only when the subclass could determine a version.
            if (DetermineVisuElemBaseVersionOfExtractedProfile(extractedContent, out visuElemBaseVersion) == true)
            {
                if (Utilities.IsVisuProfileRelevantForAssemblyVersion(Assembly.GetExecutingAssembly().GetName().Version, visuElemBaseVersion) == false)
                {
                    // The item counts as handled even though nothing is installed.
                    return true;
                }
            }
            
            IRepositoryItem existingExtension = FindExistingByName(srcExisting, id.ProfileName);
            if (existingExtension != null)
            {
                if (Directory.Exists(destinationFolder))
                {
                    // When the installed folder already matches the extracted content, the item is
                    // left as it is and the user is not prompted.
                    if (Utilities.FolderContentsEqual(extractedContent, destinationFolder))
                    {
                        return true;
                    }
                }
                string sProfileName = id.ProfileName;
                if (sProfileName.Contains(@","))
                {
                    sProfileName = sProfileName.Split(new Char[]{','})[0];
                }
                PromptOverwriteResult result = _notifyHandler.PromptOverwrite(sProfileName, null);
                // Yes, or any result other than No and Cancel, falls through to delete the
                // existing item and install the new one.
                switch (result)
                {
                    case PromptOverwriteResult.No:
                        return false;
                    case PromptOverwriteResult.Cancel:
                        // Extraction of archive item was cancelled by user.
                        return true;
                }
                existingExtension.Delete();
            }

            // The copy goes to the destination computed from the existing source's root and the
            // profile name, and it happens whether or not an older item was found.
            Utilities.CopyFilesRecursively(extractedContent, destinationFolder);

            ICollection<string> consistencyErrors = ConsistencyCheck(srcExisting, id.ProfileName);
            // If the check reports errors, they are only shown: the copied files stay in place,
            // the item is not loaded, created profiles are not committed, and the method still
            // returns true.
            if ((consistencyErrors != null) && (consistencyErrors.Count > 0))
            {
                Utilities.ShowConsistencyMessageBox(consistencyErrors);
            }
            else
            {
                CreateAndLoadAfterExtraction(srcExisting, id.ProfileName);
                srcExisting.CommitOrDeleteCreatedProfiles();
            }

            return true;
        }
    }
}
