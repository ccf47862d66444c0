/*
 * Adapts the shared extraction steps to full visualization profiles, and it is the only subclass
 * here that supplies a version for the base class's relevance check. It reads the serialized
 * profile information from the "profileinfo" file in the extracted content and takes the version
 * of the library titled visuelembase. The consistency check covers the whole repository source
 * rather than just the new profile. Loading after extraction goes through the source's
 * after-extraction profile lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class ExtractionHelpVisuProfile : ExtractionHelpBase
    {
        internal ExtractionHelpVisuProfile(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(archiveItemId, stream, notifyHandler)
        {
        }

        protected override string DestinationFolder(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            return ArchiveCategoryUtils.ProfileFolder(src.RootFolder, name);
        }

        protected override string OverwriteMsgPattern
        {
            get
            {
                return Strings.ArchiveRepos_OverwritingExistingRepositoryProfile;
            }
        }

        protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            string[] consistencyErrors;
            // The name argument is unused: the check covers the entire source, so errors in other
            // profiles of the same source also block loading.
            if (!APEnvironment.VisualElementRepository.CheckConsistency(src.RootFolder, src.Name, out consistencyErrors))
            {
                return consistencyErrors;
            }
            // An empty list tells the base class that there are no errors, so it goes on to load
            // and commit.
            return new List<string>();
        }

        protected override bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion)
        {
            bool bSuccess = false;
            visuElemBaseVersion = new Version(0, 0, 0, 0);
            string stProfileInformationFilePath = Path.Combine(stExtractedContentFolder, @"profileinfo");
            // Without a profileinfo file no version is reported and the profile is installed
            // without a version check.
            if (AuthFile.Exists(stProfileInformationFilePath) == false)
            {
                return false;
            }
            using (AuthFileStream oStream = new AuthFileStream(stProfileInformationFilePath, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    // Any exception while loading or scanning is swallowed by the empty catch; the
                    // method then returns whatever had been found before the failure.
                    ProfileInformation profileInformation = LoadSaveHelper.LoadObject(oStream) as ProfileInformation;
                    if (profileInformation != null)
                    {
                        // The title match ignores case, and if several libraries match, the
                        // version of the last one wins.
                        foreach (IVisualizationLibrary lib in profileInformation.Libraries.Libraries)
                        {
                            if (@"visuelembase".Equals(lib.Title, StringComparison.OrdinalIgnoreCase))
                            {
                                bSuccess = true;
                                visuElemBaseVersion = lib.Version;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return bSuccess;
        }

        protected override IRepositoryItem FindExistingByName(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            IRepositoryProfile prof = ArchiveCategoryUtils.FindProfileByName(src, name);
            if (prof == null)
            {
                return null;
            }
            return new RepositoryItem(src, prof);
        }

        protected override void CreateAndLoadAfterExtraction(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            // The name is passed unchanged, unlike the extension helper, which splits it.
            src.GetVisualizationProfileAfterExtracting(name).AssureProfileLoaded(true);
        }
    }
}
