using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [ReleasedInterface]
    public interface IProfileInformation
    {
        /// <summary>
        /// Interface version used by IVisualizationProfile3.IsInterfaceVersionCompatible.
        /// </summary>
        IVersionInfo InterfaceVersionInfo{ get; }
		IVersionInfo LanguageModelVersionInfo{ get; }

    }

    [ReleasedInterface]
    public interface IProfileInformation2 : IProfileInformation {
        /// <summary>Gets a value indicating if libraries shall be loaded into the project or not.
        /// </summary>
        bool LoadLibrariesIntoProject { get; }
    }
}
