/*
 * Adapts the shared extraction steps to HTML5 controls. Lookup, destination and consistency check
 * all use the HTML5 control folder under the source root, and no version check is done. After a
 * successful copy, the repository's whole HTML5 control list is refilled rather than one control
 * being loaded.
 */
using PELTELOR.ElreVia.ProjectArchive;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class ExtractionHelpVisuHTML5Control : ExtractionHelpBase
    {
        internal ExtractionHelpVisuHTML5Control(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
            : base(archiveItemId, stream, notifyHandler)
        {
        }

        protected override string DestinationFolder(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            return ArchiveCategoryUtils.HTML5ControlFolder(src.RootFolder, name);
        }

        protected override string OverwriteMsgPattern
        {
            get
            {
                return Strings.Package_OverwritingExistingRepositoryHTML5Control;
            }
        }

        protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            List<string> consistencyErrors = new List<string>();
            // This matches DestinationFolder, so the checker inspects the files that were just
            // copied.
            string folder = ArchiveCategoryUtils.HTML5ControlFolder(src.RootFolder, name);
            var consistencyChecker = new FileSystemRepositoryProfileConsistencyChecker(src.RootFolder, name, false, true);
            consistencyChecker.CheckConsistency(folder, consistencyErrors, false);
            return consistencyErrors;
        }

        protected override bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion)
        {
            // Always false, so HTML5 controls are never skipped because of their version.
            visuElemBaseVersion = new Version(0, 0, 0, 0);
            return false;
        }

        protected override IRepositoryItem FindExistingByName(RepositorySource src, string name)
        {
            Debug.Assert(src != null, @"src != null");
            Debug.Assert(name != null, @"name != null");

            IVisualElementIdentification elem = ArchiveCategoryUtils.FindHTML5ControlByName(src, name);
            if (elem == null)
            {
                return null;
            }
            // The found element must be an HTML5 identification; any other kind throws
            // InvalidCastException here.
            return new RepositoryItem(src, (IHtml5VisualElementIdentification)elem);
        }

        protected override void CreateAndLoadAfterExtraction(RepositorySource src, string name)
        {
            // Source and name are ignored, because refilling picks up every control, including the
            // new one.
            APEnvironment.VisualElementRepository.RefillHtml5Controls();
        }
    }
}
