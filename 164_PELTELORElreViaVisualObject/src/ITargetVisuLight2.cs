/*
 * Adds target fonts, a display size and a flag for an active restriction provider to the target
 * visu light queries.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface ITargetVisuLight2 : ITargetVisuLight
    {
        IVisualTargetFonts TargetFonts { get; }

        Size DisplaySize { get; }

        bool ActiveRestrictionProvider { get; }
    }
}
