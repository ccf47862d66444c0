/*
 * Defines numeric identifiers for the controls of a curve editor and the fill kinds offered for
 * display, plus the callbacks a curve model's listener receives. Show methods that take a
 * collection supply the choices for a list, and single-value ones set the current selection.
 * ShowError and TreatErrorsAsWarnings carry error reporting, and ShowVariableName also passes the
 * element list and the selected element for a variable field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IECTextEditor;


namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Byte-backed, with implicit values from None = 0 to RefCurveColor = 18. Inserting a member
    /// renumbers every later one for code that casts or stores these values.
    /// </summary>
    public enum ECvControlPosition : byte
    {
        None,
        AxisToUse,
        DataXVariable,
        DataYVariable,
        DataIxMinValue,
        DataIxMaxValue,
        ChartLineColor,
        ChartLineType,
        ChartLineWidth,
        ChartLineStyle,
        ChartPointType,
        ChartBarColorMain,
        ChartBarColorAlt,
        ChartBarColorBorder,
        ChartAreaFillColor,
        CursorVariable,
        CurveVariable,
        RefCurveToUse,
        RefCurveColor
    };
    /// <summary>
    /// Explicitly int-backed, with NoBackground = 0, DrawBackground = 1 and Gradient = 2. The two
    /// background enums use the same names, but Gradient is 3 or 4 there, so only the first two
    /// members agree by number.
    /// </summary>
    public enum EXYCurveFillingTypeDisplay: int //Curve Filling Type for Display
    {
        NoBackground,
        DrawBackground,
        Gradient
    };
}

namespace PELTELOR.ElreVia.VisualElem.XYChart.Curve
{
    internal interface ICurveControlModelListener
    {
        //Initialization
        void InitializeISVariableSelection(ECvControlPosition varType, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback);
        //Changing ComboBox
        void ShowAvailAxes(ICollection<IAxisAvailable> availAxes);
        /// <summary>
        /// Supplies the curves that can be chosen, while ShowRefCurveToUse sets the chosen one by
        /// name.
        /// </summary>
        void ShowAvailCurves(ICollection<ICurveAvailable> availCurves);
        //Changing data 
        void ShowVariableName(String variableName, ArrayList elements, String elementSelected, ECvControlPosition position);
        //----------------To ComboBox-------------------------
        void ShowAxisToUse(String axisToUse);
        void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);
        void ShowLineTypes(ICollection<EXYCurveLineType> lineTypes);
        void ShowChartType(EXYCurveChartType chartType);
        void ShowLineType(EXYCurveLineType lineType, ECvControlPosition control);
        void ShowLineWidths(ICollection<Byte> lineWidths);
        void ShowLineStyles(ICollection<EPenStyle> lineStyles);
        void ShowPointTypes(ICollection<EXYPointType> pointTypes);
        void ShowChartTypes(ICollection<EXYCurveChartType> chartTytes);
        void ShowChartBarTypes(ICollection<EXYChartBarType> chartBarTytes);
        void ShowFillingTypes(ICollection<EXYCurveFillingTypeDisplay> chartAreaFillTypes);
        //----------------Checkbox-----------------------------
        void ShowUseColor(bool status, ECvControlPosition control);
        //----------------Colors color-------------------------
        void ShowSimpleColor(INamedStyleColor styleColor, int iColor, ECvControlPosition control);
        //----------------strings------------------------------
        void ShowLineWidth(byte lineWidth, ECvControlPosition control);
        void ShowLineStyle(EPenStyle lineStyle, ECvControlPosition control);
        //----------------CombBox------------------------------
        void ShowPointType(EXYPointType pointType, ECvControlPosition control);
        void ShowChartBarType(EXYChartBarType barType);
        void ShowFillingType(EXYCurveFillingTypeDisplay fillType);
        /// <summary>
        /// Reports an error message against the control named by controlPosition.
        /// </summary>
        void ShowError(ECvControlPosition controlPosition, String stErrorMsg);
        void ShowRefCurveToUse(String curveToUse);
        /// <summary>
        /// Has the same signature as TreatErrorsAsWarnings in the config dialog view listener.
        /// </summary>
        void TreatErrorsAsWarnings(bool enable);
        void ShowChartAreaFillAlphaColor(int value);
        void ShowChartAreaFillGradient(GradientView gradient);
    }
}
