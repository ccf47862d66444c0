/*
 * Lets a project archive save and restore HTML5 controls from the primary project's visualization
 * repositories. GetArchiveItemIds builds one id per available control from the source name and a
 * "Name, Version (Company)" description. SaveArchiveItem zips that control's folder into the
 * stream. ExtractArchiveItem hands the stream to the HTML5 extraction helper, which prompts the
 * user, copies the files and refills the controls.
 */
using PELTELOR.ElreVia.ProjectArchive;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{60855DF1-2E82-48F5-87D5-FBF498AA2363}")]
    public class HTML5ControlsProjectArchiveCategory : IProjectArchiveCategory
    {
        public string Description
        {
            get
            {
                return Strings.HTML5ControlsArchiveReposProfile_Description;
            }
        }

        public string Name
        {
            get
            {
                return Strings.HTML5ControlsArchiveReposProfile_Name;
            }
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            ExtractionHelpVisuHTML5Control extract = new ExtractionHelpVisuHTML5Control(stArchiveItemId, stream, notifyHandler);
            // The return value comes from the helper: false only when the user declines
            // overwriting an existing control.
            return extract.Extract();
        }

        /// <summary>
        /// Extracting an item already refills the controls, so there is nothing left to do once all
        /// items are done.
        /// </summary>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            //intentionally empty
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);
            // Shows the "Name, Version (Company)" description stored in the id.
            return id.ProfileName;
        }

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            // Only the primary project gets items; another handle, or no primary project, yields
            // an empty list.
            if ((APEnvironment.Engine.Projects.PrimaryProject == null) ||
                (nProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                return new string[] { };
            }

            IEnumerable<IRepositoryContent2> availableHtml5Controls = VisualProfileManager.Singleton.AvailableHtml5Controls;
            if (availableHtml5Controls != null)
            {
                List<string> idList = new List<string>();
                foreach (IRepositoryContent2 content in availableHtml5Controls)
                {
                    foreach (IVisualElementIdentification id in content.Elements)
                    {
                        // Every element is cast to the HTML5 identification, so an element of
                        // another kind throws InvalidCastException.
                        IHtml5VisualElementIdentification html5Id = (IHtml5VisualElementIdentification)id;
                        string profileDescription = id.Name + ", " + html5Id.Version + " (" + html5Id.Company + ")";
                        ArchiveId archId = new ArchiveId(id.Source.Name, profileDescription);
                        idList.Add(archId.ArchiveItemId);
                    }
                }

                return idList.ToArray();
            }

            return new string[] { };
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);
            IRepositorySource source = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
            Debug.Assert(source != null);
            // The whole control folder is zipped into memory first and then written to the stream
            // in a single call.
            byte[] byContent = ArchiveCategoryUtils.CreateZippedFolderStructure(ArchiveCategoryUtils.HTML5ControlFolder(source.RootFolder, id.ProfileName));
            stream.Write(byContent, 0, byContent.Length);
        }

        public bool SelectByDefault
        {
            get { return true; }
        }
    }
}
