using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Each value names one editable control on the axis page, so model and view can route a change
    /// or an error to the right control. The byte base keeps every value in 0..255.
    /// </summary>
    public enum EAxControlPosition : byte
    {
        /// <summary>
        /// None is the default value of the enum, so an unset control position reads as None.
        /// </summary>
        None,
        Position, //X position (Bottom axis), Y position (Left axis)
        Min, //axis min value (if autoscale is FALSE)
        Max, //axis max value (if autoscale is FALSE)
        AxisVariable, //axis variable can differ from the X/Y variable of some Curves
        AxisCol, //axis scale color
        OptDispNum, //numbers positioned along the axis
        OptDispMin, //additional scale graduation at the starting of the axis
        OptDispMax, //additional scale graduation at the end of the axis
        OptDispMid, //additional scale graduation at the center of the axis
        OptOverW, //mirror axis display
        OptDispRuler, //axis line
        OptNoExtraSpace, //don't reserve margin within the axis labels
        OptNoAxesOverlapOnOrigin, //prevent X and Y axes from overlapping when origin is displayed within chart view
        /// <summary>
        /// From here on the values cover image, label, level line and number formatting controls,
        /// not the axis options above.
        /// </summary>
        ImageID, 
        ImageTrasparentCol,
        LabelID,
        LabelCol,
        LabelRotation,
        LabelFont,
        LvLLineStyle,
        LvLLineValue,
        LvLLineColor,
        LvLLabelID,
        LvLLabelCol,
        LvLLabelRotation,
        LvLLabelFont,
        RotAngle,
        TLNumRep,
        FormatStr,
        TwoLineLabels,
        FormatStrTL
    };
    /// <summary>
    /// Only 0, 90 and 270 degree label rotations are offered.
    /// </summary>
    public enum EAxLabelRotation
    {
        Rot_0,
        Rot_90,
        Rot_270
    };
    /// <summary>
    /// Display-side axis background choice. It is separate from the background page's list, which
    /// also has FromStyle.
    /// </summary>
    public enum EXYAxisBackgroundTypeDisplay //Background Type for Display
    {
        NoBackground,
        DrawBackground,
        Image,
        Gradient
    };
}

namespace PELTELOR.ElreVia.VisualElem.XYChart.Axis
{
    /// <summary>
    /// Model-to-view callbacks for the axis page. The model pushes lists first to fill the combo
    /// boxes, then single values to select inside them.
    /// </summary>
    internal interface IAxisControlModelListener
    {
        //Initialization
        void InitializeISVariableSelection(EAxControlPosition controlPosition, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback);
        //Changing ComboBox
        void ShowLineStyles(ICollection<EPenStyle> lineStyles);
        /// <summary>
        /// Line widths are bytes, so 0..255 is the widest range any view can receive.
        /// </summary>
        void ShowLineWidths(ICollection<Byte> lineWidths);
        void ShowAxisPositions(ICollection<EXYAxisPosition> axisPos);
        void ShowBackgroundTypes(ICollection<EXYAxisBackgroundTypeDisplay> bgTypes);
        void ShowLabelRotations(ICollection<EAxLabelRotation> lbRot);
        void ShowLvLLabelPositions(ICollection<EXYLvLLabelPosition> lbPos);
        //Changing data
        //------------------To ComboBox------------------
        void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);
        void ShowStyleFonts(ICollection<IVisualizationStyleEntry> styleFonts);
        void ShowAxisPosition(EXYAxisPosition axisPosition);
        void ShowBackgroundType(EXYAxisBackgroundTypeDisplay type);
        void ShowLineStyle(EPenStyle lineStyle, EAxControlPosition control);
        /// <summary>
        /// The rotation comes as an int, not as EAxLabelRotation, so the view maps the number to
        /// its own selection.
        /// </summary>
        void ShowLabelRotation(int value, EAxControlPosition control);
        void ShowBackgroundImageStyle(EXYBackgroundImageStyle imageStyle);
        //-------------Checkbox and numericalUpdown-------------
        void ShowAutoscale(bool status);
        void ShowBackgroundAlphaColor(int iColor);
        void ShowOption(bool status, EAxControlPosition control);
        /// <summary>
        /// This hides or shows an option control, while ShowOption sets its checked state.
        /// </summary>
        void SetOptionVisible(bool status, EAxControlPosition control);
        void ShowUseColor(bool status, EAxControlPosition control);
        void ShowLevelLineNumber(int value);
        void ShowLevelLineWidth(Byte width);
        void ShowLevelLabelPos(EXYLvLLabelPosition position);
        //-------------------Color and strings-------------------
        void ShowSimpleColor(INamedStyleColor styleColor, int iColor, EAxControlPosition control);
        void ShowBackgroundColor(INamedStyleColor styleColor, int iColor);
        void ShowBackgroundGradient(GradientView gradient);
        void ShowSimpleFont(INamedFontDescription fontStyle, EAxControlPosition control);
        void ShowVariableName(string variableName, EAxControlPosition variable);
        /// <summary>
        /// The error goes to the control named by controlPosition so the message appears next to
        /// the failing input.
        /// </summary>
        void ShowError(EAxControlPosition controlPosition, string stErrorMsg);
        void ShowLevelLineValue(string value);
        void ShowNumRotAngle(string value);
        void ShowRotAligned(bool value);
        void ShowTwoLineLabels(bool twoLineLabels);
        void ShowTextList(List<string> list);

    }
}
