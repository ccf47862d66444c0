using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Checksum service for visualization client rebuild
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationInterfaceChecksumCalculator
    {
        /// <summary>
        /// Function to calculate checksums for a type node recursively based on the type and id.
        /// This function will include any additional referenced visualizations.
        /// For this reason the result is not the same as the already existing function with the VO as parameter
        /// </summary>
        /// <param name="node">VE type node</param>
        /// <returns>Calculated result</returns>    
        long CalculateChecksumFromNode(ITypeNode node);
        /// <summary>
        /// Function calculates the checksum of a single <see cref="IVisualObject">Visualization</see> object.
        /// </summary>
        /// <param name="vo"><see cref="IVisualObject">Visualization</see> object</param>
        /// <returns>Calculated checksum</returns>
        long CalculateVisualizationChecksum(IVisualObject vo);
    }
}
