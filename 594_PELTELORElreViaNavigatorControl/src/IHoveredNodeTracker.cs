/*
 * Tracks the hovered tree-table node; its setter returns a bool result.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.NavigatorControl
{
    internal interface IHoveredNodeTracker
    {
        ITreeTableNode HoveredNode { get; }

        bool SetHoveredNode(ITreeTableNode hoveredNode);
    }
}
