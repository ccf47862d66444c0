/*
 * Archive category for the visualization profile active in the primary project, yielding at most
 * one item. The id pairs the profile's source name with its name. Saving zips the profile's folder
 * under the source's profiles folder, and ExtractionHelpVisuProfile does the extraction. Items are
 * not selected by default.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{56038349-74C1-4c08-A43A-78A2533B3E5E}")]
    public class ProjectArchiveCategory : IProjectArchiveCategory
    {
        #region IProjectArchiveCategory

        public string Description
        {
            get { return Strings.ArchiveReposProfile_Description; }
        }

        public string Name
        {
            get { return Strings.ArchiveReposProfile_Name; }
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, System.IO.Stream stream,
                                       IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            ExtractionHelpVisuProfile extr = new ExtractionHelpVisuProfile(stArchiveItemId, stream, notifyHandler);

            return extr.Extract();
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            ArchiveId arId = new ArchiveId(stArchiveItemId);

            return arId.ProfileName;
        }

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            // Only the primary project yields items; any other handle, or no primary project,
            // gives an empty list.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || nProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                return new string[] { };
            }

            // When no profile is active this is null, and nothing is archived.
            VisualElemRepository.Profiles.VisualizationProfile profile = Profiles.VisualProfileManager.Singleton.ActiveProfileNoAutomaticAssign;
            if (profile != null)
            {
                ArchiveId arId = new ArchiveId(profile.ContainingSource.Name, profile.Name);

                return new string[] { arId.ArchiveItemId };
            }
            else
            {
                return new string[] { };
            }
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, System.IO.Stream stream)
        {
            ArchiveId arId = new ArchiveId(stArchiveItemId);
            IRepositorySource reposSource = ArchiveCategoryUtils.GetSourceByName(arId.RepositoryName);
            System.Diagnostics.Debug.Assert(reposSource != null);

            // Same steps as in the extensions category, but through ProfileFolder; the
            // Debug.Assert above checks the source only in debug builds.
            byte[] data = ArchiveCategoryUtils.CreateZippedFolderStructure(ArchiveCategoryUtils.ProfileFolder(reposSource.RootFolder, arId.ProfileName));
            stream.Write(data, 0, data.Length);
        }

        public bool SelectByDefault
        {
            get { return false; }
        }
        #endregion
    }
}
