/*
 * Adds the client operation type, a default input setting value, to the view settings.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", "3.4.0.0", "3.4.0.10")]
    public interface ITargetVisualizationViewSettings3 : ITargetVisualizationViewSettings2
    {
        eDefaultInputSetting ClientOperationType { get; set; }
    }
}
