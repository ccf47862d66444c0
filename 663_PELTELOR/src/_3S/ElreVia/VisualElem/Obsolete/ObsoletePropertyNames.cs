/*
 * Translates identifier strings into readable property labels through one case-insensitive lookup
 * table, filled once when the shared Singleton instance is created. The private constructor loads
 * every pair, and the read-only indexer is the only way to query the table. Names that are null,
 * empty or absent come back unchanged, so callers can pass any name through it. Several
 * identifiers map to the same label, so the table only works in one direction, from identifier to
 * label.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.Obsolete
{
  /// <summary>
  /// The private constructor and the Singleton field make Singleton the only instance, created by
  /// the static initializer before the type is first used.
  /// </summary>
  class ObsoletePropertyNames
  {
    /// <summary>
    /// Instance field initializers run before this body, so _dicPropertyNames already exists when
    /// the first Add runs. Dictionary.Add throws on a key that is already present, and the comparer
    /// treats keys that differ only in case as equal. Every new key must therefore be unique
    /// ignoring case; otherwise creating Singleton fails and the type cannot be used at all.
    /// </summary>
    private ObsoletePropertyNames()
    {
      // Distinct keys may share a label: both m_StaticPosition and m_Position give "Position". The
      // order of the Add calls has no effect on lookups.
      _dicPropertyNames.Add("m_StaticPosition", "Position");
      _dicPropertyNames.Add("pPoints", "Points");
      _dicPropertyNames.Add("iX", "X");
      _dicPropertyNames.Add("iY", "Y");
      _dicPropertyNames.Add("iPointCount", "Count");
      _dicPropertyNames.Add("m_Position", "Position");
      _dicPropertyNames.Add("m_Dimension", "Dimension");
      // Lookups ignore case, so "IWIDTH" and "iwidth" both return "Width".
      _dicPropertyNames.Add("iWidth", "Width");
      _dicPropertyNames.Add("iHeight", "Height");
      _dicPropertyNames.Add("m_iAngle", "Angle");
      _dicPropertyNames.Add("MoveTopLeftBy", "Movement topleft");
      _dicPropertyNames.Add("MoveBottomRightBy", "Movement bottomright");
      _dicPropertyNames.Add("m_StaticCenter", "Center");
      _dicPropertyNames.Add("m_pInputHandler", "Inputfunctionblock");
      _dicPropertyNames.Add("m_StaticColors", "Colors");
      _dicPropertyNames.Add("NormalColors", "Normalstate");
      _dicPropertyNames.Add("AlarmColors", "Alarmstate");
      _dicPropertyNames.Add("dwFrameColor", "Framecolor");
      _dicPropertyNames.Add("dwFillColor", "Fillcolor");
      _dicPropertyNames.Add("m_StaticElementLook", "Elementlook");
      _dicPropertyNames.Add("iLineWidth", "Linewidth");
      _dicPropertyNames.Add("dwFillFlags", "Fillattributes");
      _dicPropertyNames.Add("dwFrameFlags", "Frameattributes");
      _dicPropertyNames.Add("m_stTextID", "TextID");
      _dicPropertyNames.Add("m_StaticTexts", "Texts");
      // A key and a prefixed variant can both be present, such as stText and pstText, and each
      // maps to "Text".
      _dicPropertyNames.Add("stText", "Text");
      _dicPropertyNames.Add("stToolTip", "Tooltip");
      _dicPropertyNames.Add("pstText", "Text");
      _dicPropertyNames.Add("pstToolTip", "Tooltip");
      _dicPropertyNames.Add("m_pStaticTextProperties", "Text properties");
      _dicPropertyNames.Add("Alignment", "Text alignment");
      // Some entries map a name to itself. They only normalise casing, so "font" comes back as
      // "Font", while an unknown name comes back exactly as passed.
      _dicPropertyNames.Add("Font", "Font");
      _dicPropertyNames.Add("Name", "Fontname");
      _dicPropertyNames.Add("Flags", "Flags");
      _dicPropertyNames.Add("Height", "Height");
      _dicPropertyNames.Add("Color", "Color");
      _dicPropertyNames.Add("m_StaticState", "State");
      _dicPropertyNames.Add("bInvisible", "Invisible");
      _dicPropertyNames.Add("bInputDeactivated", "Deactivate inputs");
      _dicPropertyNames.Add("m_StaticType", "Type of element");
      _dicPropertyNames.Add("m_SecurityProperties", "Security");
      _dicPropertyNames.Add("AccessRights", "Access rights");
      _dicPropertyNames.Add("m_pAbsoluteAnimation", "Absolute movement");
      _dicPropertyNames.Add("m_pRelativeAnimation", "Relative movement");
      _dicPropertyNames.Add("Data", "Data");
      _dicPropertyNames.Add("MoveBy", "Movement");
      _dicPropertyNames.Add("RotateBy", "Rotation");
      _dicPropertyNames.Add("ScaleBy", "Scaling");
      _dicPropertyNames.Add("RotateInteriorBy", "Interior rotation");
      _dicPropertyNames.Add("m_pDynamicPolygonVariable", "Dynamic values");
      _dicPropertyNames.Add("m_pTextPropChanges", "Font variables");
      _dicPropertyNames.Add("FontProperties", "Font properties");
      _dicPropertyNames.Add("m_pTextChanges", "Text variables");
      _dicPropertyNames.Add("m_pColorVariables", "Color variables");
      _dicPropertyNames.Add("ColorVars", "Color variables");
      _dicPropertyNames.Add("m_pLookVariables", "Look variables");
      _dicPropertyNames.Add("m_pStateVariables", "State variables");
      // "State" maps to itself, and m_StaticState also yields "State".
      _dicPropertyNames.Add("State", "State");
      _dicPropertyNames.Add("pVarAdr", "Output variable");
      _dicPropertyNames.Add("dwVarType", "Type of variable");
      _dicPropertyNames.Add("m_pDynamicText", "Dynamic texts");
      _dicPropertyNames.Add("stTextList", "Textlist");
      _dicPropertyNames.Add("stTextIndex", "Textindex");
      _dicPropertyNames.Add("stTooltipIndex", "Tooltipindex");
      _dicPropertyNames.Add("m_stTextGuid", "Text Guid");
      _dicPropertyNames.Add("m_stTooltipGuid", "Tooltip Guid");
      _dicPropertyNames.Add("pVarText", "Text Variable");
      _dicPropertyNames.Add("pVarTooltip", "Tooltip Variable");
      // pVariable and RealValue both resolve to "Variable".
      _dicPropertyNames.Add("pVariable", "Variable");
      _dicPropertyNames.Add("bToggleOnCapturedUp", "Toggle on up if captured");
      _dicPropertyNames.Add("bTapFalse", "Tap False");
      _dicPropertyNames.Add("bTapOnEnterIfCaptured", "Tap on enter if captured");
      _dicPropertyNames.Add("m_iButtonheight", "Buttonheight");
      _dicPropertyNames.Add("m_BitmapInfo", "BitmapInfo");
      _dicPropertyNames.Add("m_stStaticID", "Static ID");
      _dicPropertyNames.Add("m_pButtonStateVariable", "Buttonstate variable");
      _dicPropertyNames.Add("m_pBitmapID", "Bitmap ID variable");
      _dicPropertyNames.Add("stBitmapID", "Bitmap ID");
      _dicPropertyNames.Add("m_bIsotropic", "Isotropic");
      _dicPropertyNames.Add("m_bClip", "Clipping");
      // Frame and reference entries share labels: m_References and pReferences give "References",
      // m_bShowFrame and m_bDrawFrame give "Show frame", and m_bClip and m_bClipFrame both give
      // "Clipping".
      _dicPropertyNames.Add("m_References", "References");
      _dicPropertyNames.Add("pReferences", "References");
      _dicPropertyNames.Add("m_bShowFrame", "Show frame");
      _dicPropertyNames.Add("m_bDrawFrame", "Show frame");
      _dicPropertyNames.Add("m_bClipFrame", "Clipping");
      _dicPropertyNames.Add("m_bTransparent", "Transparent");
      _dicPropertyNames.Add("m_dwTransparentColor", "Transparent color");
      _dicPropertyNames.Add("m_nIsotropicType", "Scaletype");
      _dicPropertyNames.Add("dwNormalcolor", "Color");
      _dicPropertyNames.Add("dwAlarmcolor", "Alarmcolor");
      // The underscore-prefixed keys in this group are separate entries from the similar m_ forms;
      // m_StaticColors and _StaticColors, for example, both yield "Colors".
      _dicPropertyNames.Add("_StaticColors", "Colors");
      _dicPropertyNames.Add("_StaticLineWidth", "Linewidth");
      _dicPropertyNames.Add("_bLineFromTopLeft", "FromTopLeft");
      _dicPropertyNames.Add("_pAbsoluteAnimation", "Absolute movement");
      _dicPropertyNames.Add("_pRelativeAnimation", "Relative movement");
      _dicPropertyNames.Add("_pTextChanges", "Text variables");
      _dicPropertyNames.Add("_pDynamicText", "Dynamic texts");
      _dicPropertyNames.Add("_pTextPropChanges", "Font variables");
      _dicPropertyNames.Add("_pColorVariables", "Color variables");
      _dicPropertyNames.Add("_pStateVariables", "State variables");
      _dicPropertyNames.Add("_pLineWidthVariable", "Linewidth Variable");
      _dicPropertyNames.Add("_pLineDirectionVariable", "Linedirection Variable");
      _dicPropertyNames.Add("_pPenStyleVariable", "Linestyle variable");
      _dicPropertyNames.Add("_StaticPenStyle", "Linestyle");
      _dicPropertyNames.Add("m_pSwitchFrameVariable", "Switch frame variable");
      _dicPropertyNames.Add("DataArray", "Data array");
      _dicPropertyNames.Add("TextAlignment", "Text in headline");
      _dicPropertyNames.Add("pstColumnTitle", "Column header");
      // Width is a separate key from iWidth, so "width" returns "Column width" while "iwidth"
      // returns "Width".
      _dicPropertyNames.Add("Width", "Column width");
      _dicPropertyNames.Add("UseTemplate", "Use template");
      _dicPropertyNames.Add("UseTextAlignmentInTitle", "Use text alignment in headline");
      _dicPropertyNames.Add("ShowRowHeader", "Row header");
      // ShowColumnHeader and pstColumnTitle both yield "Column header".
      _dicPropertyNames.Add("ShowColumnHeader", "Column header");
      _dicPropertyNames.Add("RowHeight", "Row height");
      _dicPropertyNames.Add("RowHeaderWidth", "Row header width");
      _dicPropertyNames.Add("ScrollbarSize", "Scrollbar size");
      _dicPropertyNames.Add("m_SelectionConfiguration", "Selection");
      _dicPropertyNames.Add("dwSelectionColor", "Selection color");
      _dicPropertyNames.Add("bApplyColorToTemplates", "Apply to columns");
      _dicPropertyNames.Add("SelectionType", "Selection type");
      _dicPropertyNames.Add("bHighlightCells", "Frame around selected cells");
      _dicPropertyNames.Add("pSelXVariable", "Variable for selection X");
      _dicPropertyNames.Add("pSelYVariable", "Variable for selection Y");
      _dicPropertyNames.Add("pSelXValidVariable", "Variable for valid selection X");
      _dicPropertyNames.Add("pSelYValidVariable", "Variable for valid selection Y");
      _dicPropertyNames.Add("m_Arrow", "Arrow");
      _dicPropertyNames.Add("ArrowType", "Arrowtype");
      _dicPropertyNames.Add("dwArrowColor", "Arrowcolor");
      _dicPropertyNames.Add("iArrowStart", "Arrow start");
      _dicPropertyNames.Add("iArrowEnd", "Arrow end");
      // m_Labels and m_LabelPosition both resolve to "Label".
      _dicPropertyNames.Add("m_Labels", "Label");
      _dicPropertyNames.Add("m_LabelPosition", "Label");
      _dicPropertyNames.Add("pstUnit", "Unit");
      _dicPropertyNames.Add("pstUnitLabelFormat", "Scale format (C-Syntax)");
      _dicPropertyNames.Add("iXTextSize", "max. text width of labels");
      _dicPropertyNames.Add("iYTextSize", "Text height of labels");
      _dicPropertyNames.Add("m_Scale", "Scale");
      _dicPropertyNames.Add("rScaleStart", "Scale start");
      _dicPropertyNames.Add("rScaleEnd", "Scale end");
      _dicPropertyNames.Add("rMainScale", "Main scale");
      _dicPropertyNames.Add("rSubScale", "Sub scale");
      _dicPropertyNames.Add("m_AdditionalSettings", "Additional settings");
      _dicPropertyNames.Add("bFrameInside", "Frame inside");
      _dicPropertyNames.Add("bFrameOutside", "Frame outside");
      _dicPropertyNames.Add("bAdditionalArrow", "Additional arrow");
      _dicPropertyNames.Add("RealValue", "Variable");
      // ColorAreas and m_ColorAreasConf both give "Color areas".
      _dicPropertyNames.Add("ColorAreas", "Color areas");
      _dicPropertyNames.Add("m_ColorAreasConf", "Color areas");
      _dicPropertyNames.Add("bDurableColorAreas", "Durable color areas");
      _dicPropertyNames.Add("byInsertNewColorArea", "Insert new color area");
      _dicPropertyNames.Add("rBegin", "Begin of area");
      _dicPropertyNames.Add("rEnd", "End of area");
      // dwColor, dwNormalcolor and the key Color all resolve to "Color".
      _dicPropertyNames.Add("dwColor", "Color");
      _dicPropertyNames.Add("m_Bar", "Bar");
      _dicPropertyNames.Add("DiagramType", "Diagram type");
      _dicPropertyNames.Add("BarOrientation", "Orientation");
      // The horizontal and vertical running-direction keys share one label.
      _dicPropertyNames.Add("RunningDirectionHorizontal", "Running direction");
      _dicPropertyNames.Add("RunningDirectionVertical", "Running direction");
      _dicPropertyNames.Add("bElementFrame", "Element frame");
      _dicPropertyNames.Add("m_Colors", "Colors");
      _dicPropertyNames.Add("dwBarColor", "Bar color");
      _dicPropertyNames.Add("bBarBackground", "Bar background");
      _dicPropertyNames.Add("AlarmColorConf", "Alarm color");
      _dicPropertyNames.Add("rAlarmValue", "Alarm value");
      _dicPropertyNames.Add("AlarmCondition", "Condition");
      // Any entry added here must use a key that is not already present ignoring case, for the
      // reason given at the constructor.
      _dicPropertyNames.Add("bUseColorAreas", "Use color areas");
    }

    /// <summary>
    /// Null or empty input is returned before the dictionary is touched, which matters because
    /// TryGetValue throws on a null key. A hit returns the label and a miss returns the input
    /// unchanged. Example: "M_IANGLE" returns "Angle", and "Unknown" returns "Unknown".
    /// </summary>
    public string this[string st]
    {
      get
      {
        if (string.IsNullOrEmpty(st))
        {
          return st;
        }
        string stNewName;
        if (_dicPropertyNames.TryGetValue(st, out stNewName))
        {
          return stNewName;
        }
        return st;
      }
    }

    /// <summary>
    /// OrdinalIgnoreCase compares characters without culture rules and ignores only case. It
    /// governs both the duplicate check in the constructor and the lookups in the indexer.
    /// </summary>
    private Dictionary<string, string> _dicPropertyNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Built once by the static initializer. Only the constructor adds entries and the indexer has
    /// no setter, so the table stays fixed after that.
    /// </summary>
    public static readonly ObsoletePropertyNames Singleton = new ObsoletePropertyNames();
  }
}
