/*
 * Extends the view settings with the visualization task's cycle time and priority, both integers.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface ITargetVisualizationViewSettings2 : ITargetVisualizationViewSettings
    {
        int VisuTaskCycleTime { get; set; }

        int VisuTaskPriority { get; set; }
    }
}
