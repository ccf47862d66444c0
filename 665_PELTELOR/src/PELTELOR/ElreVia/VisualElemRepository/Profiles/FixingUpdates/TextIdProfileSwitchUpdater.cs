/*
 * Forces a full element update on visualizations whose text IDs fail the check against the global
 * text list of the primary project. StartCheckForUpdate loads that text list for the run,
 * IsToUpdate uses it to select objects, Update refreshes every element of a selected object, and
 * EndCheckForUpdate releases the list.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class TextIdProfileSwitchUpdater : IOneTimeProfileSwitchUpdater
    {
        private ITextListObject _textList;

        #region IOneTimeProfileSwitchUpdater Member

        public void StartCheckForUpdate(int projectHandle)
        {
            // This method gets called with the source project handle. IsToUpdate gets called with the current object handle (=/= projecthandle due to side by side profile): but for both only active projects are get
            if ((APEnvironment.Engine.Projects.PrimaryProject != null) && (projectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                // Read once per run and shared by every IsToUpdate call until EndCheckForUpdate
                // clears it.
                _textList = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle,
                    Utilities.GlobalTextListGuid).Object;
            }
            else
            {
                // With no list loaded, IsToUpdate rejects every object in this run.
                _textList = null;
            }
        }

        public void Update(PELTELOR.ElreVia.VisualObject.IVisualObject vo)
        {
            (vo.VisualElemList as IVisualElemList2)
                .Update(PELTELOR.ElreVia.VisualElem.VisualUpdateFlags.UpdateAllElements);
        }

        public bool IsToUpdate(PELTELOR.ElreVia.VisualObject.IVisualObject vo)
        {
            // Objects for which this project-specific query returns true are never selected.
            if (PELTELOR.ElreVia.VisualElemRepository.Utilities
                .GetNoPoolObjectsProjectSpecific(vo.MetaObject.ProjectHandle, true))
            {
                return false;
            }
            if (_textList == null)
            {
                return false;
            }
            // An object is selected only when the check reports that not all of its text IDs are
            // OK against the loaded list.
            return !PELTELOR.ElreVia.VisualElemRepository.Utilities.AllTextIdsOkInVisualization(
                                        APEnvironment.ObjectMgr.GetMetaObjectStub(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid),
                                        _textList);
        }

        public void EndCheckForUpdate()
        {
            _textList = null;
        }

        public int Ordinal
        {
            get { return 10000; }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            //no profile depence
        }

        #endregion
    }

}
