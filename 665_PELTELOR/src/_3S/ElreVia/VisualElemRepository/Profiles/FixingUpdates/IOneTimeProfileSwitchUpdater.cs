/*
 * Declares start and end checks keyed by a project handle, a per-object test and update, an
 * integer Ordinal, and setting the old and new profiles.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal interface IOneTimeProfileSwitchUpdater
    {
        void StartCheckForUpdate(int projectHandle);
        void EndCheckForUpdate();
        void Update(IVisualObject vo);
        bool IsToUpdate(IVisualObject vo);
        int Ordinal { get; }
        void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile);
    }
}
