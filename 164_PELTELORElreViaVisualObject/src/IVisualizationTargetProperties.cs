/*
 * Exposes one read-only property, the provider of available hotkeys.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface()]
    public interface IVisualizationTargetProperties
    {
        IAvailableHotkeysProvider AvailableHotkeys { get; }
    }
}
