/*
 * Declares the callbacks a curve settings view invokes on its listener, each passing one edited
 * value. Methods shared by several controls take an ECvControlPosition that names the control.
 * IsCursPresent is the one method that returns a value to the view.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    internal interface ICurveControlViewListener
    {
        void Initialize();
        /// <summary>
        /// Write-only, so the listener gets the node but has no getter to read it back.
        /// </summary>
        AbstractTreeTableNode TreeNode { set; }
        void LauchInputAssistant(IWin32Window owner, ECvControlPosition variable);
        //Changing data
        void VariableChanged(String variableName, ECvControlPosition variable);
        //----------ComboBox--------------------
        void AxisToUseChanged(String axisToUse);
        void XElementChanged(String element);
        void YElementChanged(String element);
        void ChartChanged(EXYCurveChartType chartType);
        void UseColor(bool status, ECvControlPosition control);
        void StyleColorChanged(INamedStyleColor colorStyle, ECvControlPosition control);
        void LineTypeChanged(EXYCurveLineType lineType, ECvControlPosition control);
        /// <summary>
        /// Line width travels as a byte, limiting it to 0 to 255.
        /// </summary>
        void LineWidthChanged(byte lineWidth, ECvControlPosition control);
        void LineStyleChanged(EPenStyle lineStyle, ECvControlPosition control);
        void PointTypeChanged(EXYPointType pointType, ECvControlPosition control);
        void ChartBarTypeChanged(EXYChartBarType barType);
        void FillingTypeChanged(EXYCurveFillingTypeDisplay fillTypes);
        bool IsCursPresent(); 
        void RefCurveChanged(String curveToUse);
        void ChartAreaFillAlphaColorChanged(int value);
        /// <summary>
        /// The fill's alpha and gradient arrive through separate methods from the fill type chosen
        /// in FillingTypeChanged.
        /// </summary>
        void ChartAreaFillGradientChanged(GradientView gradient);
    }
}
