namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// Which part of the project a profile switch updater handles.
    /// </summary>
    public enum ProfileSwitchUpdaterType
    {
        UpdateVisualization = 0,
        UpdateLibraries = 1,
        // The name the profile switch update information reads.
        UpdateVisualizations = UpdateVisualization
    }
}
