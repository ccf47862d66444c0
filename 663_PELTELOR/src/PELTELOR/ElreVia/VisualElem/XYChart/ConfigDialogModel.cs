using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.XYChart.Axis;
using PELTELOR.ElreVia.VisualElem.XYChart.Curve;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Model-to-dialog callbacks. SetActivity enables or disables node menu actions, and
    /// GetAxesAvailable and GetCurvesAvailable supply the names for the curve combo boxes.
    /// </summary>
    internal interface IXYChartConfigDialogModelListener
    {
        void SetTableModel(AbstractTreeTableModel tableModel);
        void SelecNode(AbstractTreeTableNode selectedNode);
        void SetActivity(EnumActivities activity, bool status);
        void UpdateSelectionPage();
        ICollection<IAxisAvailable> GetAxesAvailable();
        ICollection<ICurveAvailable> GetCurvesAvailable();
        bool IsCursPresent();
        void AxisPositionChanged();
        /// <summary>
        /// This is raised after an axis color change so the dialog can recheck all axis colors.
        /// </summary>
        void AxisColorChanged();//Check the axes color
        void CurveColorChanged();//Check the curves color
        /// <summary>
        /// The same flag is mirrored to the other axes.
        /// </summary>
        void AxisOptNoAxesOverlapOnOrigin(bool status);
        void ErrorHasBeenShown();
    }
    /// <summary>
    /// The name is writable so an axis entry can follow a rename.
    /// </summary>
    public interface IAxisAvailable
    {
        string AxisName {get; set;}
    }
    public interface ICurveAvailable
    {
        string CurveName { get; set; }
    }
    /// <summary>An axis a curve can be plotted against, as the dialog's controller lists them.</summary>
    public class AxisAvailable : IAxisAvailable
    {
        public string AxisName { get; set; }
    }
    /// <summary>A curve of the chart, as the dialog's controller lists them.</summary>
    public class CurveAvailable : ICurveAvailable
    {
        public string CurveName { get; set; }
    }
}
