/*
 * Defines numeric identifiers for background controls and the background kinds offered for
 * display, plus the Show callbacks a background model's listener receives. The enum members take
 * implicit values counting from 0, so their order is their number. Show methods that take a
 * collection supply the choices for a list, and those that take a single value set the current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Byte-backed, with members running from None = 0 to ZeroLS = 14. Inserting a member renumbers
    /// every later one for any code that casts or stores these values.
    /// </summary>
    public enum EBgControlPosition : byte
    {
        None,
        Update,
        Element,
        AutoUpdEnaVar,
        ImageID,
        CursorMainCol,
        CursorVariable,
        CursorSecondaryCol,
        ImageTrasparentCol,
        GridCol,
        ZeroCol,
        CursorMainLS,
        CursorSecondaryLS,
        GridLS,
        ZeroLS
    };
    /// <summary>
    /// Values run from NoBackground = 0 to Gradient = 4. EXYAxisBackgroundTypeDisplay uses the same
    /// names without FromStyle, so Gradient is 3 there and 4 here, and only the first three members
    /// agree by number.
    /// </summary>
    public enum EXYBackgroundTypeDisplay //Background Type for Display
    {
        NoBackground,
        DrawBackground,
        Image,
        FromStyle,
        Gradient
    };
}

namespace PELTELOR.ElreVia.VisualElem.XYChart.Background
{
    internal interface IBackgroundControlModelListener
    {
        //Initialization
        void InitializeISVariableSelection(EBgControlPosition varType, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback);
        //Data changed
        void ShowVariableName(String variableName, EBgControlPosition variable);
        /// <summary>
        /// Reports an error message against the control named by editPosition.
        /// </summary>
        void ShowError(EBgControlPosition editPosition, String stErrorMsg);
        void ShowUpdateType(EXYUpdateType type);
        void ShowBackgroundType(EXYBackgroundTypeDisplay type);
        /// <summary>
        /// Takes both a named style color and a plain int color.
        /// </summary>
        void ShowBackgroundColor(INamedStyleColor styleColor, int iColor);
        void ShowBackgroundAlphaColor(int iColor);
        //Changing ComboBox
        void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors);
        void ShowCursorTypes(ICollection<ECursorTypes> cursorTypes);
        void ShowGridTypes(ICollection<EGridTypes> gridTypes);
        void ShowLineStyles(ICollection<EPenStyle> lineStyles);
        void ShowLineWidths(ICollection<Byte> lineWidths);
        void ShowUpdateTypes(ICollection<EXYUpdateType> updateTypes);
        void ShowBackgroundTypes(ICollection<EXYBackgroundTypeDisplay> bgTypes);
        void ShowImageStyles(ICollection<EXYBackgroundImageStyle> imgStyles);
        void ShowZeroLineStyles(ICollection<EZeroLineTypes> zlStyles);
        void ShowBackgroundGradient(GradientView gradient);
        void ShowBackgroundImageStyle(EXYBackgroundImageStyle imageStyle);
        void ShowUseTransp(bool status);
        void ShowCursorType(ECursorTypes cursorType);
        void ShowLineStyle(EPenStyle lineStyle, EBgControlPosition control);
        /// <summary>
        /// The EBgControlPosition lets one method update any of the color fields, such as cursor,
        /// grid, zero-line or image transparency.
        /// </summary>
        void ShowSimpleColor(INamedStyleColor styleColor, int iColor, EBgControlPosition control);
        void ShowGridType(EGridTypes gridType);
        void ShowGridBack(bool status);
        void ShowZeroType(EZeroLineTypes zeroType);
        void ShowZeroLineWidth(Byte zeroWidth);
    }
}
