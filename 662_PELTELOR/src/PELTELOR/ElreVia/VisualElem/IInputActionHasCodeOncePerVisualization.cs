using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface for input actions to generate input variables
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionHasCodeOncePerVisualization
    {
        /// <summary>
        /// Generates the Code once per visualization for the input action
        /// </summary>
        /// <returns>Code once per visualization for input</returns>
        string GenerateSTCodeOncePerVisu();
    }
}
