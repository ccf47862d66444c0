/*
 * Adds a flag for filling the background to the target visualization view settings.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface ITargetVisualizationViewSettings5 : ITargetVisualizationViewSettings4
    {
        Boolean FillBackground { get; set; }
    }
}
