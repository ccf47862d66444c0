using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all input action expressions retrieved from the user's input.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationInputActionExprementContext : IVisualizationElementExprementContext
    {
        /// <summary>
        /// Number of Input event node
        /// </summary>
        int InputEventNr { get; }

        /// <summary>
        /// Number of Input action node
        /// </summary>
        int InputActionNr { get; }

        /// <summary>
        /// The snippet tag for this input action to generate code in
        /// </summary>
        byte SnippetTag { get; }
    }
}
