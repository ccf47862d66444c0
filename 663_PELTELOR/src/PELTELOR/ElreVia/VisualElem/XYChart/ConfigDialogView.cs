/*
 * Declares the node actions of the chart configuration tree and the callbacks its dialog view
 * invokes. These cover node selection, the eight node actions, OK, and lookups of available axes,
 * curves and nodes by index.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Members take values 0 to 7 in order, one for each node action method of
    /// IXYChartConfigDialogViewListener. SetActivity in the dialog model listener pairs one of them
    /// with a status flag.
    /// </summary>
    public enum EnumActivities
    {
        AddNode,
        DeleteNode,
        DuplicateNode,
        MoveUpNode,
        MoveDwNode,
        CutNode,
        CopyNode,
        PasteNode
    }
    internal interface IXYChartConfigDialogViewListener
    {
        void Initialize();
        //User interface
        void NodeSelected(AbstractTreeTableNode node);
        //Node's popup menu activities
        void AddNode();
        void DeleteNode();
        void DuplicateNode();
        void MoveUpNode();
        void MoveDwNode();
        void CutNode();
        void CopyNode();
        void PasteNode();
        IXYChartPropertiesPacket GetModifiedPackage();
        bool OkBtn();
        ICollection<IAxisAvailable> GetAxesAvailable();
        ICollection<ICurveAvailable> GetCurvesAvailable();
        AbstractTreeTableNode GetCurveNodeByIndex(int index);
        bool IsCursPresent();
        void AxisPositionChanged();
        void AxisColorChanged();
        void CurveColorChanged();
        void AxisOptNoAxesOverlapOnOrigin(bool status);//Set value of others axis checkBox
        void ErrorHasBeenShown();
        void TreatErrorsAsWarnings(bool enable);
    }
    /// <summary>
    /// Adds a lookup of an axis node by index, matching GetCurveNodeByIndex for curves.
    /// </summary>
    internal interface IXYChartConfigDialogViewListener2 : IXYChartConfigDialogViewListener
    {
        AbstractTreeTableNode GetAxisNodeByIndex(int index);
    }
}
