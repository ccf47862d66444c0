/*
 * Archive category that stores the visualization extensions active in the primary project, one
 * archive item per extension. Each item id combines the extension's source name and display name
 * through ArchiveId. Saving zips that extension's folder from its source, and extraction is left
 * to ExtractionHelpVisuExtension. Items are selected by default.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{A232FB49-D4E0-4e3a-B21B-08A5526A6688}")]
    public class ExtensionsProjectArchiveCategory : IProjectArchiveCategory
    {
        #region IProjectArchiveCategory

        public string Description
        {
            get { return Strings.ExtensionsArchiveReposProfile_Description; }
        }

        public string Name
        {
            get { return Strings.ExtensionsArchiveReposProfile_Name; }
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, System.IO.Stream stream,
                                       IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            ExtractionHelpVisuExtension extr = new ExtractionHelpVisuExtension(stArchiveItemId, stream, notifyHandler);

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
            // Only the primary project yields items; any other handle, or no primary project at
            // all, gives an empty list.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || nProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                return new string[] { };
            }

            IVisualizationProfile[] profiles = VisualProfileManager.Singleton.ActiveExtensions;
            if (profiles != null && profiles.Length != 0)
            {
                List<string> ids = new List<string>();
                // The foreach casts each profile to VisualizationExtension, so any other profile
                // type throws InvalidCastException.
                foreach (VisualizationExtension profile in profiles)
                {
                    ArchiveId arId = new ArchiveId(profile.ContainingSource.Name, profile.DisplayName);
                    ids.Add(arId.ArchiveItemId);
                }

                return ids.ToArray();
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
            // Debug.Assert is active only in debug builds; in other builds an unknown repository
            // name fails at RootFolder with NullReferenceException.
            System.Diagnostics.Debug.Assert(reposSource != null);

            byte[] data = ArchiveCategoryUtils.CreateZippedFolderStructure(ArchiveCategoryUtils.ExtensionFolder(reposSource.RootFolder, arId.ProfileName));
            stream.Write(data, 0, data.Length);
        }

        public bool SelectByDefault
        {
            get { return true; }
        }
        #endregion
    }
}
