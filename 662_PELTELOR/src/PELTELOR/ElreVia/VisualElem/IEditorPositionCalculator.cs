using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Defines the methods which <see cref="VisualElemEnum.InteractiveVariable"/>
    /// must support to determine the position in a variable.
    /// </summary>
    [ReleasedInterface]
    public interface IEditorPositionCalculator
    {
        /// <summary>
        /// Determines the current position of the given variable.
        /// The result will be saved in the given parameter <paramref name="position"/>.
        /// </summary>
        /// <param name="position">Position to determine.</param>
        /// <param name="iVariableIndex">Given variable index.</param>
        /// <returns>Position within that variable.</returns>
        EEditorPosition DetermineEditorPosition(EEditorPosition position, out int iVariableIndex);

        /// <summary>
        /// Calculates the new current position depending on the given position <paramref name="editorPosition"/>
        /// and the given variable <paramref name="iVariableIndex"/>.
        /// </summary>
        /// <param name="editorPosition">Parametrized position.</param>
        /// <param name="iVariableIndex">Variable index to calculate new position for.</param>
        /// <returns>Position within that variable.</returns>
        EEditorPosition CalculateEditorPosition(EEditorPosition editorPosition,  int iVariableIndex);
    }
}
