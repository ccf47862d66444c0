using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Service providing information about the visualization instantiation
    /// </summary>        
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationInformation2 : IVisualizationClientInstantiationInformation
    {
        /// <summary>
        /// Returns true if the definition file of Visu_Input_Dialog.fb is referenced by the given visualization client
        /// </summary>
        bool StandardInputDialogsReferenced(int nProjectHandle, System.Guid gdVisualizationClient);
    }
}
