using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface for input actions generating structured variabels (declaration).
    /// Supported by input actions with additional variables to be declared.
    /// (e.g. animation actions)
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionHasDeclaration2
    {
        /// <summary>
        /// Generates necessary variables of an input action.
        /// </summary>
        /// <param name="elem">visual element</param>
        /// <returns>Additional declaration, an empty string or null when not supported.</returns>
        IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem);
    }
}
