/*
 * Callbacks the variable settings model uses to update its view. It enables, shows or flags
 * controls by EditorPosition and sets up variable input assistance. It shows the variable and
 * visibility variable, graph and fill colors, line and point styles, min and max warning limits,
 * the description and attached y-axis, the curve type, area filling and the record condition.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyView; 

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Interface to AppearanceSettingsControl. Will be invoked from AppearanceSettingsControlModel.
    /// </summary>
    interface IVariableSettingsControlModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);
        void SetVisible(EditorPosition editorPosition, bool bVisible);
        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        void InitializeVariableSelection(IInputAssistantCategory[] inputAssistantCategories,
            IntelliSenseItemsCallback callback);

        void ShowVariable(string stVariable);
        void ShowVisibilityVariable(string stVariable);

        void ShowSignal(Common.ESignal eSignal);
        /// <summary>
        /// Each color arrives as a named style color together with a raw integer color, and the
        /// same pair is used for the fill and warning colors.
        /// </summary>
        void ShowGraphColor(INamedStyleColor styleColor, int iColor);
        void ShowFillColor(INamedStyleColor styleColor, int iColor);

        void ShowLineTypes(ICollection<ELineType> lineTypes);
        void ShowLineType(ELineType eLineType);

        void ShowLineWidths(ICollection<byte> lineWidths);
        void ShowLineWidth(byte byLineWidth);

        void ShowLineStyles(ICollection<EPenStyle> lineStyles);
        void ShowLineStyle(EPenStyle ePenStyle);

        /// <summary>
        /// Point types are given as EPointTypeDisplay, whose numbering differs from EPointType:
        /// None is 0 here but 2 there, and Dot is 1 here but 0 there, so casting one enum to the
        /// other by value gives the wrong point type.
        /// </summary>
        void ShowPointTypes(ICollection<EPointTypeDisplay> pointTypes);
        void ShowPointType(EPointTypeDisplay ePointType);
        
        /// <summary>
        /// Each warning limit is shown as an on/off option, the limit as text, and a color.
        /// </summary>
        void ShowActivateMinWarningOption(bool bActiveWarning);
        void ShowLowerLimit(string stLimit);
        void ShowMinWarningColor(INamedStyleColor styleColor, int iColor);

        void ShowActivateMaxWarningOption(bool bActiveWarning);
        void ShowUpperLimit(string stLimit);
        void ShowMaxWarningColor(INamedStyleColor styleColor, int iColor);

        void ShowStyleColors(ICollection<VisualStyles.IVisualizationStyleEntry> styleColors);

        void ShowDisplayVariableName(bool bDisplayVariableName);
        void ShowDescription(string stDescription);

        /// <summary>
        /// The y-axes are listed by description text, and the attached axis is named by the same
        /// kind of description string.
        /// </summary>
        void ShowYAxesDescriptions(ICollection<string> descriptions);
        void ShowAttacedYAxis(string stYAxisDescription);

        void ShowCurveTypes(ICollection<ECurveType> curveTytes);
        void ShowCurveType(ECurveType curveType);

        void ShowFillingType(EFillingType fillType);
        /// <summary>
        /// Update the view with the status of the Color/Gradient option buttons
        /// </summary>
        /// <param name="status"><c>true</c> to use color</param>
        void ShowUseColor(bool status);
        /// <summary>
        /// Update the view with the color/alpha value of the curve area filling
        /// </summary>
        /// <param name="value"> color/alpha integer value </param>
        void ShowCurveAreaFillAlphaColor(int value);
        void ShowCurveAreaFillGradient(GradientView gradient);
        void ShowRecordCondition(string stVariable);
    }
}
