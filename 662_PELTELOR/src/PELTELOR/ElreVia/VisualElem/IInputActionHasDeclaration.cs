using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface for input actions generating declarations.
    /// Supported by input actions with additional code to be declared.
    /// (e.g. animation actions with variable declarations)
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionHasDeclaration
    {
        /// <summary>
        /// Generates additional declaration of an input action.
        /// </summary>
        /// <param name="elem">visual element</param>
        /// <returns>Additional declaration, an empty string or null when not supported.</returns>
        string GenerateDeclarationSnippet(IVisualElem elem);
    }
}
