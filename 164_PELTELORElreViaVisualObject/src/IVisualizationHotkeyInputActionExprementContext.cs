using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all hotkey input action expressions retrieved from the user's input.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationHotkeyInputActionExprementContext : IVisualizationExprementContext
    {
        /// <summary>
        /// Id of the hotkey the VisuElement is assigned to
        /// </summary>
        Int64 HotkeyId { get; }
        /// <summary>
        /// The snippet tag for this input action to generate code in
        /// </summary>
        byte SnippetTag { get; }
    }
}
