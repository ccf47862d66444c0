/*
 * Declares delegate types that assign one value into a chart property packet, axis, curve,
 * gradient or level line. Each takes the value as object, so converting it to the target
 * property's type is left to the method bound to the delegate.
 */
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.XYChart.Axis;
using PELTELOR.ElreVia.VisualElem.XYChart.Background;
using PELTELOR.ElreVia.VisualElem.XYChart.Curve;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
    internal delegate void AssignBGDelegate(IXYChartPropertiesPacket packet, object value);
    internal delegate void AssignAXDelegate(IXYChartPropertiesAxis packet, object value);
    internal delegate void AssignCVDelegate(IXYChartPropertiesCurve packet, object value);
    internal delegate void AssignGDDelegate(IXYGradientViewEx gradient, object value);
    internal delegate void AssignLLDelegate(IXYChartPropertiesLevelLine levelLine, object value);
    /// <summary>
    /// Adds an index and a pair of left and right diff nodes to the packet-and-value shape of
    /// AssignBGDelegate.
    /// </summary>
    internal delegate void AssignLRNodesDelegate(IXYChartPropertiesPacket packet, object value, int index, IDiffGenericNodePair LeftRightNodes);
}
