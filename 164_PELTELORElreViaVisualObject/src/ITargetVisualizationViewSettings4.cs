/*
 * Adds an isotropic scale type flag to the target visualization view settings.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface ITargetVisualizationViewSettings4 : ITargetVisualizationViewSettings3
    {
        Boolean ScaleTypeIsotropic { get; set; }
    }

}
