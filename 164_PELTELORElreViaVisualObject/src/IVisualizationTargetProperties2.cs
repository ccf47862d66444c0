/*
 * Extends IVisualizationTargetProperties with a read-only provider of target constraints, so
 * implementers supply both providers.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface()]
    public interface IVisualizationTargetProperties2 : IVisualizationTargetProperties
    {
        IAvailableTargetConstraintsProvider AvailableTargetConstraints { get; }
    }
}
