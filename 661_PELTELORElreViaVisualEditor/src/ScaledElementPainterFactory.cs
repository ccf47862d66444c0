/*
 * Picks the scaled painter for an element: a frame content painter for top-level painting or for
 * frames that contain visualizations, a group content painter for groups, and null for any other
 * element.
 */
using PELTELOR.ElreVia.VisualElem;
using System.Drawing;
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal static class ScaledElementPainterFactory
    {
        public static ScaledPainter Create(OfflineRenderer renderer, TransformationHelper transform, IVisualElem elem, bool toplevelScaledPainting, Rectangle displayRect)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");
            if (renderer == null)
                throw new ArgumentNullException("renderer");

            // This test comes first, so with top-level painting even a group element gets a frame
            // content painter.
            if (toplevelScaledPainting || (elem.IsFrame && elem.FrameInformation.ContainedVisualizations.Length > 0))
            {
                int projectHandle = renderer.ProjectHandle;
                Guid chartGuid = renderer.ObjectGuid;
                return new FrameContentPainter(renderer, transform, elem, projectHandle, chartGuid, renderer.RootVisuParentObjectGuid, toplevelScaledPainting, displayRect);
            }
            else if (Utilities.IsGroupElement(elem))
                return new GroupContentPainter(renderer, transform, elem);
            else
                return null;
        }
    }
}
