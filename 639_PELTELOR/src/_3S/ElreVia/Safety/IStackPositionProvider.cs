using System.Diagnostics.CodeAnalysis;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Interface to determine compilable stack position from persistent position-id
    /// </summary>
    public interface IStackPositionProvider
    {
        /// <summary>
        /// compute netwwork index, based on (ST) expression and position id
        /// </summary>
        /// <param name="positionId">position id</param>
        /// <param name="opExpression">expression</param>
        /// <returns>NW-index</returns>
        int GetNetworkIndex(long positionId, string opExpression);

        /// <summary>
        /// compute stack position, based on (ST) expression and position id
        /// </summary>
        /// <param name="positionId">position id</param>
        /// <param name="opExpression">expression</param>
        /// <returns>stack position</returns>
        int GetStackPosition(long positionId, string opExpression);
    }
}
