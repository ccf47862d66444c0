/*
 * Adapts the shared extraction steps to repository extensions. Lookup, destination and consistency
 * check all use the extension folder under the source root, and no version check is done. After
 * the files are copied, the archive name is split into name, version and company to fetch and load
 * the profile.
 */
using PELTELOR.ElreVia.ProjectArchive;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class ExtractionHelpVisuExtension : ExtractionHelpBase
    {

        internal ExtractionHelpVisuExtension(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(archiveItemId, stream, notifyHandler)
        {
        }

        protected override string DestinationFolder(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            // The same folder is used later by ConsistencyCheck, so the check runs on exactly the
            // files just copied.
            return ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, name);
        }

        protected override string OverwriteMsgPattern
        {
            get
            {
                return Strings.Package_OverwritingExistingRepositoryExtension;
            }
        }

        protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            List<string> consistencyErrors = new List<string>();
            string folder = ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, name);
            var consistencyChecker = new FileSystemRepositoryProfileConsistencyChecker(src.RootFolder, name, false, true);
            consistencyChecker.CheckConsistency(folder, consistencyErrors, false);
            return consistencyErrors;
        }

        protected override bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion)
        {
            // Always false, so the base class never skips an extension because of its version.
            visuElemBaseVersion = new Version(0, 0, 0, 0);
            return false;
        }

        protected override IRepositoryItem FindExistingByName(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            IRepositoryProfile prof = ArchiveCategoryUtils.FindExtensionByName(src, name);
            if (prof == null)
            {
                return null;
            }
            // A found extension profile is wrapped so the base class can delete it before
            // overwriting.
            return new RepositoryItem(src, prof);
        }

        protected override void CreateAndLoadAfterExtraction(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            string[] s = name.Split(new Char[]{',','(',')'});
            // The arguments are passed in the order name, company, version, and true is passed as
            // the second argument.
            src.GetVisualizationProfile(s[0].Trim(), true, s[2].Trim(), s[1].Trim()).AssureProfileLoaded(true);
        }
    }
}
