using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Service providing information about the visualization instantiation
    /// </summary>        
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationInformation3 : IVisualizationClientInstantiationInformation2
    {
        /// <summary>
        /// Returns true if Login_Visu.vis is referenced by the given visualization client
        /// </summary>
        bool UserManagementDialogsReferenced(int nProjectHandle, System.Guid gdVisualizationClient);
    }
}
