using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;

using VisuUtilities;
using AdditionalTimeTypes = VisuUtilities.Enums.AdditionalTimeTypes;

using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.XYChart
{
    /// <summary>
    /// The constant blocks below spell library types, FB-local variables, method parameters and
    /// struct members exactly as they appear in the emitted text, so changing one changes every
    /// generated reference to it. The same names must agree between the declaration generators and
    /// the body generator.
    /// </summary>
    [TypeGuid("{C387B6E6-5FD2-4468-875D-03B5F0D6947A}")]
    public class XYChartElementInitialization : IComplexElementInitializationProvider2, IComplexElementInitializationProvider, IXYChartElementInitialization
    {
		#region Constants and member variables

		// This is the name of the library, not of this specific plugin class
		private const string LIBID_ELEM_NAME = "XYChart";
		/// <summary>
		/// Library type used as the pointee of both pFbXYChart and pElementCallParam in the
		/// initialize method's VAR section.
		/// </summary>
		private const string LIBID_ELEM_FB_TYPE = "StruXYChartElementCallParam";
		private const string LIBID_NAME_SPACE = "VisuElemXYChart";
		
		// Structs related
		private const string LIBID_ELEM_STRUCT = "VisuStructXYChart";
		private const string LIBID_AXIS_STRUCT = "VisuStructXYChartAxis";
		private const string LIBID_CURVE_STRUCT = "VisuStructXYChartCurve";
		/// <summary>
		/// Working-data struct types; the FB declares one array of each, and only their addresses
		/// are passed to the main data provider.
		/// </summary>
		private const string LIBID_WD_STRUCT_CURVE = "StruXYChartWorkingDataCurve";
		private const string LIBID_WD_STRUCT_AXIS = "StruXYChartWorkingDataAxis";
		
		// Data Provider Fbs
		private const string LIBID_FB_DATA_PROVIDER = "VisuFbXYChartDataProvider";
		/// <summary>
		/// Per-curve provider FB and its interface; the FB gets one instance per curve, and each
		/// instance is also stored in the matching interface array slot.
		/// </summary>
		private const string LIBID_FB_DATA_PROVIDER_CURVE = "VisuFbXYChartDataProviderCurve";
		private const string LIBID_ITF_DATA_PROVIDER_CURVE = "IXYChartDataProviderCurve";
		/// <summary>
		/// Generic-variable FB type. Its pVar, varType and diSize members describe one variable of
		/// any supported type by address, type code and byte size.
		/// </summary>
		private const string LIBID_FB_GENERIC_VAR = "VisuFbXYChartGenericVariable";
		/// <summary>
		/// Per-axis provider FB and interface; their arrays are declared in the second declaration
		/// block.
		/// </summary>
		private const string LIBID_FB_DATA_PROVIDER_AXIS = "VisuFbXYChartDataProviderAxis";
		private const string LIBID_ITF_DATA_PROVIDER_AXIS = "IXYChartDataProviderAxis";
		
		// Enums
		private const string LIBID_ENUM_BG_TYPE = "VisuEnumXYChartBgType";
		/// <summary>
		/// Each emitted enum value is written as namespace.enumtype.literal, with the literal taken
		/// from the matching S_TABENUM table through GetEnumString.
		/// </summary>
		private const string LIBID_ENUM_AX_TYPE = "VisuEnumXYChartAxType";
		private const string LIBID_ENUM_CV_CHART_TYPE = "VisuEnumXYChartCvChartType";
		private const string LIBID_ENUM_CHART_LINE_TYPE = "VisuEnumXYChartLineType";
		private const string LIBID_ENUM_CHART_BAR_TYPE = "VisuEnumXYChartBarType";
		private const string LIBID_ENUM_CHART_AREA_FILL_TYPE = "VisuEnumXYChartCvFillType";
		private const string LIBID_ENUM_POINT_STYLE = "VisuEnumXYChartPointStyle";
		private const string LIBID_ENUM_PEN_STYLE = "VisuEnumPenStyle";
		private const string LIBID_ENUM_GRADIENT_TYPE = "VisuEnumXYChartGradientType";
		private const string LIBID_ENUM_IMAGE_STYLE = "VisuEnumIsotropicType";
		private const string LIBID_ENUM_CURSOR_TYPE = "VisuEnumXYChartCursorType";
		private const string LIBID_ENUM_GRID_TYPE = "VisuEnumXYChartGridType";
		private const string LIBID_ENUM_ZEROL_TYPE = "VisuEnumXYChartZeroLineType";
		/// <summary>
		/// The update-type literal is looked up in s_UpdateType and written into the main
		/// provider's eUpdateType.
		/// </summary>
		private const string LIBID_ENUM_UPDATE_TYPE = "EnXYChartUpdateType";
		private const string LIBID_ENUM_CURSOR_VIS = "VisuEnumXYChartCursorVisible";
		private const string LIBID_ENUM_AXIS_POS = "VisuEnumXYChartAxisPosition";
		private const string LIBID_ENUM_LVLINELABEL_POS = "VisuEnumXYChartLvlLineLbPos";
		
		// Global variables
		private const string LIBID_GVL_AXIS = "GVL_AXIS";

		// IEC ids of (locally declared) variables
		private String _stFbName = null;
		/// <summary>
		/// Names of variables declared in the generated FB. Every CASE branch refers to them, so
		/// they must stay in step with GenerateInitFbDeclaration.
		/// </summary>
		private const string LB__XYLocVar = "_XYLocVar";
		private const string LB__axisLocVar = "_axisLocVar";
        private const string LB__curveLocVar = "_curveLocVar";
        private const string LB__axisIsLocVar = "_axisIsLocVar";
        private const string LB__curveIsLocVar = "_curveIsLocVar";
		private const string LB__aAxisVar = "_aAxisVar";
       	private const string LB__aAxisVarProper = "_aAxisVarProper";
		private const string LB__aCurveVar = "_aCurveVar";
		private const string LB__aCurveVarProper = "_aCurveVarProper";
		private const string LB__aCurveStruWD = "_aCurveStruWD";
		private const string LB__aAxisStruWD = "_aAxisStruWD";
		private const string LB__fbDataProvider = "_fbDataProvider";
		private const string LB__fbDataProviderCurve = "_fbDataProviderCurve";
		private const string LB__itfDataProviderCurve = "_itfDataProviderCurve";
		private const string LB__fbDataProviderAxis = "_fbDataProviderAxis";
		private const string LB__itfDataProviderAxis = "_itfDataProviderAxis";
		private const string LB__fbUpdateVar = "_fbUpdateVar";
		private const string LB__fbAutoUpdEnaVar = "_fbAutoUpdEnaVar";
		private const string LB__fbCursXPosVar = "_fbCursXPosVar";
		private const string LB__fbGenericDataX = "_fbGenericDataX";
		private const string LB__fbGenericDataY = "_fbGenericDataY";

		// IEC ids of parameters		
		private const string LB_pVisElement = "pVisElement";
		/// <summary>
		/// The __XWORD input named here is copied into pElementCallParam, so it carries the address
		/// of the call parameter struct.
		/// </summary>
		private const string LB_dwFlags = "dwFlags";
		private const string LB_pElementCallParam = "pElementCallParam";
		private const string LB_pVarElement = "pElementVar";
		private const string LB_pVarElementUser = "pElementVarUser";
		private const string LB_pVarAxis = "pVarAxis";
		private const string LB_pVarAxisUser = "pVarAxisUser";
		private const string LB_pVarCurve = "pVarCurve";
		private const string LB_pVarCurveUser = "pVarCurveUser";
		/// <summary>
		/// Assigned from pVisElement at the top of the generated body.
		/// </summary>
		private const string LB_pFbXYChart = "pFbXYChart";
		/// <summary>
		/// Local DINT loaded from the call parameter's diArrayPos in call type 1 and used as the
		/// sample index.
		/// </summary>
		private const string LB_ix = "ix";
		/// <summary>
		/// TRUE when the element struct pointers fall back to the local struct; it is handed to the
		/// provider as xElementIsLocVar.
		/// </summary>
		private const string LB_xIsLocal = "xIsLocal";
		/// <summary>
		/// Axis struct member written only for axes that implement IXYChartPropertiesAxis4.
		/// </summary>
		private const string LB_twoLineLabels = "xTwoLineLabels";	

		// IEC ids for library structs		
		private const string FB_VAR_iNumOfAxes = "iNumOfAxes";
		private const string FB_VAR_paAxisVar = "paAxisVar";
		private const string FB_VAR_paAxisVarProper = "paAxisVarProper";
		private const string FB_VAR_paAxisIsLocVar = "paAxisIsLocVar";
		private const string FB_VAR_iNumOfCurves = "iNumOfCurves";
		private const string FB_VAR_paCurveVar = "paCurveVar";
		private const string FB_VAR_paCurveVarProper = "paCurveVarProper";
		private const string FB_VAR_paCurveIsLocVar = "paCurveIsLocVar";
		private const string FB_VAR_pVarElement = "pElementVar";
		private const string FB_VAR_pVarElementProper = "pElementVarProper";
		private const string FB_VAR_xElementIsLocVar = "xElementIsLocVar";
		private const string FB_VAR_eUpdateType = "eUpdateType";
		private const string FB_VAR_itfUpdateVar = "itfUpdateVar";
		private const string FB_VAR_itfAutoUpdEnaVar = "itfAutoUpdEnaVar";
		private const string FB_VAR_pItfDataProviderCurve = "pItfDataProviderCurve";
		private const string FB_VAR_pItfDataProviderAxes = "pItfDataProviderAxes";
		private const string FB_VAR_itfCursXPosVar = "itfCursXPosVar";
		private const string FB_VAR_paAxisStruWD = "paAxisStruWD";
		private const string FB_VAR_paCurveStruWD = "paCurveStruWD";
		/// <summary>
		/// Members of each per-curve provider: the first X and Y data elements, the array borders
		/// of both dimensions, and the cursor and index variables.
		/// </summary>
		private const string FB_VAR_firstDataX = "firstDataX";
		private const string FB_VAR_firstDataY = "firstDataY";
		private const string FB_VAR_diLowerBorderX1 = "diLowerBorderX1";
		private const string FB_VAR_diUpperBorderX1 = "diUpperBorderX1";
		private const string FB_VAR_diLowerBorderX2 = "diLowerBorderX2";
		private const string FB_VAR_diUpperBorderX2 = "diUpperBorderX2";
		private const string FB_VAR_diLowerBorderY1 = "diLowerBorderY1";
		private const string FB_VAR_diUpperBorderY1 = "diUpperBorderY1";
		private const string FB_VAR_diLowerBorderY2 = "diLowerBorderY2";
		private const string FB_VAR_diUpperBorderY2 = "diUpperBorderY2";
		private const string FB_VAR_cursPosVar = "cursPosVar";
		private const string FB_VAR_indexMinVar = "indexMinVar";
		private const string FB_VAR_indexMaxVar = "indexMaxVar";
		private const string FB_VAR_minVar = "minVar";
		private const string FB_VAR_maxVar = "maxVar";

		/// <summary>
		/// Members of the generic-variable FB. The address comes from ADR, the type code from
		/// __TYPEOF and the size from SIZEOF; a pVar of 0 leaves the variable unbound.
		/// </summary>
		private const string FB_GENVAR_pVar = "pVar";
		private const string FB_GENVAR_varType = "varType";
		private const string FB_GENVAR_diSize = "diSize";

		/// <summary>
		/// Members of the element struct, written through pElementVar.
		/// </summary>
		private const string STR_EL_iBackgroundType = "eBackgroundType";
		private const string STR_EL_diColorBg = "diColorBg";
		private const string STR_EL_bTranspBg = "bTranspBg";
		private const string STR_EL_diColorSecondBg = "diColorSecondBg";
		private const string STR_EL_BgGradient = "BgGradient";
		private const string STR_EL_wsIPImage = "wsIPImage";
		private const string STR_EL_eImgStyle = "eImgStyle";
		private const string STR_EL_diImgTranspColor = "diImgTranspColor";
		private const string STR_EL_eZLine = "eZLine";
		private const string STR_EL_eZLineStyle = "eZLineStyle";
		private const string STR_EL_iZLineWidth = "iZLineWidth";
		private const string STR_EL_diZLineColor = "diZLineColor";
		private const string STR_EL_eGrid = "eGrid";
		private const string STR_EL_eGLineStyle = "eGLineStyle";
		private const string STR_EL_diGColor = "diGColor";
		private const string STR_EL_xGBehindCurve = "xGBehindCurve";
		private const string STR_EL_eCursor = "eCursor";		
		private const string STR_EL_eCursorType = "eCursorType";
		private const string STR_EL_eCursorStyleM = "eCursorStyleM";
		private const string STR_EL_diCursorColorM = "diCursorColorM";
		private const string STR_EL_eCursorStyleS = "eCursorStyleS";
		private const string STR_EL_diCursorColorS = "diCursorColorS";
		private const string STR_EL_wsFocus = "wsFocus";

		/// <summary>
		/// Members of the axis struct, written through pVarAxis.
		/// </summary>
		private const string STR_AX_wsAxName = "wsAxName";
		private const string STR_AX_rMin = "rMin";
		private const string STR_AX_rMax = "rMax";
		private const string STR_AX_ePosition = "ePosition";
		private const string STR_AX_xAutoScale = "xAutoScale";
		private const string STR_AX_diColor = "diColor";
		private const string STR_AX_iBackgroundType = "eBackgroundType";
		private const string STR_AX_diColorBg = "diColorBg";
		private const string STR_AX_bTranspBg = "bTranspBg";
		private const string STR_AX_BgGradient = "BgGradient";
		private const string STR_AX_dwFlags = "dwFlags";
		private const string STR_AX_wsIPImage = "wsIPImage";
		private const string STR_AX_eImgStyle = "eImgStyle";
		private const string STR_AX_diImgTranspColor = "diImgTranspColor";
		private const string STR_AX_aLevelLine = "aLevelLine";
		private const string STR_AX_rNumRotationAngle = "rNumRotationAngle";
		private const string STR_AX_xNumRotationAlignToMark = "xNumRotationAlignToMark";
		private const string STR_AX_wsTLNumberReplace = "wsTLNumberReplace";
		private const string STR_AX_formatStr = "formatStr";
		private const string STR_AX_formatStrTL = "formatStrTL";
		/// <summary>
		/// Set TRUE only when a text-list format string is used on an axis whose data type is date
		/// or time based.
		/// </summary>
		private const string BOOL_AX_formatStrTLDTBased = "formatStrTLDTBased";

		/// <summary>
		/// Members of the curve struct, written through pVarCurve.
		/// </summary>
		private const string STR_CV_wsCvName = "wsCvName"; 
		private const string STR_CV_wsAxAttach = "wsAxAttach";
		private const string STR_CV_eCharType = "eCharType";
		private const string STR_CV_diColor = "diColor";
		private const string STR_CV_eLineType = "eLineType";
		private const string STR_CV_eLineStyle = "eLineStyle";
		private const string STR_CV_iLineWidth = "iLineWidth";
		private const string STR_CV_ePointStyle = "ePointStyle";
		private const string STR_CV_eBarType = "eBarType";
		private const string STR_CV_diColorAlt = "diColorAlt";
		private const string STR_CV_diColorBorder = "diColorBorder";
		private const string STR_CV_iPriority = "iPriority";
		private const string STR_CV_iCurveHeapSize = "iCurveHeapSize";
		private const string STR_CV_wsRefCurve = "wsRefCurve";
		private const string STR_CV_diColorRef = "diColorRef";
		private const string STR_CV_diIndexMin = "diIndexMin";
		private const string STR_CV_diIndexMax = "diIndexMax";

		private const string STR_CV_eFillingType = "eFillingType";
		private const string STR_CV_diColorFill = "diColorFill";
		private const string STR_CV_bTranspFill = "bTranspFill";
		private const string STR_CV_FillGradient = "FillGradient";
		
		/// <summary>
		/// Members of a gradient sub-struct, filled by AddGradient.
		/// </summary>
		private const string STR_GRAD_diColor1 = "diColor1";
		private const string STR_GRAD_bTranspColor1 = "bTranspColor1";
		private const string STR_GRAD_diColor2 = "diColor2";
		private const string STR_GRAD_bTranspColor2 = "bTranspColor2";		
		private const string STR_GRAD_iAngle = "iAngle";
		private const string STR_GRAD_iCenterX = "iCenterX";
		private const string STR_GRAD_iCenterY = "iCenterY";
		private const string STR_GRAD_eGradientType = "eGradientType";
		private const string STR_GRAD_xUseTwoColors = "xUseTwoColors";
		private const string STR_GRAD_dwColorBrightness = "dwColorBrightness";

		/// <summary>
		/// Members of one entry of an axis's aLevelLine array.
		/// </summary>
		private const string STR_LL_xEnable = "xEnable";
		private const string STR_LL_rValue = "rValue";
		private const string STR_LL_eLineStyle = "eLineStyle";
		private const string STR_LL_iLineWidth = "iLineWidth";
		private const string STR_LL_diColor = "diColor";
		private const string STR_LL_ePosition = "ePosition";

		/// <summary>
		/// Members of the call parameter struct: the CASE selector, the error code (0 ok, 1 unknown
		/// call type, 2 unknown curve index), the provider interface, the curve and sample indexes,
		/// and the two generic data interfaces.
		/// </summary>
		private const string STR_CALL_iCallType = "iCallType";
		private const string STR_CALL_iError = "iError";
		private const string STR_CALL_itfDataProvider = "itfDataProvider";
		private const string STR_CALL_iCurve = "iCurve";
		private const string STR_CALL_diArrayPos = "diArrayPos";
		private const string STR_CALL_itfXData = "itfXData";
		private const string STR_CALL_itfYData = "itfYData";

		/// <summary>
		/// Label members shared by axis labels and level-line labels.
		/// </summary>
		private const string STR_LAB_wsTLLabel = "wsTLLabel";
		private const string STR_LAB_iRotationLb = "iRotationLb";
		private const string STR_LAB_font = "font";

		/// <summary>
		/// Cursor visibility literals: NOVIS when the main cursor type is 0, VISIBLE_MAIN
		/// otherwise.
		/// </summary>
		private const string STR_MIX_NOVIS = "NOVIS";
		private const string STR_MIX_VISMAIN = "VISIBLE_MAIN";
		/// <summary>
		/// Indentation strings of 3, 6, 9 and 12 spaces for the emitted text.
		/// </summary>
		private const string SPACE_1 = "   ";
		private const string SPACE_2 = "      ";
		private const string SPACE_3 = "         ";
		private const string SPACE_4 = "            ";

		/// <summary>
		/// Axis name that GetAxisTypesDict treats as the X axis when it collects the types of
		/// fixed-scale axes.
		/// </summary>
		private const string X_AXIS_NAME = "AxisX";
		/// <summary>
		/// Supplies InstanceName to every error message; set in Initialize.
		/// </summary>
		private IVisualElem _elem;
		/// <summary>
		/// Designer properties. The value is null when Initialize found no packet, and in that case
		/// the recorded error stops body generation.
		/// </summary>
		private IXYChartPropertiesPacket _packet;
		/// <summary>
		/// Optional extended packet; only GridBack is read from it, and only when it is present.
		/// </summary>
		private IXYChartPropertiesPacket2 _packet2;
		/// <summary>
		/// Resolved in Initialize; gives the base FB, the call interface and the visualization
		/// interface names for the declarations.
		/// </summary>
		private ILibraryIdentifiers _identifiers;
		/// <summary>
		/// Axis and curve counts, recomputed from the packet by several generators.
		/// CreateInitializationStatements writes them into the provider only after the packet
		/// generators have set them.
		/// </summary>
		private int _numAxes;
		private int _numCurves;
		private long _lPosition;
		/// <summary>
		/// Border expressions of the current curve's X and Y arrays for both dimensions.
		/// GetArrayLimits rewrites them for each curve, and the text emitted right after reads
		/// them.
		/// </summary>
		private string _stLowerBorderX1;
		private string _stUpperBorderX1;
		private string _stLowerBorderX2;
		private string _stUpperBorderX2;
		private string _stLowerBorderY1;
		private string _stUpperBorderY1;
		private string _stLowerBorderY2;
		private string _stUpperBorderY2;
		private List<string> _lstCompileErrors = new List<string>();

		/// <summary>
		/// valuePK is matched against the packet's enum value cast to int, and literalRT is the
		/// enum literal that gets emitted.
		/// </summary>
		private S_TABENUM[] s_BgType = new S_TABENUM[]{
			new S_TABENUM{valuePK = 0, literalRT = "NO", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "PLAIN", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "GRADIENT", valueRT = 2},
			new S_TABENUM{valuePK = 3, literalRT = "IMAGE", valueRT = 3},
			new S_TABENUM{valuePK = 4, literalRT = "FROM_STYLE", valueRT = 4}
		};

		/// <summary>
		/// Same as the element background table but without FROM_STYLE, which axes cannot use.
		/// </summary>
		private S_TABENUM[] s_AxBgType = new S_TABENUM[]{
			new S_TABENUM{valuePK = 0, literalRT = "NO", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "PLAIN", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "GRADIENT", valueRT = 2},
			new S_TABENUM{valuePK = 3, literalRT = "IMAGE", valueRT = 3}
		};

		/// <summary>
		/// Indexed by the gradient view's integer GradientType.
		/// </summary>
		private S_TABENUM[] s_GradientType = new S_TABENUM[]{
			new S_TABENUM{valuePK = 0, literalRT = "LINEAR", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "RADIAL", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "AXIAL", valueRT = 2},
		};

		private S_TABENUM[] s_ImageType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 0, literalRT = "ISOTROPIC", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "ANISOTROPIC", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "FIXED", valueRT = 2},
		};

		/// <summary>
		/// Keys start at 1. A main cursor type of 0 is handled before lookup, and the runtime
		/// values are shifted down by one, e.g. key 1 (VERTICAL) gives 0.
		/// </summary>
		private S_TABENUM[] s_CursorType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 1, literalRT = "VERTICAL", valueRT = 0},
			new S_TABENUM{valuePK = 2, literalRT = "CROSS_BIG", valueRT = 1},
			new S_TABENUM{valuePK = 3, literalRT = "CROSS_SMALL", valueRT = 2},
			new S_TABENUM{valuePK = 4, literalRT = "INTERCEPTOR", valueRT = 3},
		};

		/// <summary>
		/// Shared by cursor, grid, zero-line, curve and level-line line styles; Solid is skipped by
		/// AddLineStyle.
		/// </summary>
		private S_TABENUM[] s_PenStyle = new S_TABENUM[] { 
			new S_TABENUM{valuePK = 0, literalRT = "PS_SOLID", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "PS_DASH", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "PS_DOT", valueRT = 2},
			new S_TABENUM{valuePK = 3, literalRT = "PS_DASHDOT", valueRT = 3},
			new S_TABENUM{valuePK = 4, literalRT = "PS_DASHDOTDOT", valueRT = 4},
			new S_TABENUM{valuePK = 5, literalRT = "PS_HOLLOW", valueRT = 5}
		};

		private S_TABENUM[] s_GridType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 0, literalRT = "NO", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "LARGE", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "NARROW", valueRT = 2},
			new S_TABENUM{valuePK = 3, literalRT = "DOT_LARGE", valueRT = 3},
			new S_TABENUM{valuePK = 4, literalRT = "DOT_NARROW", valueRT = 4},
			new S_TABENUM{valuePK = 5, literalRT = "HLINE_LARGE", valueRT = 5},
			new S_TABENUM{valuePK = 6, literalRT = "HLINE_NARROW", valueRT = 6},
			new S_TABENUM{valuePK = 7, literalRT = "VLINE_LARGE", valueRT = 7},
			new S_TABENUM{valuePK = 8, literalRT = "VLINE_NARROW", valueRT = 8}
		};

		private S_TABENUM[] s_ZeroLineType = new S_TABENUM[]{
			new S_TABENUM{valuePK = 0, literalRT = "NO", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "YAXIS", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "XAXIS", valueRT = 2},
			new S_TABENUM{valuePK = 3, literalRT = "BOTH", valueRT = 3}
		};

		/// <summary>
		/// Only the literals are used; valueRT keeps its default of 0.
		/// </summary>
		private S_TABENUM[] s_UpdateType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 0, literalRT = "UPD_VARIABLE"},
			new S_TABENUM{valuePK = 1, literalRT = "UPD_AUTOMATIC"},
		};

		/// <summary>
		/// Only keys 1 and 2 exist; an unmatched position falls back to LEFTSIDE, the first entry.
		/// </summary>
		private S_TABENUM[] s_AxisPos = new S_TABENUM[] { 
			new S_TABENUM{valuePK = 1, literalRT = "LEFTSIDE", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "RIGHTSIDE", valueRT = 2},
		};

		/// <summary>
		/// Keys are bits of the axis Options mask tested by GetOption. Runtime values equal the
		/// keys for the low five bits and differ for the upper three, e.g. key 32 gives 256 and key
		/// 128 gives 0x1000. GetNumAxisOption reports the table length.
		/// </summary>
		private S_TABENUM[] s_Option = new S_TABENUM[]{
			new S_TABENUM{valuePK = 1, literalRT = "VIS_NUM_DISABLE", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "VIS_MINNUM_DISABLE", valueRT = 2},
			new S_TABENUM{valuePK = 4, literalRT = "VIS_MAXNUM_DISABLE", valueRT = 4},
			new S_TABENUM{valuePK = 8, literalRT = "VIS_MIDDLENUM_DISABLE", valueRT = 8},
			new S_TABENUM{valuePK = 16, literalRT = "VIS_OVERNUMBER_ENABLE", valueRT = 16},
			new S_TABENUM{valuePK = 32, literalRT = "VIS_AXIS_DISABLE", valueRT = 256},
			new S_TABENUM{valuePK = 64, literalRT = "VIS_X_AXIS_EXTRASP_DISABLE", valueRT = 512},
			new S_TABENUM{valuePK = 128, literalRT = "VIS_ORIG_AXES_OVERLAP_DISABLE", valueRT = 0x1000},
		};

		/// <summary>
		/// INLINE is never looked up, because level-line labels at the inline position skip writing
		/// ePosition.
		/// </summary>
		private S_TABENUM[] s_LvLabelPos = new S_TABENUM[]{
			new S_TABENUM{valuePK = 0, literalRT = "INLINE", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "ABOVE", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "BELOW", valueRT = 2},
			new S_TABENUM{valuePK = 3, literalRT = "LEFT", valueRT = 3},
			new S_TABENUM{valuePK = 4, literalRT = "RIGHT", valueRT = 4},
		};

		/// <summary>
		/// The chart, line-type, point and bar tables carry literals only; their valueRT stays 0.
		/// </summary>
		private S_TABENUM[] s_CvChartType = new S_TABENUM[] { 
			new S_TABENUM{valuePK = 0, literalRT = "LINE"},
			new S_TABENUM{valuePK = 1, literalRT = "BAR"},
			new S_TABENUM{valuePK = 2, literalRT = "AREA"}
		};

		private S_TABENUM[] s_ChartLineType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 0, literalRT = "LINE"},
			new S_TABENUM{valuePK = 1, literalRT = "STEP_LOW"},
			new S_TABENUM{valuePK = 2, literalRT = "STEP_HIGH"},
			new S_TABENUM{valuePK = 3, literalRT = "ONLY_POINTS"}
		};

		/// <summary>
		/// An unmatched point value falls back to DOT, the first entry, not to NONE.
		/// </summary>
		private S_TABENUM[] s_PointType = new S_TABENUM[] { 
			new S_TABENUM{valuePK = 1, literalRT = "DOT"},
			new S_TABENUM{valuePK = 2, literalRT = "CROSS"},
			new S_TABENUM{valuePK = 3, literalRT = "SMALL_CIRCLE"},
			new S_TABENUM{valuePK = 4, literalRT = "BIG_CIRCLE"},
			new S_TABENUM{valuePK = 0, literalRT = "NONE"}
		};

		private S_TABENUM[] s_ChartBarType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 0, literalRT = "FIXED"},
			new S_TABENUM{valuePK = 1, literalRT = "VARIABLE"}
		};

		private S_TABENUM[] s_ChartAreaFillType = new S_TABENUM[] {
			new S_TABENUM{valuePK = 0, literalRT = "NO", valueRT = 0},
			new S_TABENUM{valuePK = 1, literalRT = "PLAIN", valueRT = 1},
			new S_TABENUM{valuePK = 2, literalRT = "GRADIENT", valueRT = 2}
		};

		/// <summary>
		/// One table row. GetEnumString and GetEnumValueRT both fall back to the first row when no
		/// key matches.
		/// </summary>
		private struct S_TABENUM
		{
			/// <summary>
			/// Key compared with the packet's enum value cast to int.
			/// </summary>
			public int valuePK;
			public string literalRT;	// literal for runtime
			public int valueRT;			// value for runtime
		};

		/// <summary>
		/// Elementary types. They map upper-case type names back to TypeClass and form the allowed
		/// list when IsVariableTypeOk expands a Userdef request.
		/// </summary>
		private static readonly TypeClass[] s_AllTypes = { TypeClass.SInt,
															TypeClass.Int,
															TypeClass.DInt,
															TypeClass.UDInt,
															TypeClass.LInt,
															TypeClass.USInt,
															TypeClass.UInt,
															TypeClass.ULInt,
															TypeClass.Real,
															TypeClass.LReal,
															TypeClass.Byte,
															TypeClass.Word,
															TypeClass.DWord,
															TypeClass.LWord,
															TypeClass.String,
															TypeClass.WString,
															TypeClass.Time,
															TypeClass.Date,
															TypeClass.DateAndTime,
															TypeClass.TimeOfDay,
															TypeClass.LTime,
															TypeClass.LDate,
															TypeClass.LDateAndTime,
															TypeClass.LTimeOfDay,
															TypeClass.Bool };

		#endregion

		#region Public interface

		/// <summary>
		/// Must run before any generator. It stores the FB name, the element and the library
		/// identifiers, and extracts the packet from initData; each failure is recorded for later
		/// emission rather than thrown.
		/// </summary>
		public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, String stFbName, bool bImplicit)
        {          
			_stFbName = stFbName;
			_elem = elem;

			// Identifiers are resolved per visualization object, so base FB and interface names
			// can differ between projects.
			_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);

            // A null initData, or one that is not a packet container, only adds an error; the
            // error surfaces when the method body is generated.
            if (initData != null)
            {
				IXYChartPropertiesPacketContainer packetContainer = initData as IXYChartPropertiesPacketContainer;
				if (packetContainer != null)
				{
					_packet = packetContainer.Packet;
					// _packet2 stays null for packets that lack the extended interface.
					_packet2 = _packet as IXYChartPropertiesPacket2;

					if (_packet == null)
						_lstCompileErrors.Add(Strings.XY_ERR_NoPacketContainer);
				}
				else
					_lstCompileErrors.Add(Strings.XY_ERR_NoPacketContainer);
            }
            else
            {
				_lstCompileErrors.Add(Strings.XY_ERR_NoData);
            }
        }

        /// <summary>
        /// Builds the FB's VAR section. Arrays are sized from the packet's axis and curve counts,
        /// and one element is kept even when there is no packet.
        /// </summary>
        public string GenerateInitFbDeclaration()
        {
			int numAxes = 0;
			int numCurves = 0;
			if (_packet != null)
			{
				// Upper bound of ARRAY [0..n]: three axes give 2, and no axes or no packet leave
				// 0, so every array still has one element.
				numAxes = _packet.Axes.Length;
				if (numAxes > 0)
					numAxes--;	// XY Chart struct style: "ARRAY [0..#]"

				numCurves = _packet.Curves.Length;
				if (numCurves > 0)
					numCurves--;
			}
			
			// Placeholders {5} and {7} are the axis and curve upper bounds. {26} types five
			// generic-variable instances: update, auto-update enable, cursor position, X data and
			// Y data.
			String stDecl1 =
				string.Format(
@"
{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}
VAR
   {9} : {3}.{4};                                     // local variable, if the customer one is not present     
   {10} : ARRAY [0..{5}] OF {3}.{6};                  // local axis variables, if the customer ones are not present     
   {11} : ARRAY [0..{7}] OF {3}.{8};                  // local curve variables, if the customer ones are not present 
   {28} : ARRAY [0..{5}] OF BOOL;                     // to know if I'm using a local or user axis variable     
   {29} : ARRAY [0..{7}] OF BOOL;                     // to know if I'm using a local or user curve variable     

   {12} : ARRAY [0..{5}] OF POINTER TO {3}.{6};       // Array of axis variable address, local or custom 
   {13} : ARRAY [0..{7}] OF POINTER TO {3}.{8};       // Array of axis variable address, local or custom 

   // These variable are only instantiated here, not used in generated code
   {16} : ARRAY [0..{7}] OF {3}.{17};                 // Data for single curve elaboration, working data     
   {18} : ARRAY [0..{5}] OF {3}.{19};                 // Data for single axis elaboration, working data     

   // Data providers FBs
   {20} : {3}.{21};                                   // Data provider     
   {22} : ARRAY [0..{7}] OF {3}.{23};                 // Data provider curve    
   {30} : ARRAY [0..{7}] OF {3}.{31};                 // interfaces of data provider curve    
   {25} : {3}.{26};                                   // Update variable      
   {27} : {3}.{26};                                   // Automatic update variable      
   {24} : {3}.{26};                                   // cursor position variable     
   {14} : {3}.{26};                                   // Generic variable to get curve X value     
   {15} : {3}.{26};                                   // Generic variable to get curve Y value     
",
						_stFbName,

						// Inheritage and interface
						_identifiers.Visu_FbComplexElementCallBase,
						_identifiers.Interfaces.IComplexElementCall,

						// Names of custom types
						LIBID_NAME_SPACE,
						LIBID_ELEM_STRUCT,
						numAxes.ToString(),
						LIBID_AXIS_STRUCT,
						numCurves.ToString(),
						LIBID_CURVE_STRUCT,
				
						// Names of variables		
						LB__XYLocVar,
						LB__axisLocVar,
						LB__curveLocVar,
						LB__aAxisVar,
						LB__aCurveVar,
						LB__fbGenericDataX,
						LB__fbGenericDataY,
						LB__aCurveStruWD,
						LIBID_WD_STRUCT_CURVE,
						LB__aAxisStruWD,
						LIBID_WD_STRUCT_AXIS,
						LB__fbDataProvider,
						LIBID_FB_DATA_PROVIDER,
						LB__fbDataProviderCurve,
						LIBID_FB_DATA_PROVIDER_CURVE,
						LB__fbCursXPosVar,
						LB__fbUpdateVar,
						LIBID_FB_GENERIC_VAR,
						LB__fbAutoUpdEnaVar,
						LB__axisIsLocVar,
						LB__curveIsLocVar,
						LB__itfDataProviderCurve,
						LIBID_ITF_DATA_PROVIDER_CURVE
				);


			// Per-axis provider FBs and their interfaces, sized with the same axis upper bound as
			// the first block.
			String stDecl2 = string.Format(@"
// Data providers FBs (from SP13)
{2} : ARRAY [0..{0}] OF {1}.{3};                 // Data provider axis    
{4} : ARRAY [0..{0}] OF {1}.{5};                 // interfaces of data axis curve    
",
 System.Convert.ToString(numAxes, 10),
				// Names of custom types
				LIBID_NAME_SPACE,

				// Names of variables		
				LB__fbDataProviderAxis,
				LIBID_FB_DATA_PROVIDER_AXIS,
				LB__itfDataProviderAxis,
				LIBID_ITF_DATA_PROVIDER_AXIS
				);	

			// Arrays of pointers to the local ("proper") axis and curve structs, filled alongside
			// the user-pointer arrays.
			String stDecl3 = string.Format(
@"
   {0} : ARRAY [0..{2}] OF POINTER TO {1}.{3};       // Array of axis local variable address 
   {4} : ARRAY [0..{5}] OF POINTER TO {1}.{6};       // Array of curves local variable address 
",
						LB__aAxisVarProper,
						LIBID_NAME_SPACE,
						numAxes.ToString(),
						LIBID_AXIS_STRUCT,

						LB__aCurveVarProper,
						numCurves.ToString(),
						LIBID_CURVE_STRUCT
						);
           // stDecl1 opens the VAR section and this line closes it with END_VAR, so the three
           // blocks form one section.
           return String.Format("\r\n{0}\r\n{1} \r\n{2} \r\nEND_VAR", stDecl1, stDecl2, stDecl3); // Must no neglect the empty lines
        }

        /// <summary>
        /// Declares the method the body runs in. pVisElement and dwFlags carry the chart FB and
        /// call-parameter addresses, and the VAR section holds a local/user pointer pair each for
        /// the element, axis and curve structs, plus ix and xIsLocal.
        /// </summary>
        public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
        {
            return string.Format(       
@"
METHOD {0} : BOOL
VAR_INPUT
   {9} : POINTER TO BYTE;
   parentVis : {1};
   {10} : __XWORD;
END_VAR
VAR
   {2} : POINTER TO {3}.{4};
   {11} : POINTER TO {3}.{5};
   {12} : POINTER TO {3}.{6};
   {17} : POINTER TO {3}.{6};
   {13} : POINTER TO {3}.{7}; 
   {18} : POINTER TO {3}.{7}; 
   {14} : POINTER TO {3}.{8}; 
   {19} : POINTER TO {3}.{8}; 
   {15} : DINT;
   {16} : BOOL;
END_VAR
",
				 stMethodName,
				 _identifiers.Interfaces.IVisualization,

				 LB_pFbXYChart,
				 LIBID_NAME_SPACE,
				 LIBID_ELEM_FB_TYPE,
				 LIBID_ELEM_FB_TYPE,
				 LIBID_ELEM_STRUCT,
				 LIBID_AXIS_STRUCT,
				 LIBID_CURVE_STRUCT,

				 LB_pVisElement,
				 LB_dwFlags,
				 LB_pElementCallParam,
				 LB_pVarElement,

				 LB_pVarAxis,
				 LB_pVarCurve,
				 
				 LB_ix,
				 LB_xIsLocal,
				 LB_pVarElementUser,
				 LB_pVarAxisUser,
				 LB_pVarCurveUser
				  );
        }

		/// <summary>
		/// Assembles the method body. Recorded errors replace the whole body; otherwise it sets
		/// iError to 0, emits the CASE branches, and turns the final iError into the BOOL result.
		/// </summary>
		public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			StringBuilder sb = new StringBuilder{
				Capacity = 65536
			};
			// With errors from Initialize no code is generated, so the compile errors are the only
			// output.
			if (_lstCompileErrors.Count > 0)
			{
				AppendErrors(sb);
				return sb.ToString();
			}

			sb.AppendLine(@"{implicit on}
");
			// The raw inputs become typed pointers here; all later statements go through
			// pElementCallParam.
			sb.AppendFormat("{0} := {1};\r\n", LB_pFbXYChart, LB_pVisElement);
			sb.AppendFormat("{0} := {1};\r\n", LB_pElementCallParam, LB_dwFlags);
			sb.AppendFormat("{0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_iError, 0);
			// Branches: 0 full initialization, 1 access to one curve sample, 2 static counts, 3
			// update. Any other call type sets iError to 1 in the ELSE branch.
			sb.AppendFormat("CASE {0}^.{1} OF\r\n\r\n", LB_pElementCallParam, STR_CALL_iCallType);

			sb.AppendLine("//************************************");
			sb.AppendLine("//          INITIALIZATION           *");
			sb.AppendLine("//************************************");
			sb.AppendLine(SPACE_1 + 0 + ":");

			// Emits nothing when the packet is null, leaving branch 0 empty.
			CreateInitializationStatements(sb);

			sb.AppendLine();
			sb.AppendLine("//************************************");
			sb.AppendLine("//     GET SINGLE CURVE DATA         *");
			sb.AppendLine("//************************************");
			sb.AppendLine(SPACE_1 + 1 + ":");
			CreateCurvesDataStatements(sb);

			sb.AppendLine();
			sb.AppendLine("//************************************");
			sb.AppendLine("//      STATIC INITIALIZATION        *");
			sb.AppendLine("//************************************");
			sb.AppendLine(SPACE_1 + 2 + ":");
			CreateStaticInitializationStatements(sb);

			sb.AppendLine();
			sb.AppendLine(SPACE_1 + 3 + ":");
			sb.AppendLine("//************************************");
			sb.AppendLine("//               UPDATE              *");
			sb.AppendLine("//************************************");
			sb.AppendLine();
			
			CreateUpdateStatements(sb);

			sb.AppendLine("ELSE");
			sb.AppendFormat(
				   "   {0}^.{1} := {2};\r\n", 
				   LB_pElementCallParam,
				   STR_CALL_iError, 
				   1);

			sb.AppendLine("END_CASE\r\n");
			sb.AppendLine("{implicit off}\r\n");

			// ElementCall is TRUE only if no branch left a nonzero iError, including 2 for an
			// unknown curve index in branch 1.
			sb.AppendFormat("IF {0}^.{1} <> {2} THEN\r\n",
								LB_pElementCallParam,
								STR_CALL_iError, 
								0);
			sb.AppendLine("   ElementCall := FALSE;");
			sb.AppendLine("ELSE");
			sb.AppendLine("   ElementCall := TRUE;");
			sb.AppendLine("END_IF\r\n");


			AppendErrors(sb);

			return sb.ToString();
		}

		public void SetSourcePosition(long lPosition)
		{
			_lPosition = lPosition;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Initialization of local variables as addresses to variable to use
		/// Background
		/// Axes
		/// Curves
		/// </summary>
		private void CreateInitializationStatements(StringBuilder sb)
		{
			// Branch 0. The packet generators set the struct pointers and design values and
			// recompute _numAxes and _numCurves; the auxiliary generators bind provider variables;
			// the main provider is fed last, using those counts.
			if (_packet == null)
				return;
			
			CreateBackgroundPacketStatements(sb);
			sb.AppendLine();

			CreateAxesPacketStatements(sb);
			sb.AppendLine();

			CreateCurvesPacketStatements(sb);
			sb.AppendLine();

			// FB for XY chart generic data provider
			CreateAxesAuxStatements(sb);
			sb.AppendLine();
			CreateCurvesAuxStatements(sb);
			sb.AppendLine();

			// Statements for FB Data Provider feeding
			sb.AppendLine("//************************************");
			sb.AppendLine("// FB Data Provider feeding");

			sb.AppendLine("      // Axes designed by the customer");
			// The full axis count set by the axis generators above, not the declaration's upper
			// bound.
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfAxes, _numAxes);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisVar, LB__aAxisVar);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisVarProper, LB__aAxisVarProper);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisIsLocVar, LB__axisIsLocVar);

			sb.AppendLine("      // Curves designed by the customer");
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfCurves, _numCurves);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveVar, LB__aCurveVar);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveVarProper, LB__aCurveVarProper);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveIsLocVar, LB__curveIsLocVar);

			sb.AppendLine("      // Pointer to the XY element structure");
			// The provider receives both element pointers: the user one, which points to the
			// customer struct or the local one, and the proper one, which always points to the
			// local struct, plus whether they coincide.
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_pVarElement, LB_pVarElementUser);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_pVarElementProper, LB_pVarElement);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_xElementIsLocVar, LB_xIsLocal);

			sb.AppendLine("      // Update type");
			string stLiteral;

			stLiteral = GetEnumString(s_UpdateType, (int)_packet.UpdateType);
			sb.AppendFormat("      {0}.{1} := {2}.{3}.{4};\r\n",
								LB__fbDataProvider,
								FB_VAR_eUpdateType,
								LIBID_NAME_SPACE,
								LIBID_ENUM_UPDATE_TYPE,
								stLiteral);

			string stDefinePosition;
			// A variable update needs a named variable; an empty name emits a compile error with
			// ?? as the variable. Automatic update binds an enable variable only if one is named.
			// Any other type leaves both interfaces at 0.
			if (_packet.UpdateType == EXYUpdateType.UPD_VARIABLE)
			{
				stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosDefineExternalBuffer, 0, 0);

				if (_packet.VariableUpdate.Length > 0)
					CreateInitializationStatementVariableUpdate(sb, stDefinePosition);
				else
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidUpdateVariable, "??", stDefinePosition, SPACE_2);

				// itfUpdateVar is assigned even when binding failed; in that case the generic FB's
				// pVar is 0.
				sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_itfUpdateVar, LB__fbUpdateVar);
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar);
			}
			else if (_packet.UpdateType == EXYUpdateType.UPD_AUTOMATIC)
			{
				if (_packet.AutoUpdEnaVariable.Length > 0)
					CreateInitializationStatementAutoUpdEnaVariable(sb);
				else
					sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar);

				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfUpdateVar);
			}
			else
			{
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfUpdateVar);
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar);
			}

			sb.AppendLine("      // Pointer to the interfaces of curves/axes data providers");
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n",
					LB__fbDataProvider,
					FB_VAR_pItfDataProviderCurve,
					LB__itfDataProviderCurve);

			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n",
					LB__fbDataProvider,
					FB_VAR_pItfDataProviderAxes,
					LB__itfDataProviderAxis);

			sb.AppendLine("      // Variable of X axis value at cursor position");
			// Without a cursor-position variable the generic FB's pVar is 0, and it is still
			// passed to the provider below.
			if (_packet.MainCursorPosVariable.Length > 0)
				CreateInitializationStatementMainCursorPosVariable(sb);
			else
				sb.AppendFormat("      {0}.{1} := 0;\r\n", LB__fbCursXPosVar, FB_GENVAR_pVar); 

			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_itfCursXPosVar, LB__fbCursXPosVar);

			sb.AppendLine("      // Data instantiated in generated code");
			// Addresses of the working-data arrays declared in the FB, which the generated code
			// does not fill itself.
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paAxisStruWD, LB__aAxisStruWD);
			sb.AppendFormat("      {0}.{1} := ADR({2});\r\n", LB__fbDataProvider, FB_VAR_paCurveStruWD, LB__aCurveStruWD);

			sb.AppendLine();

			// Publishes the main provider through the call parameter; branch 2 does the same.
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfDataProvider, LB__fbDataProvider);
		}

		private void CreateInitializationStatementVariableUpdate(StringBuilder sb, string pragmaPos)
		{
			sb.AppendFormat("      {0}\r\n", pragmaPos);
			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.VariableUpdate);
			IsVariableTypeOk(sb, 
					EXYCodeGenPosition.XYCGPosDefineExternalBuffer, 
					_packet.VariableUpdate, 
					pragmaPos,
					Strings.XY_ERR_InvalidUpdateVariableType, 
					"       ");

			sb.AppendFormat("        {0}.{1} := ADR({2}{3});\r\n", LB__fbUpdateVar, FB_GENVAR_pVar, pragmaPos, _packet.VariableUpdate);
			sb.AppendFormat("        {0}.{1} := __TYPEOF({2}{3});\r\n", LB__fbUpdateVar, FB_GENVAR_varType, pragmaPos, _packet.VariableUpdate);
			sb.AppendFormat("        {0}.{1} := SIZEOF({2}{3});\r\n", LB__fbUpdateVar, FB_GENVAR_diSize, pragmaPos, _packet.VariableUpdate);

			sb.AppendLine("      {ELSE}");
			AppendVariableErrorMessage(sb, 
				Strings.XY_ERR_InvalidUpdateVariable, 
				_packet.VariableUpdate, 
				pragmaPos,
				"       ");
			sb.AppendFormat("        {0}.{1} := 0;\r\n", LB__fbUpdateVar, FB_GENVAR_pVar);
			sb.AppendLine("      {END_IF}");
		}

		/// <summary>
		/// Same binding pattern for the auto-update enable variable. It also assigns the generic FB
		/// to itfAutoUpdEnaVar after END_IF, so the assignment happens whichever branch compiles.
		/// </summary>
		private void CreateInitializationStatementAutoUpdEnaVariable(StringBuilder sb)
		{
			string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosAutoUpdVarCreation, 0, 0);

			sb.AppendFormat("      {0}\r\n", stDefinePosition);
			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.AutoUpdEnaVariable);
			IsVariableTypeOk(sb, 
					 EXYCodeGenPosition.XYCGPosAutoUpdVarCreation, 
					_packet.AutoUpdEnaVariable,
					stDefinePosition,
					Strings.XY_ERR_InvalidAutoUpdEnaVarType, 
					"       ");

			sb.AppendFormat("        {0}.{1} := ADR({2}{3});\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_pVar, stDefinePosition, _packet.AutoUpdEnaVariable);
			sb.AppendFormat("        {0}.{1} := __TYPEOF({2}{3});\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_varType, stDefinePosition, _packet.AutoUpdEnaVariable);
			sb.AppendFormat("        {0}.{1} := SIZEOF({2}{3});\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_diSize, stDefinePosition, _packet.AutoUpdEnaVariable);

			sb.AppendLine("      {ELSE}");
			AppendVariableErrorMessage(sb, 
				Strings.XY_ERR_InvalidAutoUpdEnaVar, 
				_packet.AutoUpdEnaVariable,
				stDefinePosition,
				"       ");

			sb.AppendFormat("        {0}.{1} := 0;\r\n", LB__fbAutoUpdEnaVar, FB_GENVAR_pVar);
			sb.AppendLine("      {END_IF}");
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_itfAutoUpdEnaVar, LB__fbAutoUpdEnaVar);
		}

		/// <summary>
		/// Binds the cursor X-position variable; the caller then assigns the generic FB to the
		/// provider.
		/// </summary>
		private void CreateInitializationStatementMainCursorPosVariable(StringBuilder sb)
		{
			string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosCursor, 0, 0);
			sb.AppendFormat("      {0}\r\n", stDefinePosition);
			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.MainCursorPosVariable);
			IsVariableTypeOk(sb, 
					EXYCodeGenPosition.XYCGPosCursor, 
					_packet.MainCursorPosVariable, 
					stDefinePosition,
					Strings.XY_ERR_InvalidCursorPosVariableType, 
					"       ");


			sb.AppendFormat("        {0}.{1} := ADR({2}{3});\r\n", LB__fbCursXPosVar, FB_GENVAR_pVar, stDefinePosition, _packet.MainCursorPosVariable);
			sb.AppendFormat("        {0}.{1} := __TYPEOF({2}{3});\r\n", LB__fbCursXPosVar, FB_GENVAR_varType, stDefinePosition, _packet.MainCursorPosVariable);
			sb.AppendFormat("        {0}.{1} := SIZEOF({2}{3});\r\n", LB__fbCursXPosVar, FB_GENVAR_diSize, stDefinePosition, _packet.MainCursorPosVariable);
			sb.AppendLine("      {ELSE}");
			AppendVariableErrorMessage(sb, 
				Strings.XY_ERR_InvalidCursorPosVariable, 
				_packet.MainCursorPosVariable,
				stDefinePosition,
				"        ");
			sb.AppendFormat("        {0}.{1} := 0;\r\n", LB__fbCursXPosVar, FB_GENVAR_pVar);
			sb.AppendLine("      {END_IF}");
		}

		/// <summary>
		/// Branch 2 restates only the axis and curve counts, taken straight from the packet
		/// lengths, and publishes the provider interface again.
		/// </summary>
		private void CreateStaticInitializationStatements(StringBuilder sb)
		{
			if (_packet == null)
				return;

			sb.AppendLine();
			sb.AppendLine("//*******************************************");
			sb.AppendLine("// FB Data Provider feeding for static value");
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfAxes, _packet.Axes.Length);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_iNumOfCurves, _packet.Curves.Length);

			sb.AppendLine();

			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfDataProvider, LB__fbDataProvider);
		}
		
		/// <summary>
		/// Branch 3 regenerates only the parts that depend on user variables: update and cursor
		/// bindings, element pointers, each curve's and axis's user pointer, and their provider
		/// bindings. It passes complete = false, so fields that branch 0 set to 0 are not written
		/// again.
		/// </summary>
		private void CreateUpdateStatements(StringBuilder sb)
		{
			if (_packet == null)
				return;
				
			sb.AppendLine();
			sb.AppendLine("//*******************************************");
			sb.AppendLine("// FB Data Provider: content for update");

			sb.AppendLine();
			CreateUpdateStatements_UpdAndCurs(sb);

			CreateUpdateStatements_Vars(sb);

			
			int i;
			IXYChartPropertiesCurve[] arrPropCurves = _packet.Curves;
			// Recomputed because this method can be generated without the initialization helpers
			// having run in between.
			_numCurves = arrPropCurves.Length;
			sb.AppendLine("//************************************");
			sb.AppendLine("// Curves");
			if (_numCurves > 0)
			{
				i = 0;
				foreach(IXYChartPropertiesCurve curve in arrPropCurves)
				{
					CreateUpdateStatements_Curve(sb, curve, i);
					i++;
				}
			}

			IXYChartPropertiesAxis[] arrPropAxes = _packet.Axes;
			_numAxes = arrPropAxes.Length;
			sb.AppendLine("//************************************");
			sb.AppendLine("// Axes");
			if (_numAxes > 0)
			{
				int ix2 = 0;
				
				i = 0;
				int incr;
				int k;
				foreach(IXYChartPropertiesAxis axis in arrPropAxes)
				{
					// Same slot mapping as initialization: the left axis takes the last slot and
					// the others fill from 0 in packet order, e.g. Left, Right, Right give slots
					// 2, 0, 1.
					if (axis.AxisPosition == EXYAxisPosition.Axis_Left)
					{
						k = _numAxes - 1;
						incr = 0;
					}
					else
					{
						k = ix2;
						incr = 1;
					}

					// The result is passed on without a null check; initialization handles axes
					// that lack Axis2 separately.
					IXYChartPropertiesAxis2 axis2 = axis as IXYChartPropertiesAxis2;


					CreateUpdateStatements_Axis(sb, axis2, i, k);
					
					ix2 += incr;
					i++;
				}
			}
		}

		/// <summary>
		/// Re-emits the initialization bindings, but without fallback errors for empty names and
		/// without assigning itfUpdateVar, which the provider keeps from branch 0.
		/// </summary>
		private void CreateUpdateStatements_UpdAndCurs(StringBuilder sb)
		{
			string stDefinePosition;
			if (_packet.UpdateType == EXYUpdateType.UPD_VARIABLE)
			{
				stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosDefineExternalBuffer, 0, 0);
				if (_packet.VariableUpdate.Length > 0)
					CreateInitializationStatementVariableUpdate(sb, stDefinePosition);
			}

			if (_packet.UpdateType == EXYUpdateType.UPD_AUTOMATIC)
			{
				if (_packet.AutoUpdEnaVariable.Length > 0)
					CreateInitializationStatementAutoUpdEnaVariable(sb);
			}

			if (_packet.MainCursorPosVariable.Length > 0)
				CreateInitializationStatementMainCursorPosVariable(sb);
		}

		private void CreateUpdateStatements_Vars(StringBuilder sb)
		{
			// Without a customer element variable nothing is emitted, so the provider keeps the
			// element pointers set in branch 0.
			if (_packet.VariableElement.Length > 0)
			{
				sb.AppendLine("//************************************");
				sb.AppendLine("// Background");
				CreateBackgroundPacketStatementsVarPointers(sb);

				sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_pVarElement, LB_pVarElementUser);
				sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_pVarElementProper, LB_pVarElement);
				sb.AppendFormat("      {0}.{1} := {2};\r\n", LB__fbDataProvider, FB_VAR_xElementIsLocVar, LB_xIsLocal);
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Only the user pointer in _aCurveVar is refreshed; _aCurveVarProper and the design values
		/// are not rewritten in this branch.
		/// </summary>
		private void CreateUpdateStatements_Curve(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket)
		{
			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Curve {0}\r\n", posInPacket);
            if (curve.CurveVariable.Length > 0)
            {
                CreateCurvesPacketStatementsVarPointers(sb, curve.CurveVariable, posInPacket);
                sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aCurveVar, posInPacket, LB_pVarCurveUser);
                sb.AppendLine();
            }

            CreateCurvesAuxStatementsCurve(sb, curve, posInPacket, false);
		}

		private void CreateUpdateStatements_Axis(StringBuilder sb, IXYChartPropertiesAxis2 axis2, int posInPacket, int k)
		{
			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Axis {0}\r\n", k);

            if (axis2.VariableAxis.Length > 0)
            {
				CreateAxesPacketStatementsVarPointers(sb, axis2, k, posInPacket);
                sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aAxisVar, k, LB_pVarAxisUser);
                sb.AppendLine();
            }

            // Create the statements for feeding the data provider FB
			CreateAxesAuxStatementsAxis(sb, axis2, posInPacket, k, false);
		}

		/// <summary>
		/// Create the statement for variables pointers (local or customer)
		/// </summary>
		private void CreateBackgroundPacketStatements(StringBuilder sb)
		{
			sb.AppendLine("//************************************");
			sb.AppendLine("// Background");
			if (_packet.VariableElement.Length == 0)
			{
				// Initialize to local variable
				sb.AppendFormat("      {0} := ADR({1});\r\n", LB_pVarElement, LB__XYLocVar);				
				sb.AppendFormat("      {0} := ADR({1});\r\n", LB_pVarElementUser, LB__XYLocVar);
				sb.AppendFormat("      {0} := TRUE;\r\n", LB_xIsLocal);
			}
			else
			{
				CreateBackgroundPacketStatementsVarPointers(sb);
			}

			sb.AppendLine();

			// Write background structure
			sb.AppendLine("      // Background type, color, alpha, gradient");
			// An unmatched background type falls back to NO, the first table entry.
			string stLiteral = GetEnumString(s_BgType, (int)_packet.BackgroundType);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", 
								LB_pVarElement, 
								STR_EL_iBackgroundType,
								LIBID_NAME_SPACE,
								LIBID_ENUM_BG_TYPE, 
								stLiteral);

			string stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diColorBg);
			AddStyleColorAssignment(sb, _packet.BackgroundStyleColor, stMemberElem);

			// Written in hexadecimal, e.g. an alpha of 200 becomes 16#C8.
			sb.AppendFormat("      {0}^.{1} := 16#{2:X};\r\n",
					   LB_pVarElement,
					   STR_EL_bTranspBg,
					   _packet.BackgroundAlphaColor);

			stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diColorSecondBg);
			// Without a second named color the first style color is reused, and black is written
			// when that is null too.
			if (_packet.BackgroundStyleSecondColor != null)
				CreateBackgroundPacketStatementsBackgroundStyleColor(sb, stMemberElem);
			else
				AddStyleColorAssignment(sb, _packet.BackgroundStyleColor, stMemberElem);


			// Gradient members are written only for the Gradient type; other types leave the
			// struct defaults.
			if (_packet.BackgroundType == EXYBackgroundType.Gradient)
			{
				stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_BgGradient);
				AddGradient(sb, _packet.BackgroundGradient, stMemberElem);
			}

			CreateBackgroundPacketStatementsBackgroundImage(sb);

			sb.AppendLine();
			sb.AppendLine("      // Cursors");
			string stStatSpace;
			// A main cursor type of 0 hides the cursor and still writes the first cursor literal,
			// VERTICAL, so eCursorType always has a valid value.
			if (_packet.MainCursorType == 0)
			{
				stStatSpace = STR_MIX_NOVIS;
				stLiteral = s_CursorType[0].literalRT;
			}
			else
			{
				stStatSpace = STR_MIX_VISMAIN;
				stLiteral = GetEnumString(s_CursorType, (int)_packet.MainCursorType);
			}

			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", 
								LB_pVarElement, 
								STR_EL_eCursor,
								LIBID_NAME_SPACE,
								LIBID_ENUM_CURSOR_VIS,
								stStatSpace);

			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
								LB_pVarElement,
								STR_EL_eCursorType,
								LIBID_NAME_SPACE,
								LIBID_ENUM_CURSOR_TYPE,
								stLiteral);

			stLiteral = GetEnumString(s_PenStyle, (int)_packet.MainCursorLine);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
								LB_pVarElement,
								STR_EL_eCursorStyleM,
								LIBID_NAME_SPACE,
								LIBID_ENUM_PEN_STYLE,
								stLiteral);

			stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diCursorColorM);
			AddStyleColorAssignment(sb, _packet.MainCursorStyleColor, stMemberElem);

			stLiteral = GetEnumString(s_PenStyle, (int)_packet.SecondCursorLine);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
								LB_pVarElement,
								STR_EL_eCursorStyleS,
								LIBID_NAME_SPACE,
								LIBID_ENUM_PEN_STYLE,
								stLiteral);

			stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diCursorColorS);
			AddStyleColorAssignment(sb, _packet.SecondCursorStyleColor, stMemberElem);

			// Grid settings are written only for a nonzero grid type; otherwise the struct keeps
			// its defaults.
			if (_packet.GridType != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Grid");
				stLiteral = GetEnumString(s_GridType, (int)_packet.GridType);
				sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
									LB_pVarElement,
									STR_EL_eGrid,
									LIBID_NAME_SPACE,
									LIBID_ENUM_GRID_TYPE,
									stLiteral);

				stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_eGLineStyle);
				AddLineStyle(sb, _packet.GridLine, stMemberElem);

				stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diGColor);
				AddStyleColorAssignment(sb, _packet.GridStyleColor, stMemberElem);

				// xGBehindCurve is written only when the extended packet is present.
				if (_packet2 != null)
				{
					sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarElement, STR_EL_xGBehindCurve,_packet2.GridBack ? "TRUE" : "FALSE");
				}
			}

			// Zero-line settings are written only for a nonzero type, like the grid.
			if (_packet.ZeroType != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Zero line");
				stLiteral = GetEnumString(s_ZeroLineType, (int)_packet.ZeroType);
				sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
									LB_pVarElement,
									STR_EL_eZLine,
									LIBID_NAME_SPACE,
									LIBID_ENUM_ZEROL_TYPE,
									stLiteral);

				stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_eZLineStyle);
				AddLineStyle(sb, _packet.ZeroLineStyle, stMemberElem);

				stMemberElem = string.Format("{0}^.{1}", LB_pVarElement,STR_EL_iZLineWidth);
				AddLineWidth(sb, _packet.ZeroLineWidth, stMemberElem);

				stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diZLineColor);
				AddStyleColorAssignment(sb, _packet.ZeroStyleColor, stMemberElem);
			}

			IXYChartPropertiesCurve[] arrPropCurves = _packet.Curves;
			// Focus starts on the first curve; with no curves wsFocus is left unset.
			if (arrPropCurves.Length > 0)
			{
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarElement, STR_EL_wsFocus, arrPropCurves[0].CurveName);
			}
		}

		/// <summary>
		/// Init pointer wit local or customer variables for elementt, axes, curves
		/// </summary>
		private void CreateBackgroundPacketStatementsVarPointers(StringBuilder sb)
		{
			string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosDefineBkgPointers, 0, 0);
			sb.AppendFormat("      {0}\r\n", stDefinePosition);

			// Default to local variable
			sb.AppendFormat("      {0} := ADR({1});\r\n", LB_pVarElement, LB__XYLocVar);

			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", _packet.VariableElement);
			sb.AppendFormat("        {{IF NOT hastype(variable:{0}, {1})}}\r\n", _packet.VariableElement, LIBID_ELEM_STRUCT);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidVariableType, _packet.VariableElement, stDefinePosition, "          ");
			sb.Append("        {END_IF}\r\n");

			// then to customer variable
			sb.AppendFormat("        {0} := ADR({1}{2});\r\n", LB_pVarElementUser, stDefinePosition, _packet.VariableElement);
			sb.AppendFormat("        {0} := FALSE;\r\n", LB_xIsLocal);
			sb.AppendLine("      {ELSE}");

			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidBgVariable, _packet.VariableElement, stDefinePosition, "        ");
			sb.AppendFormat("        {0} := ADR({1});\r\n", LB_pVarElementUser, LB__XYLocVar);
			sb.AppendFormat("        {0} := TRUE;\r\n", LB_xIsLocal);
			sb.AppendLine("      {END_IF}");
		}

		private void CreateBackgroundPacketStatementsBackgroundImage(StringBuilder sb)
		{
			// Nothing about the image is written when no image ID is set.
			if (_packet.BackgroundImageID != String.Empty)
			{
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n",
					   LB_pVarElement,
					   STR_EL_wsIPImage,
					   _packet.BackgroundImageID);

				// Anisotropic is not written; any other style is written as the ImageStyle enum
				// literal.
				if (_packet.BackgroundImageStyle != EXYBackgroundImageStyle.Anisotropic)
				{
					string stLiteral = GetEnumString(s_ImageType, (int)_packet.BackgroundImageStyle);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", 
											LB_pVarElement, 
											STR_EL_eImgStyle,
											LIBID_NAME_SPACE,
											LIBID_ENUM_IMAGE_STYLE,
											stLiteral);
				}

				if (_packet.BackgroundUseImageTranspColor)
				{
					string stMemberElem = string.Format("{0}^.{1}", LB_pVarElement, STR_EL_diImgTranspColor);
					AddStyleColorAssignment(sb, _packet.BackgroundImageTranspColor, stMemberElem);
				}
			}
		}
		
		/// <summary>
		/// Same pattern as AddStyleColorAssignment for the second background color, except that the
		/// ELSE branch falls back to the first background color instead of a stored fallback value.
		/// </summary>
		private void CreateBackgroundPacketStatementsBackgroundStyleColor(StringBuilder sb, string st)
		{
			string imported = StylesNamedObjectsHelper.GetNamedObjectIdentifier(_packet.BackgroundStyleSecondColor.CanonicalName, true);

			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", imported);
			// AND 16#FFFFFF drops the top byte and keeps the 24-bit color.
			sb.AppendFormat("        {0} := {1} AND 16#FFFFFF;\r\n", st, imported);
			sb.AppendLine("      {ELSE}");

			if (_packet.BackgroundStyleColor != null)
			{
				AddStyleColorAssignment(sb, _packet.BackgroundStyleColor, st);
			}
			else
				sb.AppendFormat("        {0} := 16#000000;\r\n", st);
			sb.AppendLine("      {END_IF}");
		}
		
		#region Axes

		/// <summary>
		/// The left axis takes the last slot (slot 2 of three) and is always emitted as LEFTSIDE;
		/// the others take slots 0, 1, … in packet order with their own position. A chart without a
		/// left axis, or without any other axis, gets XY_ERR_NoAxesX or XY_ERR_NoAxesY, and no axes
		/// at all gives XY_ERR_NoAxes.
		/// </summary>
		private void CreateAxesPacketStatements(StringBuilder sb)
		{
			IXYChartPropertiesAxis[] arrPropAxes = _packet.Axes;
			_numAxes = arrPropAxes.Length;
			int k, n, i, incr;
			string stLiteral;
			bool bLeftSideOk = false;
			bool bRightideOk = false;

			sb.AppendLine("//************************************");
			sb.AppendLine("// Axes");
			if (_numAxes > 0)
			{
				n = 0;
				i = 0;
				foreach(IXYChartPropertiesAxis axis in arrPropAxes)
				{
					if (axis.AxisPosition == EXYAxisPosition.Axis_Left)
					{
						k = _numAxes - 1;
						incr = 0;
						stLiteral = GetEnumString(s_AxisPos, (int)1);
						bLeftSideOk = true;
					}
					else
					{
						k = n;
						incr = 1;
						stLiteral = GetEnumString(s_AxisPos, (int)axis.AxisPosition);
						bRightideOk = true;
					}

					CreateAxesPacketStatementsSingleAxis(sb, axis, k, i, stLiteral);

					// n advances only for non-left axes, so the right-side slots stay contiguous
					// from 0.
					n += incr;
					i++;
				}

				if (!bLeftSideOk)
					AppendErrorMessage(sb, Strings.XY_ERR_NoAxesX);

				if (!bRightideOk)
					AppendErrorMessage(sb, Strings.XY_ERR_NoAxesY);
			}
			else
			{
				AppendErrorMessage(sb, Strings.XY_ERR_NoAxes);
			}
		}

		private void CreateAxesPacketStatementsSingleAxis(StringBuilder sb, IXYChartPropertiesAxis axis, int k, int posInPacket, string sAxisPos)
		{
			IXYChartPropertiesAxis2 axis2 = axis as IXYChartPropertiesAxis2;
			
			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Axis {0}\r\n", k);

			// Without a customer axis variable both pointers address the same local slot, and
			// _axisIsLocVar records that.
			if (axis.VariableAxis.Length == 0)
			{
				// Default to local variable
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarAxis, LB__axisLocVar, k);
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarAxisUser, LB__axisLocVar, k);
				sb.AppendFormat("      {0}[{1}] := TRUE;\r\n", LB__axisIsLocVar, k);
			}
			else
			{
				CreateAxesPacketStatementsVarPointers(sb, axis, k, posInPacket);
			}

			sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarAxis, STR_AX_wsAxName, axis.AxisName);

			sb.AppendLine();
			sb.AppendLine("      // Position, autoscale, start, stop");
			// Must run after the pointers are set, since it writes rMin and rMax through pVarAxis.
			CreateAxesPacketStatementsSingleAxisPositionStartStop(sb, axis, axis2, posInPacket);

			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
								LB_pVarAxis,
								STR_AX_ePosition,
								LIBID_NAME_SPACE,
								LIBID_ENUM_AXIS_POS,
								sAxisPos);

			string stAutoScale = axis.Autoscale ? "TRUE" : "FALSE";
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_xAutoScale, stAutoScale);

			sb.AppendLine();
			sb.AppendLine("      // Colors, background");
			string stMemberElem = string.Format("{0}^.{1}", LB_pVarAxis, STR_AX_diColor);
			AddStyleColorAssignment(sb, axis.AxisColor, stMemberElem);

			string stLiteral = GetEnumString(s_AxBgType, (int)axis.BackgroundType);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
								LB_pVarAxis,
								STR_AX_iBackgroundType,
								LIBID_NAME_SPACE,
								LIBID_ENUM_AX_TYPE,
								stLiteral);

			stMemberElem = string.Format("{0}^.{1}", LB_pVarAxis, STR_AX_diColorBg);
			AddStyleColorAssignment(sb, axis.BackgroundStyleColor, stMemberElem);

			sb.AppendFormat("      {0}^.{1} := 16#{2:X};\r\n",
						   LB_pVarAxis,
						   STR_AX_bTranspBg,
						   axis.BackgroundAlphaColor);

			// Gradient members are written only for the Gradient axis background type.
			if (axis.BackgroundType == EXYAxisBackgroundType.Gradient)
			{
				stMemberElem = string.Format("{0}^.{1}", LB_pVarAxis, STR_AX_BgGradient);
				AddGradient(sb, axis.BackgroundGradient, stMemberElem);
			}

			CreateAxesPacketStatementsSingleAxisOption(sb, axis);


			// Numbers rotation, handled by FBs version dependent

			IXYChartPropertiesAxis3 axis3 = axis as IXYChartPropertiesAxis3;
			if (axis3 != null)
			{
				// The angle is formatted with FloatFormat.Free, the same formatting used for the
				// min and max values.
				sb.AppendFormat("      {0}^.{1} := {2};\r\n",
							LB_pVarAxis,
							STR_AX_rNumRotationAngle,
							FloatFormat.Free(axis3.RotAngle));

				sb.AppendFormat("      {0}^.{1} := {2};\r\n",
							   LB_pVarAxis,
							   STR_AX_xNumRotationAlignToMark,
							   axis3.RotAligned ? "TRUE" : "FALSE");

				if (!String.IsNullOrEmpty(axis3.TLNumRep))
				{
					EXYCodeGenPosition position = EXYCodeGenPosition.XYCGPosNumber;
					// check if the variable is defined only in RT >= 4.7 with 2 parameter                                            
                    long posInElement = GetPosition(position, 0, posInPacket + 1);
					sb.AppendFormat(
"\t{{IF defined(pou:__{0}__GVL)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t{{IF defined(irrelevantdefinejustforrefactoring_shouldneverbedefined)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\ti := SIZEOF({{p {1}}}{0});\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}",
					axis3.TLNumRep, posInElement);
				}
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n",
							   LB_pVarAxis,
							   STR_AX_wsTLNumberReplace,
							   axis3.TLNumRep);

				if (!String.IsNullOrEmpty(axis3.TLNumRep))
				{
					// Text-list number replacement needs the DynamicTextIterateIndices POU;
					// without it the generated code fails to compile with the version message.
					sb.AppendLine("      {IF NOT defined(pou:DynamicTextIterateIndices)}");
					sb.AppendFormat("      {{error '{0}' show_compile}}\r\n", Strings.RequiredRuntimeVersionForFeatureCompareAX_TLRepNum);
					sb.AppendLine("      {END_IF}");
				}
			}

			// Set format strings
			IXYChartPropertiesAxis4 axis4 = axis as IXYChartPropertiesAxis4;
			if (axis4 != null)
			{
				SetAxisFormatString(axis4, sb, posInPacket);

				// Two line labels
				sb.AppendFormat("      {0}^.{1} := {2};\r\n",
							   LB_pVarAxis,
							   LB_twoLineLabels,
							   axis4.TwoLineLabels);
			}
			
            CreateAxesPacketStatementsSingleAxisBackgroundImage(sb, axis);

			CreateAxesPacketStatementsSingleAxisLabel(sb, axis, posInPacket);
			// Level lines are written into aLevelLine starting at index 1.
			int ix2 = 1;
			CreateAxesPacketStatementsSingleAxisLeveLines(sb, axis, k, ix2, posInPacket);

			// Both pointer arrays are filled at slot k: _aAxisVar with the user pointer and
			// _aAxisVarProper with the local one.
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aAxisVar, k, LB_pVarAxisUser);
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aAxisVarProper, k, LB_pVarAxis);
			sb.AppendLine();
		}
        
		/// <summary>
		/// Default format when the designer left none. Date and LDate get a day-month-year pattern,
		/// DT and LDT add the time of day, and the time types show only the time; any other type
		/// yields an empty string.
		/// </summary>
		private string GetAxisDefaultFormatString(TypeClass varType)
        {
            string defFormatStr = string.Empty;

            switch (varType)
            {
                case TypeClass.Date:
                case TypeClass.LDate:
                    defFormatStr = "%t[dd-MM-yyyy]";
                    break;

                case TypeClass.DateAndTime:
                    defFormatStr = "%t[dd-MM-yyyy HH:mm:ss]";
                    break;
                case TypeClass.LDateAndTime:
                    defFormatStr = "%t[dd-MM-yyyy HH:mm:ss]";
                    break;

                case TypeClass.Time:
                case TypeClass.TimeOfDay:
                case TypeClass.LTime:
                case TypeClass.LTimeOfDay:
                    defFormatStr = "%t[HH:mm:ss]";
                    break;
            }
            return defFormatStr;
        }

		//gets the curve's variable type if gotten from text then it varType's been defined by curve
		private string GetAxisVarTypeFromCurve(IXYChartPropertiesAxis4 axis4)
		{
			IXYChartPropertiesCurve[] curvesArr = _packet.Curves;
			if (axis4.AxisPosition == EXYAxisPosition.Axis_Left)
			{
			    return curvesArr.Length > 0 ? GetArrayType(curvesArr[0].DataXVariableBaseType).ToUpper() : String.Empty;
			}
			else
			{
    		    foreach (var i in curvesArr)
    			{
    				if (i.AxisToUse == axis4.AxisName)
    				{
    					return GetArrayType(i.DataYVariableBaseType).ToUpper();
    				}
    			}
    		    return String.Empty;
			}
			
		}
		
		//Both axes have to be the same type
		private Dictionary<string, TypeClass> GetAxisTypesDict(out TypeClass xAxisType)
		{
			xAxisType= TypeClass.None;
			Dictionary<string, TypeClass> res = new Dictionary<string, TypeClass>();
			foreach (var i in _packet.Axes)
			{
				if (!i.Autoscale)
				{
					if (i.AxisName == X_AXIS_NAME)
					{
						xAxisType = ((IXYChartPropertiesAxis4) i).AxisDataType;
					}
					else
					{
						res[i.AxisName] = ((IXYChartPropertiesAxis4) i).AxisDataType;
					}
				}
			}
			
			return res;
		}

		/// <summary>
		/// Adopts a curve's type into the axis only when that type is date or time based: the Y
		/// type if the curve is attached to this axis, otherwise the X type if this is AxisX. It
		/// writes AxisDataType on the packet's own axis object, so later reads see the new type.
		/// </summary>
		private void SetAxisTypeByCurve(IXYChartPropertiesCurve curve, IXYChartPropertiesAxis4 curAxis, TypeClass xArrValueType, TypeClass yArrValueType)
		{
			if (curve.AxisToUse == curAxis.AxisName)
			{
				if (isDateOrTimeBasedType(yArrValueType.ToString()))
				{
					curAxis.AxisDataType = yArrValueType;
				}
			}
			else if (curAxis.AxisName == X_AXIS_NAME)
			{
				if (isDateOrTimeBasedType(xArrValueType.ToString()))
				{
					curAxis.AxisDataType = xArrValueType;
				}
			}
		}

		/// <summary>
		/// For each curve, a Y element type that differs from its axis's fixed type is an error
		/// only if the axis type is date or time based, and the first Y type seen fills axes
		/// without a fixed type. X types must all match AxisX's type or the first curve's, with an
		/// error only when one side is date or time based.
		/// </summary>
		private void CheckCurveTypes(StringBuilder sb, int posInPacket, IXYChartPropertiesAxis4 curAxis)
		{
			string sPos = string.Empty;
			IXYChartPropertiesCurve[] curvesArr = _packet.Curves;
			TypeClass xAxisType;
			var axisTypesDict = GetAxisTypesDict(out xAxisType);
			Guid app = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			ILanguageModelManager lmm = APEnvironment.LanguageModelMgr;
			for (int i =0; i<curvesArr.Length; i++)
			{
				var curXArrValueType = global::VisuUtilities.LanguageModelUtils.GetArrayType(lmm, curvesArr[i].DataXVariable, app);
				var curYArrValueType = global::VisuUtilities.LanguageModelUtils.GetArrayType(lmm, curvesArr[i].DataYVariable, app);
				
				//Check for each axis if it has the same type (if datetimebased)
				if (axisTypesDict.ContainsKey(curvesArr[i].AxisToUse))
				{
					if (axisTypesDict[curvesArr[i].AxisToUse] != curYArrValueType)
					{
						if (isDateOrTimeBasedType(axisTypesDict[curvesArr[i].AxisToUse].ToString().ToUpper()))
						{
							// Curve index i and axis posInPacket + 1 go to GetPosition, which uses
							// the curve number whenever i is above 0.
							sPos = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveStandardVar, i, posInPacket + 1);
							AppendVariableErrorMessage(sb, Strings.XY_ERR_NotMatchingVariableType, curvesArr[i].DataYVariable, sPos, "          ");
						}
					}
				}
				else
				{
					//Save type
					axisTypesDict[curvesArr[i].AxisToUse] = curYArrValueType;
				}

				if (curAxis != null)
				{
					//Compare x axis type to cur variable or set if not set
					SetAxisTypeByCurve(curvesArr[i], curAxis, curXArrValueType, curYArrValueType);
				}
				
				//Global x axis variable must be the same
				if (xAxisType == TypeClass.None)
				{
					xAxisType = curXArrValueType;
				}
				else if(xAxisType != curXArrValueType)
				{
					if (isDateOrTimeBasedType(curXArrValueType.ToString()) || isDateOrTimeBasedType(xAxisType.ToString()))
					{
						sPos = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveStandardVar, i, posInPacket + 1);
						AppendVariableErrorMessage(sb, Strings.XY_ERR_NotMatchingVariableType, curvesArr[i].DataXVariable, sPos, "          ");
					}
				}

			}
		}
		
		/// <summary>
		/// Expects an upper-case name. It first matches upper-cased elementary TypeClass names (so
		/// DATEANDTIME), then the additional spellings, e.g. DT or DATE_AND_TIME giving
		/// DateAndTime. Unknown names, and additional spellings not in the switch, give
		/// TypeClass.None.
		/// </summary>
		private TypeClass GetVarTypeFromString(String str)
		{
			foreach(var i in s_AllTypes)
			{
				if (i.ToString().ToUpper().Equals(str))
				{
					return i;
				}
			}

			foreach (var i in TypeArrays.s_AdditionalTimeTypes)
			{
				if (i.ToString().Equals(str))
				{
					switch (i)
					{
						case AdditionalTimeTypes.DATE_AND_TIME:
						case AdditionalTimeTypes.DT:
							return TypeClass.DateAndTime;
						case AdditionalTimeTypes.TIME_OF_DAY:
						case AdditionalTimeTypes.TOD:
							return TypeClass.TimeOfDay;
						case AdditionalTimeTypes.LTIME_OF_DAY:
						case AdditionalTimeTypes.LTOD:
							return TypeClass.LTimeOfDay;
						case AdditionalTimeTypes.LDATE_AND_TIME:
						case AdditionalTimeTypes.LDT:
							return TypeClass.LDateAndTime;
					}
				}
			}
			return TypeClass.None;
		}

        /// <summary>
        /// For a text-list format it only sets formatStrTLDTBased TRUE and leaves formatStr as it
        /// is. Otherwise it wraps a plain pattern, e.g. HH:mm becomes %t[HH:mm], and keeps a
        /// pattern that already starts with %t.
        /// </summary>
        private void GenerateDTBasedFormatString(StringBuilder sb, ref string formatStr, bool isTextlist)
        {
    		if (isTextlist)
    		{
    			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, BOOL_AX_formatStrTLDTBased, "TRUE");
    		}
    		else
            if (!formatStr.StartsWith("%t"))
            {
                formatStr = "%t[" + formatStr + "]";
            }
        }
		
		/// <summary>
		/// An empty format takes the type's default. For a set format, an empty text-list lookup
		/// result makes it a text-list reference: it is written to formatStrTL, and its ID is
		/// referenced through the guarded GVL block. Otherwise formatStr receives the literal,
		/// wrapped with %t first for date and time axes.
		/// </summary>
		private void SetAxisFormatString(IXYChartPropertiesAxis4 axis4, StringBuilder sb, int posInPacket)
		{
			string varArrType = GetAxisVarTypeFromCurve(axis4);

			TypeClass varType = GetVarTypeFromString(varArrType);
			string frmstr = axis4.FormatStr.ToString();
			bool textListUsed = false;

			if (frmstr == String.Empty)
			{
				frmstr = GetAxisDefaultFormatString(varType);
			}
			else
			{
				//check if Text list
				string sText = String.Empty;
                int appHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                APEnvironment.CreateTextListHelper().LoadTextFromTextList(appHandle, axis4.FormatStr, out sText);
				// Empty text from the lookup selects the text-list path; the format string itself
				// is then passed as a STRING address.
				if (sText == String.Empty)
				{
					textListUsed = true;
                    sb.AppendFormat("      {0}^.{1} := ADR('{2}');\r\n", LB_pVarAxis, STR_AX_formatStrTL,
                        axis4.FormatStr.ToString());
				}
				if ((varType == TypeClass.Date) || (varType == TypeClass.DateAndTime) 
                || (varType == TypeClass.TimeOfDay) || (varType == TypeClass.Time) 
                || (varType == TypeClass.LTimeOfDay) || (varType == TypeClass.LDate) 
                || (varType == TypeClass.LDateAndTime) || (varType == TypeClass.LTime))
				{
                    GenerateDTBasedFormatString(sb, ref frmstr, textListUsed);
				}
			}

            if (!textListUsed)
			{
                //change to simple string variables
                if (VisualOptionsWatcher.Singleton.UseUnicodeStrings) 
	            {
	                sb.AppendFormat("      {0}^.{1} := ADR(\"{2}\");\r\n", LB_pVarAxis, STR_AX_formatStr,
		                frmstr.ToString());
	            }
				else
				{
	                sb.AppendFormat("      {0}^.{1} := ADR('{2}');\r\n", LB_pVarAxis, STR_AX_formatStr,
		                 frmstr.ToString());
	            }
			    
			}
            else
            {
                // The text-list ID is the part before the first '.', as in AddLabel.
                var textListId = axis4.FormatStr.Split('.')[0];
                if (!string.IsNullOrEmpty(textListId))
                {
                    var p = EXYCodeGenPosition.XYCGPosStandAxisFormatStrViaTLIdCreation;
                    long pos = GetPosition(p, 0, posInPacket + 1);
                    sb.AppendFormat(
"\t{{IF defined(pou:__{0}__GVL)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t{{IF defined(irrelevantdefinejustforrefactoring_shouldneverbedefined)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\ti := SIZEOF({{p {1}}}{0});\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}",
                            textListId,
                            pos);
                }
            }
		}

		/// <summary>
		/// Same pattern as the element pointers, at slot k: pVarAxis is always the local slot,
		/// pVarAxisUser becomes the customer variable when defined, and _axisIsLocVar[k] records
		/// which one was chosen.
		/// </summary>
		private void CreateAxesPacketStatementsVarPointers(StringBuilder sb, IXYChartPropertiesAxis axis, int k, int posInPacket)
		{
			string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosDefineAxisPointers, 0, posInPacket + 1);
			sb.AppendFormat("      {0}\r\n", stDefinePosition);

			sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarAxis, LB__axisLocVar, k);

			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", axis.VariableAxis);
			sb.AppendFormat("        {{IF NOT hastype(variable:{0}, {1})}}\r\n", axis.VariableAxis, LIBID_AXIS_STRUCT);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidVariableType, axis.VariableAxis, stDefinePosition, "          ");
			sb.Append("        {END_IF}\r\n");

			sb.AppendFormat("        {0} := ADR({1}{2});\r\n", LB_pVarAxisUser, stDefinePosition, axis.VariableAxis);
			sb.AppendFormat("        {0}[{1}] := FALSE;\r\n", LB__axisIsLocVar, k);
			sb.AppendLine("      {ELSE}");
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAxVariable, axis.VariableAxis, stDefinePosition, "        ");
			sb.AppendFormat("        {0} := ADR({1}[{2}]);\r\n", LB_pVarAxisUser, LB__axisLocVar, k);
			sb.AppendFormat("        {0}[{1}] := TRUE;\r\n", LB__axisIsLocVar, k);
			sb.AppendLine("      {END_IF}");
		}

		/// <summary>
		/// Case-insensitive match of a type name against both the additional and the standard
		/// date/time type lists.
		/// </summary>
		private static bool isDateOrTimeBasedType(String type)
		{
			var lType = type.ToUpper();
			foreach (var valType in TypeArrays.s_AdditionalTimeTypes)
			{
				if (valType.ToString().ToUpper() == lType)
				{
					return true;
				}
			}

			foreach (var valType in TypeArrays.s_TimeDateTypes)
			{
				if (valType.ToString().ToUpper() == lType)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes rMin or rMax. With no variable string, the designer's number is written.
		/// Otherwise the string's literal type, or its variable type when it is not a literal,
		/// decides the result. The literal type found is reported through literal for
		/// MinMaxValueMatchCheck.
		/// </summary>
		private void CreateAxisStartStop(StringBuilder sb, double val, String varStr, EXYVariableAttrib eXYVariableAttrib, bool min, out String literal)
		{
			literal = null;
			string stVal = FloatFormat.Free(val);
			string literalType = String.Empty;
			bool isTimeBased = false;
			bool dtBased = false;
			if (varStr.Length > 0)  //Like 2.4 in "AX1.gr.AxisX.MinValueVar": 2.4
			{
				// An empty result means the string is not a literal, so it is looked up as a
				// variable to learn whether its type is date or time based.
				literalType = global::VisuUtilities.LanguageModelUtils.GetLiteralExpressionType(APEnvironment.LanguageModelMgr, varStr);
				
				if (String.IsNullOrEmpty(literalType))  //If not a literal without quotation marks
				{
					
					dtBased = isDateOrTimeBasedType(global::VisuUtilities.LanguageModelUtils.GetVariableType(APEnvironment.LanguageModelMgr, varStr, 
						APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication).ToString().ToUpper());
				}
				else if (literalType == "STRING")  //Var not used yet
				{
					// A string literal emits no rMin or rMax line at all and leaves literal null.
					return;
				}

				literal = literalType;
				isTimeBased = isDateOrTimeBasedType(literalType);

				// Expressions, and literals that are not date or time, are copied verbatim, e.g.
				// 100. Date/time literals or variables are wrapped, e.g. myTime becomes
				// TO_REAL(myTime). A plain numeric variable falls through to the designer's static
				// value, and its live value is bound through the axis provider's minVar or maxVar.
				if (((eXYVariableAttrib & EXYVariableAttrib.VAR_ATTR_IS_EXPRESSION) != 0) || ((eXYVariableAttrib & EXYVariableAttrib.VAR_ATTR_IS_LITERAL) != 0 && !isTimeBased && !dtBased))
				{
					stVal = varStr;
				}
				else if (isTimeBased || dtBased)
				{
					stVal = "TO_REAL(" + varStr + ")";
					literal = literalType;
				}
			}

			if (min)
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMin, stVal);
			else
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMax, stVal);
		}

        /// <summary>
        /// Axes without Axis2 get fixed numbers only. The type checks run only for Axis4 axes that
        /// have a data type set and autoscale off.
        /// </summary>
        private void CreateAxesPacketStatementsSingleAxisPositionStartStop(StringBuilder sb, IXYChartPropertiesAxis axis, IXYChartPropertiesAxis2 axis2, int posInPacket)
		{
			if (axis2 == null)
			{
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMin, FloatFormat.Free(axis.MinValue));
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_rMax, FloatFormat.Free(axis.MaxValue));
				// Position and autoscale not defined in axis inspector.
			}
			else
			{
				string minVarStrLiteralType;
				CreateAxisStartStop(sb, axis.MinValue, axis2.MinValueVar, axis2.MinValueVarAttrib, true, out minVarStrLiteralType);
				string maxVarStrLiteralType;
				CreateAxisStartStop(sb, axis.MaxValue, axis2.MaxValueVar, axis2.MaxValueVarAttrib, false, out maxVarStrLiteralType);

				//For exceptions of types differences
                if (axis2 is IXYChartPropertiesAxis4)
                {
                    var axis4 = (IXYChartPropertiesAxis4)axis2;
                    if (axis4.AxisDataType == TypeClass.None || axis.Autoscale) return;

                    CheckCurveTypes(sb, posInPacket, axis4);

                    MinMaxValueMatchCheck(sb, axis4, minVarStrLiteralType, maxVarStrLiteralType, posInPacket);
				}
			}

		}

		private void MinMaxValueMatchCheck(StringBuilder sb, IXYChartPropertiesAxis4 axis4, string minLiteralType, string maxLiteralType, int posInPacket)
		{
			var sPos = string.Empty;
			ILanguageModelManager lmm = APEnvironment.LanguageModelMgr;
			Guid app = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			string axisType = axis4.AxisDataType.ToString().ToUpper();

			bool valMinIsLiteral = !String.IsNullOrEmpty(minLiteralType);
			bool valMaxIsLiteral = !String.IsNullOrEmpty(maxLiteralType);

		    if (!valMinIsLiteral && global::VisuUtilities.LanguageModelUtils.GetVariableType(lmm, axis4.MinValueVar, app) != axis4.AxisDataType)
            {
                AppendVariableErrorMessage(sb, Strings.XY_ERR_NotMatchingAxMinType, axis4.MinValueVar, sPos, "        ");
            }
			if (!valMaxIsLiteral)
			{
				var maxVarType = global::VisuUtilities.LanguageModelUtils.GetVariableType(lmm, axis4.MaxValueVar, app);
				if (maxVarType != axis4.AxisDataType && !global::VisuUtilities.LanguageModelUtils.IsTypeNumericOrEq(maxVarType.ToString().ToUpper(), axisType))
                {
                    AppendVariableErrorMessage(sb, Strings.XY_ERR_NotMatchingAxMaxType, axis4.MaxValueVar, sPos, "        ");
                }
            }
			else
			{
				if (!global::VisuUtilities.LanguageModelUtils.IsTypeNumericOrEq(maxLiteralType.ToUpper(), axisType))
					AppendAxisMinMaxError(false, sb, axis4, maxLiteralType, sPos);
			}

			if (valMinIsLiteral && !global::VisuUtilities.LanguageModelUtils.IsTypeNumericOrEq(minLiteralType.ToUpper(), axisType))
				AppendAxisMinMaxError(true, sb, axis4, minLiteralType, sPos);
		}

		/// <summary>
		/// A literal of a known additional time type that does not fit the axis is reported as a
		/// type mismatch; any other literal type is reported as an invalid literal.
		/// </summary>
		private void AppendAxisMinMaxError(bool axisMin, StringBuilder sb, IXYChartPropertiesAxis4 axis4, string literalType, string sPos)
		{
			if (axisMin)
			{
				if(isLiteralValid(literalType))
					AppendVariableErrorMessage(sb, Strings.XY_ERR_NotMatchingAxMinType, axis4.MinValueVar, sPos, "        ");
				else
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAxMinLiteral, axis4.MinValueVar, sPos, "        ");
			}
			else
			{
				if (isLiteralValid(literalType))
					AppendVariableErrorMessage(sb, Strings.XY_ERR_NotMatchingAxMaxType, axis4.MaxValueVar, sPos, "        ");
				else
					AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidAxMaxLiteral, axis4.MaxValueVar, sPos, "        ");
			}
		}


		/// <summary>
		/// Only the additional time-type spellings count as valid; the input is upper-cased before
		/// comparison.
		/// </summary>
		private bool isLiteralValid(String literalType)
		{
			var type = literalType.ToUpper();
			foreach (var valType in TypeArrays.s_AdditionalTimeTypes)
			{
				if (valType.ToString() == type)
				{
					return true;
				}
			}
			return false;
		}

		private void CreateAxesPacketStatementsSingleAxisLabel(StringBuilder sb, IXYChartPropertiesAxis axis, int posInPacket)
		{
			// Axes without a label ID emit nothing here.
			if (axis.LabelID == String.Empty)
				return;

			sb.AppendLine();
			sb.AppendLine("      // Label");

			string stStruct = string.Format("{0}^", LB_pVarAxis);
			AddLabel(sb, axis.LabelID, axis.LabelRotation, axis.LabelFont, stStruct, posInPacket, false);

			
			// Without a label color the font color is written as 0.
			if (axis.LabelUseColor)
			{
				string stMemberElem = string.Format("{0}^.{1}.Color", LB_pVarAxis, STR_LAB_font);
				AddStyleColorAssignment(sb, axis.LabelColor, stMemberElem);
			}
			else
				sb.AppendFormat("      {0}^.{1}.Color := 0;\r\n", LB_pVarAxis, STR_LAB_font);
		}

		/// <summary>
		/// Builds an OR of GVL_AXIS constants, one per bit set in axis.Options. For example,
		/// Options 5 yields the VIS_NUM_DISABLE and VIS_MAXNUM_DISABLE constants joined with OR,
		/// each prefixed with the namespace and GVL_AXIS. With no bits set, dwFlags is not written.
		/// </summary>
		private void CreateAxesPacketStatementsSingleAxisOption(StringBuilder sb, IXYChartPropertiesAxis axis)
		{
			string options;
			StringBuilder sbOption = new StringBuilder();

			for (int i=0; i < s_Option.Length; i++)
			{
				if (GetOption((EXYAxisOption)s_Option[i].valuePK, axis))
				{
					if (sbOption.Length != 0)
						sbOption.Append(" OR ");

					sbOption.Append(LIBID_NAME_SPACE);
					sbOption.Append(".");
					sbOption.Append(LIBID_GVL_AXIS);
					sbOption.Append(".");
					sbOption.Append(s_Option[i].literalRT);
				}
			}
			options = sbOption.ToString();

			if (options.Length > 0)
				sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarAxis, STR_AX_dwFlags, options);
		}

		/// <summary>
		/// ix2 numbers aLevelLine entries from the caller's start value upward, one per designer
		/// line, in order. Value, style, color and label position are written only when set; the
		/// width always goes through AddLineWidth, which skips 0.
		/// </summary>
		private void CreateAxesPacketStatementsSingleAxisLeveLines(StringBuilder sb, IXYChartPropertiesAxis axis, int k, int ix2, int posInPacket)
		{
			string stMemberElem;
			foreach(IXYChartPropertiesLevelLine levelLine in axis.LevelLines)
			{
				sb.AppendFormat("      // Axis {0}, level line {1}\r\n", k, ix2);
				if (levelLine.LineUseValue)
				{
					sb.AppendFormat("      {0}^.{1}[{2}].{3} := TRUE;\r\n",
								LB_pVarAxis,
								STR_AX_aLevelLine,
								ix2,
								STR_LL_xEnable);

					sb.AppendFormat("      {0}^.{1}[{2}].{3} := {4};\r\n",
								LB_pVarAxis,
								STR_AX_aLevelLine,
								ix2,
								STR_LL_rValue,
								FloatFormat.Free(levelLine.LineValue));
				}

				if (levelLine.LineStyle != 0)
				{
					string stLiteral = GetEnumString(s_PenStyle, (int)levelLine.LineStyle);
					sb.AppendFormat("      {0}^.{1}[{2}].{3} := {4}.{5}.{6};\r\n",
								LB_pVarAxis,
								STR_AX_aLevelLine,
								ix2,
								STR_LL_eLineStyle,
								LIBID_NAME_SPACE,
								LIBID_ENUM_PEN_STYLE,
								stLiteral);
				}

				stMemberElem = string.Format("{0}^.{1}[{2}].{3}", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_iLineWidth);
				AddLineWidth(sb, levelLine.LineWidth, stMemberElem);

				if (levelLine.LineUseColor)
				{

					stMemberElem = string.Format("{0}^.{1}[{2}].{3}", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LL_diColor);
					AddStyleColorAssignment(sb, levelLine.StyleColor, stMemberElem);
				}

				if (levelLine.LabelID != String.Empty)
				{
					string stStruct = string.Format("{0}^.{1}[{2}]", LB_pVarAxis, STR_AX_aLevelLine, ix2);
					AddLabel(sb, levelLine.LabelID, levelLine.LabelRotation, levelLine.LabelFont, stStruct, posInPacket, true);

					if (levelLine.LabelPosition != EXYLvLLabelPosition.XY_LVLLABEL_INLINE)
					{
						string stLiteral = GetEnumString(s_LvLabelPos, (int)levelLine.LabelPosition);
						sb.AppendFormat("      {0}^.{1}[{2}].{3} := {4}.{5}.{6};\r\n",
									   LB_pVarAxis,
									   STR_AX_aLevelLine,
									   ix2,
									   STR_LL_ePosition,
									   LIBID_NAME_SPACE,
									   LIBID_ENUM_LVLINELABEL_POS,
									   stLiteral);
					}

					// After a level-line label is written, its font color is written as 0.
					sb.AppendFormat("      {0}^.{1}[{2}].{3}.Color := 0;\r\n", LB_pVarAxis, STR_AX_aLevelLine, ix2, STR_LAB_font);
				}

				ix2++;
			}
		}

		/// <summary>
		/// Same as the element background image, but written through pVarAxis.
		/// </summary>
		private void CreateAxesPacketStatementsSingleAxisBackgroundImage(StringBuilder sb, IXYChartPropertiesAxis axis)
		{
			if (axis.BackgroundImageID != String.Empty)
			{
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n",
							   LB_pVarAxis,
							   STR_AX_wsIPImage,
							   axis.BackgroundImageID);

				if (axis.BackgroundImageStyle != EXYBackgroundImageStyle.Anisotropic)
				{
					string stLiteral = GetEnumString(s_ImageType, (int)axis.BackgroundImageStyle);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n", 
										LB_pVarAxis, 
										STR_AX_eImgStyle, 
										LIBID_NAME_SPACE,
										LIBID_ENUM_IMAGE_STYLE, 
										stLiteral);
				}

				if (axis.BackgroundUseImageTranspColor)
				{
					string stMemberElem = string.Format("{0}^.{1}", LB_pVarAxis, STR_AX_diImgTranspColor);
					AddStyleColorAssignment(sb, axis.BackgroundImageTranspColor, stMemberElem);
				}
			}
		}

		#endregion

		#region Curves

		/// <summary>
		/// No curves adds XY_ERR_NoCurves. Afterwards CheckCurveTypes runs with no axis and
		/// posInPacket 0, so it only reports mismatches and adopts no types.
		/// </summary>
		private void CreateCurvesPacketStatements(StringBuilder sb)
		{
			IXYChartPropertiesCurve[] arrPropCurves = _packet.Curves;
			_numCurves = arrPropCurves.Length;

			sb.AppendLine("//************************************");
			sb.AppendLine("// Curves, customer struct data");
			if (_numCurves > 0)
			{
				int i = 0;
				foreach(IXYChartPropertiesCurve curve in arrPropCurves)
				{
					CreateCurvesPacketStatementsSingleCurve(sb, curve, i);
					i++;
				}
			}
			else
				AppendErrorMessage(sb, Strings.XY_ERR_NoCurves);

            CheckCurveTypes(sb, 0, null);
		}

		/// <summary>
		/// All three chart helpers are called for every curve and each checks the chart type
		/// itself. The line helper also covers area curves (color, width, style, points), the area
		/// helper adds the fill settings, and the bar helper sets the bar colors.
		/// </summary>
		private void CreateCurvesPacketStatementsSingleCurve(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket)
		{
			
			IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;		              
			
			sb.AppendLine("      //---------------------------------");
			sb.AppendFormat("      // Curve {0}\r\n", posInPacket);

			// Without a customer curve variable both pointers address the same local slot, and
			// _curveIsLocVar records that.
			if (curve.CurveVariable.Length == 0)
			{
				// Default to local variable
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarCurve, LB__curveLocVar, posInPacket);
				sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarCurveUser, LB__curveLocVar, posInPacket);
				sb.AppendFormat("      {0}[{1}] := TRUE;\r\n", LB__curveIsLocVar, posInPacket);
			}
			else
			{
				CreateCurvesPacketStatementsVarPointers(sb, curve.CurveVariable, posInPacket);
			}

			sb.AppendLine();
			sb.AppendLine("      // Name, axis to use");
			sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarCurve, STR_CV_wsCvName, curve.CurveName);
			sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n", LB_pVarCurve, STR_CV_wsAxAttach, curve.AxisToUse);

			sb.AppendLine();
			sb.AppendLine("      // Chart type");
			string stLiteral = GetEnumString(s_CvChartType, (int)curve.ChartType);
			sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
								LB_pVarCurve,
								STR_CV_eCharType,
								LIBID_NAME_SPACE,
								LIBID_ENUM_CV_CHART_TYPE,
								stLiteral);

			// LINE CHART
			CreateCurvesPacketStatementsLineChart(sb, curve, curve2);
			// END OF LINE CHART


			// AREA CHART
				CreateCurvesPacketStatementsAreaChart(sb, curve2);
			// END OF AREA CHART


			// BAR CHART
			CreateCurvesPacketStatementsBarChart(sb, curve);
			// END OF BAR CHART


			if (curve.Priority != 0)
			{
				// General, execution
				sb.AppendLine();
				sb.AppendLine("      // Priority");
				sb.AppendFormat("      {0}^.{1} := {2};\r\n",
								LB_pVarCurve,
								STR_CV_iPriority,
								curve.Priority);
			}

			// Priority and heap size are written only when nonzero, leaving the struct defaults
			// otherwise.
			if (curve.HeapSize != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Heap");
				sb.AppendFormat("      {0}^.{1} := {2};\r\n",
								LB_pVarCurve,
								STR_CV_iCurveHeapSize,
								curve.HeapSize);
			}

			// A reference curve name also brings its color; without one, neither is written.
			if (curve.ReferenceCurveToUse.Length != 0)
			{
				sb.AppendLine();
				sb.AppendLine("      // Reference curve");
				sb.AppendFormat("      {0}^.{1} := \"{2}\";\r\n",
								LB_pVarCurve,
								STR_CV_wsRefCurve,
								curve.ReferenceCurveToUse);

				string stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorRef);
				AddStyleColorAssignment(sb, curve.ReferenceCurveColor, stMemberElem);
			}

			CreateCurvesPacketStatementsDataXMinMax(sb, curve2);

			sb.AppendLine();
			// Curves use their packet index as slot, unlike axes, which are remapped.
			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aCurveVar, posInPacket, LB_pVarCurveUser);

			sb.AppendFormat("      {0}[{1}] := {2};\r\n", LB__aCurveVarProper, posInPacket, LB_pVarCurve);
			sb.AppendLine();
		}

		private void CreateCurvesPacketStatementsVarPointers(StringBuilder sb, string stCurveVariable, int posInPacket)
		{
			string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveStandardVar, posInPacket + 1, 0);
			sb.AppendFormat("      {0}\r\n", stDefinePosition);

			sb.AppendFormat("      {0} := ADR({1}[{2}]);\r\n", LB_pVarCurve, LB__curveLocVar, posInPacket);

			sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", stCurveVariable);
			sb.AppendFormat("        {{IF NOT hastype(variable:{0}, {1})}}\r\n", stCurveVariable, LIBID_CURVE_STRUCT);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidVariableType, stCurveVariable, stDefinePosition, "          ");
			sb.Append("        {END_IF}\r\n");

			sb.AppendFormat("        {0} := ADR({1}{2});\r\n", LB_pVarCurveUser, stDefinePosition, stCurveVariable);
			sb.AppendFormat("        {0}[{1}] := FALSE;\r\n", LB__curveIsLocVar, posInPacket);
			sb.AppendLine("      {ELSE}");
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvVariable, stCurveVariable, stDefinePosition, "        ");
			sb.AppendFormat("        {0} := ADR({1}[{2}]);\r\n", LB_pVarCurveUser, LB__curveLocVar, posInPacket);
			sb.AppendFormat("        {0}[{1}] := TRUE;\r\n", LB__curveIsLocVar, posInPacket);
			sb.AppendLine("      {END_IF}");
		}

		/// <summary>
		/// Only literal or expression indexes are written into the struct here. Variable indexes
		/// are bound through the curve provider's indexMinVar and indexMaxVar by the ArrayIndex
		/// helpers, which handle the opposite case.
		/// </summary>
		private static void CreateCurvesPacketStatementsDataXMinMax(StringBuilder sb, IXYChartPropertiesCurve2 curve2)
		{
			if (curve2 == null)
				return;

			if (curve2.DataIxMinValue.Length == 0 && curve2.DataIxMaxValue.Length == 0)
				return;
				
			sb.AppendLine();
			sb.AppendLine("      // Array indexes");

			if (curve2.DataIxMinValue.Length > 0)
			{
				if (((curve2.DataIxMinValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_EXPRESSION) != 0) || ((curve2.DataIxMinValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_LITERAL) != 0))
				{
					sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarCurve, STR_CV_diIndexMin, curve2.DataIxMinValue);
				}
			}

			if (curve2.DataIxMaxValue.Length > 0)
			{
				if (((curve2.DataIxMaxValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_EXPRESSION) != 0) || ((curve2.DataIxMaxValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_LITERAL) != 0))
				{
					sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pVarCurve, STR_CV_diIndexMax, curve2.DataIxMaxValue);
				}
			}
		}

		private void CreateCurvesPacketStatementsLineChart(StringBuilder sb, IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			// The line branch also runs for area curves, so both share the color, width, style and
			// point settings.
			if (curve.ChartType == EXYCurveChartType.XY_CURVE_CHARTTYPE_LINE
				|| (curve2 != null && curve2.ChartType ==  EXYCurveChartType.XY_CURVE_CHARTTYPE_AREA))
			{
				string stMemberElem;

				// Line or area colorr
				if (curve.ChartUseLineColor)
				{
					stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColor);
					AddStyleColorAssignment(sb, curve.ChartLineStyleColor, stMemberElem);
				}

				// The line type applies only to line charts, and the default LINE is not written.
				if (curve.ChartType == EXYCurveChartType.XY_CURVE_CHARTTYPE_LINE)
				{
					// Line type
					if (curve.ChartLineLineType != EXYCurveLineType.XY_CURVE_LINE_LINE)
					{
						string stLiteral = GetEnumString(s_ChartLineType, (int)curve.ChartLineLineType);
						sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
											LB_pVarCurve,
											STR_CV_eLineType, 
											LIBID_NAME_SPACE, 
											LIBID_ENUM_CHART_LINE_TYPE, 
											stLiteral);
					}
				}

				// Line width
				stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_iLineWidth);
				AddLineWidth(sb, curve.ChartLineLineWidth, stMemberElem);

				// Line style
				stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_eLineStyle);
				AddLineStyle(sb, curve.ChartLineLineStyle, stMemberElem);

				// Point type
				if (curve.ChartLinePointType != EXYPointType.XY_CURVE_POINT_NONE )
				{			
					string stLiteral = GetEnumString(s_PointType, (int)curve.ChartLinePointType);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
										LB_pVarCurve,
										STR_CV_ePointStyle, 
										LIBID_NAME_SPACE, 
										LIBID_ENUM_POINT_STYLE, 
										stLiteral);
				}
			}
		}

		private void CreateCurvesPacketStatementsBarChart(StringBuilder sb, IXYChartPropertiesCurve curve)
		{
			// Fixed is the default bar type and is not written; the three colors are always
			// written for bar curves.
			if (curve.ChartType == EXYCurveChartType.XY_CURVE_CHARTTYPE_BAR)
			{
				// Bar type
				if (curve.ChartBarType != EXYChartBarType.Fixed)
				{
					string stLiteral = GetEnumString(s_ChartBarType, (int)curve.ChartBarType);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
										LB_pVarCurve,
										STR_CV_eBarType,	// Not in datasheet
										LIBID_NAME_SPACE, 
										LIBID_ENUM_CHART_BAR_TYPE, 
										stLiteral);
				}

				// Bar color
				string stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColor);
				AddStyleColorAssignment(sb, curve.ChartBarStyleColorMain, stMemberElem);

				// Bar color alternative
				stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorAlt);
				AddStyleColorAssignment(sb, curve.ChartBarStyleColorAlt, stMemberElem);

				// Bar border color
				stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorBorder);
				AddStyleColorAssignment(sb, curve.ChartBarStyleColorBorder, stMemberElem);

			}
		}

		private void CreateCurvesPacketStatementsAreaChart(StringBuilder sb, IXYChartPropertiesCurve2 curve2)
		{
			// Plain filling is the default and is not written. The alpha is always written in hex,
			// and the gradient only for gradient filling.
			if (curve2 != null && curve2.ChartType == EXYCurveChartType.XY_CURVE_CHARTTYPE_AREA)
			{
				// Area type
				if (curve2.ChartAreaFillingType != EXYCurveFillingType.XY_CURVE_AREA_PLAIN)
				{
					string stLiteral = GetEnumString(s_ChartAreaFillType, (int)curve2.ChartAreaFillingType);
					sb.AppendFormat("      {0}^.{1} := {2}.{3}.{4};\r\n",
										LB_pVarCurve,
										STR_CV_eFillingType,	// Not in datasheet
										LIBID_NAME_SPACE, 
										LIBID_ENUM_CHART_AREA_FILL_TYPE, 
										stLiteral);
				}

				// Area Fill Color
				string stMemberElem;
				if (curve2.ChartAreaUseFillColor)
				{
					stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_diColorFill);
					AddStyleColorAssignment(sb, curve2.ChartAreaFillStyleColor, stMemberElem);
				}

				// Area Fill alpha
				sb.AppendFormat("      {0}^.{1} := 16#{2:X};\r\n",
					   LB_pVarCurve,
					   STR_CV_bTranspFill,
					   curve2.ChartAreaFillAlphaColor);
				// Area Fill gradient
				if (curve2.ChartAreaFillingType == EXYCurveFillingType.XY_CURVE_AREA_GRADIENT)
				{
					stMemberElem = string.Format("{0}^.{1}", LB_pVarCurve, STR_CV_FillGradient);
					AddGradient(sb, curve2.ChartAreaFillGradient, stMemberElem);
				}
			}
		}

		#endregion

		// FB of for the XY Chart Generic Data Provider
		#region Auxiliary FBs for feeding the generic data provider

		private void CreateAxesAuxStatements(StringBuilder sb)
		{

			// Binds each axis provider in slot k, using the same left-last mapping, to the min and
			// max variables, and stores its interface. Axes without Axis2 get null pointers. With
			// no axes the XY_ERR_NoCurves message is emitted.
			IXYChartPropertiesAxis[] arrPropAxes = _packet.Axes;
			_numAxes = arrPropAxes.Length;

			sb.AppendLine("//************************************");
			sb.AppendLine("// Axes, data provider");
			if (_numAxes > 0)
			{
				int k, n, k2, incr;
				n = 0;
				k2 = 0;

				foreach(IXYChartPropertiesAxis axis in arrPropAxes)
				{
					if (axis.AxisPosition == EXYAxisPosition.Axis_Left)
					{
						k = _numAxes - 1;
						incr = 0;
					}
					else
					{
						k = k2;
						incr = 1;
					}

					IXYChartPropertiesAxis2 axis2 = axis as IXYChartPropertiesAxis2;

					sb.AppendLine("      //---------------------------------");
					sb.AppendFormat("      // Axis {0}\r\n", k);

					if (axis2 != null)
					{
                        CreateAxesAuxStatementsAxis(sb, axis2, n, k, true);
					}
					else
					{
						sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar); 	// Min variable					
						sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar);		// Max variable	
					}
					
					sb.AppendLine();
					// Each interface slot takes the provider FB in the same slot.
					sb.AppendFormat("      {0}[{1}] := {2}[{1}];\r\n", LB__itfDataProviderAxis, k, LB__fbDataProviderAxis);
					sb.AppendLine();

					k2 += incr;
					n++;
				}
			}
			else
			{
				AppendErrorMessage(sb, Strings.XY_ERR_NoCurves);
			}
		}

		/// <summary>
		/// True when the min or max string names a variable to bind: it is nonempty, carries
		/// neither the expression nor the literal flag, is not recognized as a literal, and has no
		/// '#', so typed literals such as T#5s are excluded.
		/// </summary>
		private bool isAxisMinMaxVarNotNumeric(EXYVariableAttrib variableAttrib, string MinMaxValueVar, string literalType)
		{
			return MinMaxValueVar.Length > 0 && ((variableAttrib & EXYVariableAttrib.VAR_ATTR_IS_EXPRESSION) == 0) && ((variableAttrib & EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0)
				&& String.IsNullOrEmpty(literalType) && !MinMaxValueVar.Contains("#");
		}

        /// <summary>
        /// complete is true in branch 0, where unbound min and max pointers are zeroed. In branch 3
        /// it is false, so only variable-backed fields are written again.
        /// </summary>
        private void CreateAxesAuxStatementsAxis(StringBuilder sb, IXYChartPropertiesAxis2 axis2, int posInPacket, int k, bool complete)
        {
            sb.AppendLine();
            sb.AppendLine("      // Minimum value");

            string stDefinePosition;
            var minVarStrLiteralType = global::VisuUtilities.LanguageModelUtils.GetLiteralExpressionType(APEnvironment.LanguageModelMgr, axis2.MinValueVar);
            if (isAxisMinMaxVarNotNumeric(axis2.MinValueVarAttrib, axis2.MinValueVar, minVarStrLiteralType))
            {
                stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosMinVarCreation, posInPacket + 1, 0);
                sb.AppendFormat("      {0}\r\n", stDefinePosition);

                sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", axis2.MinValueVar);
                IsVariableTypeOk(sb,
                         EXYCodeGenPosition.XYCGPosMinVarCreation,
                         axis2.MinValueVar,
                         stDefinePosition,
                         Strings.XY_ERR_InvalidAxMinVariableType,
                         "        ");

                sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar, stDefinePosition, axis2.MinValueVar); 					// Min variable						
                sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_varType, stDefinePosition, axis2.MinValueVar); // Type of variable
                sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_diSize, stDefinePosition, axis2.MinValueVar); // Size of variable

                sb.AppendLine("      {ELSE}");
                AppendVariableErrorMessage(sb,
                    Strings.XY_ERR_InvalidAxMinVariable,
                    axis2.MinValueVar,
                    stDefinePosition,
                    "        ");
                sb.AppendFormat("        {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar); 	// Min variable					
                sb.AppendLine("      {END_IF}");
            }
            else if (complete)
            {
                sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderAxis, k, FB_VAR_minVar, FB_GENVAR_pVar); 	// Min variable
            }

			var maxVarStrLiteralType = global::VisuUtilities.LanguageModelUtils.GetLiteralExpressionType(APEnvironment.LanguageModelMgr, axis2.MaxValueVar);
            sb.AppendLine();
            sb.AppendLine("      // Maximum value");
            if (isAxisMinMaxVarNotNumeric(axis2.MaxValueVarAttrib, axis2.MaxValueVar, maxVarStrLiteralType))
            {
                stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosMaxVarCreation, posInPacket + 1, 0);
                sb.AppendFormat("      {0}\r\n", stDefinePosition);

                sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", axis2.MaxValueVar);
                IsVariableTypeOk(sb,
                         EXYCodeGenPosition.XYCGPosMaxVarCreation,
                        axis2.MaxValueVar,
                        stDefinePosition,
                        Strings.XY_ERR_InvalidAxMaxVariableType,
                        "        ");
                sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar, stDefinePosition, axis2.MaxValueVar); 				// Max variable					
                sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_varType, stDefinePosition, axis2.MaxValueVar); // Type of variable
                sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_diSize, stDefinePosition, axis2.MaxValueVar); // Size of variable

                sb.AppendLine("      {ELSE}");
                AppendVariableErrorMessage(sb,
                    Strings.XY_ERR_InvalidAxMaxVariable,
                    axis2.MaxValueVar,
                    stDefinePosition, 
                    "        ");
                sb.AppendFormat("        {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar); 	// Max variable					
                sb.AppendLine("      {END_IF}");
            }
            else if (complete)
            {
                sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderAxis, k, FB_VAR_maxVar, FB_GENVAR_pVar); 	// Max variable
            }
        }

		/// <summary>
		/// Binds each curve's provider in packet order with complete = true; no curves adds
		/// XY_ERR_NoCurves.
		/// </summary>
		private void CreateCurvesAuxStatements(StringBuilder sb)
		{
			IXYChartPropertiesCurve[] arrPropCurves = _packet.Curves;
			_numCurves = arrPropCurves.Length;

			sb.AppendLine("//************************************");
			sb.AppendLine("// Curves, data provider");
			if (_numCurves > 0)
			{
				int i = 0;
				foreach(IXYChartPropertiesCurve curve in arrPropCurves)
				{
					CreateCurvesAuxStatementsCurve(sb, curve, i, true);
					i++;
				}
			}
			else
			{
				AppendErrorMessage(sb, Strings.XY_ERR_NoCurves);
			}
		}

        /// <summary>
        /// GetArrayLimits must run first, because it sets the border fields that every following
        /// helper reads for this curve.
        /// </summary>
        private void CreateCurvesAuxStatementsCurve(StringBuilder sb, 
            IXYChartPropertiesCurve curve, 
            int posInPacket, 
            bool complete)
        {
			IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;
			
			GetArrayLimits(curve);
			CreateCurvesAuxStatementsCurve_ArrayLimits(sb, posInPacket, complete);
			CreateCurvesAuxStatementsDataXandY(sb, curve, posInPacket, curve2);
			CreateCurvesAuxStatementsCurve_Cursor(sb, curve, posInPacket, complete);
			CreateCurvesAuxStatementsCurve_ArrayIndex(sb, curve2, posInPacket, complete);

			sb.AppendLine();
			sb.AppendFormat("      {0}[{1}] := {2}[{1}];\r\n", LB__itfDataProviderCurve, posInPacket, LB__fbDataProviderCurve);
			sb.AppendLine();
        }
		/// <summary>
		/// The borders are written only on the full pass; in branch 3 they keep their
		/// initialization values.
		/// </summary>
		private void CreateCurvesAuxStatementsCurve_ArrayLimits(StringBuilder sb, 
			int posInPacket, 
			bool complete)
		{
			if (complete)
			{
				// Array limits
				sb.AppendLine("      //---------------------------------");
				sb.AppendFormat("      // Curve {0}\r\n", posInPacket);
				sb.AppendLine("      // Array limits");

				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderX1, _stLowerBorderX1);  // x1 StartNumber
				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderX1, _stUpperBorderX1);  // x1 EndNumber

				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderX2, _stLowerBorderX2);  // x2 StartNumber
				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderX2, _stUpperBorderX2);  // x2 EndNumber

				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderY1, _stLowerBorderY1);  // y1 StartNumber
				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderY1, _stUpperBorderY1);  // y1 EndNumber

				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diLowerBorderY2, _stLowerBorderY2);  // y2 StartNumber
				sb.AppendFormat("      {0}[{1}].{2} := {3};\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_diUpperBorderY2, _stUpperBorderY2);  // y2 EndNumber
				sb.AppendLine();
			}
		}

		private void CreateCurvesAuxStatementsCurve_Cursor(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket, bool complete)
		{
			sb.AppendLine();
			sb.AppendLine("      // Cursor variable");
			// The curve's value variable is bound to cursPosVar; without one, the pointer is
			// zeroed only on the full pass.
			if (curve.ValueVariable.Length > 0)
			{
				string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveValueVarCreation, posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stDefinePosition);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve.ValueVariable);
				IsVariableTypeOk(sb,
						EXYCodeGenPosition.XYCGPosCurveValueVarCreation, 
						curve.ValueVariable,
						stDefinePosition,
						Strings.XY_ERR_InvalidCurveValueVariableType, 
						"        ");

				sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_pVar, stDefinePosition, curve.ValueVariable); 					// Cursor variable
				sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_varType, stDefinePosition, curve.ValueVariable); 	// Type of variable
				sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_diSize, stDefinePosition, curve.ValueVariable); 	// Size of variable

				sb.AppendLine("      {ELSE}");
				AppendVariableErrorMessage(sb,
					Strings.XY_ERR_InvalidCurveValueVariable,
					curve.ValueVariable, 
					stDefinePosition,
					"        ");

				sb.AppendFormat("        {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_pVar); 							// Cursor variable													
				sb.AppendLine("      {END_IF}");
			}
			else if (complete)
			{
				sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_cursPosVar, FB_GENVAR_pVar); 							// Cursor variable	
			}
		}

		private void CreateCurvesAuxStatementsCurve_ArrayIndex(StringBuilder sb, 
			IXYChartPropertiesCurve2 curve2, 
			int posInPacket, 
			bool complete)
		{
			sb.AppendLine();
			sb.AppendLine("      // Array indexes");
			// A curve without Curve2 gets both index pointers zeroed, even in branch 3.
			if (curve2 != null)
			{
					CreateCurvesAuxStatementsCurve_ArrayIndex_IxMin(sb, curve2, posInPacket, complete);
					CreateCurvesAuxStatementsCurve_ArrayIndex_IxMax(sb, curve2, posInPacket, complete);
			}
			else
			{
				// default to 0
				sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar); 	// Array index min variable  
				sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar);			// Array index max Variable
			}
		}
		
		private void CreateCurvesAuxStatementsCurve_ArrayIndex_IxMin(StringBuilder sb, IXYChartPropertiesCurve2 curve2, int posInPacket, bool complete)
		{
			// Only a nonempty name that carries neither the expression nor the literal flag is
			// bound as a variable; literal and expression indexes were written into the struct
			// instead.
			if (curve2.DataIxMinValue.Length > 0 
			    && ((curve2.DataIxMinValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_EXPRESSION) == 0) && ((curve2.DataIxMinValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0))
			{
				string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveIXMin, posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stDefinePosition);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve2.DataIxMinValue);
				IsVariableTypeOk(sb,
						EXYCodeGenPosition.XYCGPosCurveIXMin,
						curve2.DataIxMinValue, 
						stDefinePosition,
						Strings.XY_ERR_InvalidCvIXVariableType, 
						"        ");

				sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar, stDefinePosition, curve2.DataIxMinValue); 		// Array index min variable
				sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_varType, stDefinePosition, curve2.DataIxMinValue); 	// Type of variable
				sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_diSize, stDefinePosition, curve2.DataIxMinValue); 	// Size of variable

				sb.AppendLine("      {ELSE}");
				AppendVariableErrorMessage(sb,
						 Strings.XY_ERR_InvalidCvIXVariable,
						curve2.DataIxMinValue,
						stDefinePosition,
						"        ");
				
				sb.AppendFormat("        {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar); 							// Array index min variable	
				sb.AppendLine("      {END_IF}");
			}
			else if (complete)
			{
				sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMinVar, FB_GENVAR_pVar); 	// Array index min variable 
			}	
		}
		
		private void CreateCurvesAuxStatementsCurve_ArrayIndex_IxMax(StringBuilder sb, IXYChartPropertiesCurve2 curve2, int posInPacket, bool complete)
		{
			// Mirror of the minimum-index binding, for indexMaxVar and XYCGPosCurveIXMax.
			if (curve2.DataIxMaxValue.Length > 0 
			    && ((curve2.DataIxMaxValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_EXPRESSION) == 0) && ((curve2.DataIxMaxValueAttrib & EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0))
			{
				string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveIXMax, posInPacket + 1, 0);
				sb.AppendFormat("      {0}\r\n", stDefinePosition);
				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", curve2.DataIxMaxValue);
				IsVariableTypeOk(sb, 
						EXYCodeGenPosition.XYCGPosCurveIXMax, 
						curve2.DataIxMaxValue,
						stDefinePosition,
						Strings.XY_ERR_InvalidCvIXVariableType, 
						"        ");

				sb.AppendFormat("        {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar, stDefinePosition, curve2.DataIxMaxValue); 		// Array index max variable
				sb.AppendFormat("        {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_varType, stDefinePosition, curve2.DataIxMaxValue); 	// Type of variable
				sb.AppendFormat("        {0}[{1}].{2}.{3} := SIZEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_diSize, stDefinePosition, curve2.DataIxMaxValue); 	// Size of variable

				sb.AppendLine("      {ELSE}");
				AppendVariableErrorMessage(sb,
						Strings.XY_ERR_InvalidCvIXVariable, 
						curve2.DataIxMaxValue, 
						stDefinePosition,
						"        ");

				sb.AppendFormat("        {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar); 							// Array index max variable						
				sb.AppendLine("      {END_IF}");
			}
			else if (complete)
			{
				sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_indexMaxVar, FB_GENVAR_pVar); 	// Array index max Variable	        
			}	
		}

		/// <summary>
		/// For each data array: zero the first-element pointer, report an undefined variable,
		/// report a type other than the array type built from the borders, check that a struct
		/// member path exists, check the element type, then bind the element at the lower borders
		/// with ADR and __TYPEOF and set its size.
		/// </summary>
		private void CreateCurvesAuxStatementsDataXandY(StringBuilder sb, IXYChartPropertiesCurve curve, int posInPacket, IXYChartPropertiesCurve2 curve2)
		{
			string stDef;
			string stStructDataType;
			bool structElem;
			string baseArrayType = GetArrayType(curve.DataXVariableBaseType);

			// DataX
			sb.AppendLine("      // Data X");
			string stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosStandDataXVarCreation, posInPacket + 1, 0);
            // First element address
			sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_pVar); 
			sb.AppendFormat("      {0}\r\n", stDefinePosition);
			sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", curve.DataXVariable);
			AppendVariableErrorMessage(sb, 
					Strings.XY_ERR_InvalidCvDataXVariable,
					curve.DataXVariable,
					stDefinePosition,
					"        ");
            sb.AppendLine("      {END_IF}");


			stStructDataType= CurveDataXVariable(curve,curve2, baseArrayType);
			sb.AppendFormat("      {0}\r\n", stDefinePosition);
			sb.AppendFormat("      {{IF NOT hastype(variable:{0}, {1}, FALSE)}}\r\n", curve.DataXVariable, stStructDataType);
			AppendVariableErrorMessage(sb, 
					Strings.XY_ERR_InvalidCvDataXVariableType,
					curve.DataXVariable,
					stDefinePosition, 
					"        ");
			sb.AppendLine("      {END_IF}");

			stStructDataType = GetDataString(curve.DataXVariable, curve.DataXVariableElement, _stLowerBorderX1, "", out structElem);
			if (structElem)
			{
				sb.AppendFormat("      {0}\r\n", stDefinePosition);
				sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", stStructDataType);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataXVariable, stStructDataType, stDefinePosition, "        ");
				sb.AppendLine("      {END_IF}");
			}

			IsVariableTypeOk(sb, 
					EXYCodeGenPosition.XYCGPosStandDataXVarCreation, 
					stStructDataType,
					stDefinePosition,
					Strings.XY_ERR_InvalidCvDataXVariableType, 
					SPACE_2);

			string positionPragma = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveDataXDataCreation, posInPacket + 1, 0);
			stStructDataType = GetDataString(curve.DataXVariable, curve.DataXVariableElement, _stLowerBorderX1, positionPragma, out structElem);
			sb.AppendFormat("      {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_pVar, stDefinePosition, stStructDataType); 		// First element address
			sb.AppendFormat("      {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_varType, stDefinePosition, stStructDataType);  // Type of data
			stDef = string.Format("      {0}[{1}].{2}.{3}", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataX, FB_GENVAR_diSize);	// Size of variable (size of data)
			// One dimension stores the element size; two dimensions store the distance between
			// consecutive first-index entries.
			AddDataSizeCv(sb, stDef,  curve.ArrayDimX, _stLowerBorderX1, _stLowerBorderX2, curve.DataXVariable, stDefinePosition);

			// DataY
			baseArrayType = GetArrayType(curve.DataYVariableBaseType);
			sb.AppendLine();
			sb.AppendLine("      // Data Y");

			stDefinePosition = GetPositionPragma(EXYCodeGenPosition.XYCGPosStandDataYVarCreation, posInPacket + 1, 0);
			sb.AppendFormat("      {0}[{1}].{2}.{3} := 0;\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_pVar); 

			sb.AppendFormat("      {0}\r\n", stDefinePosition);
			sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", curve.DataYVariable);
			AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataYVariable, curve.DataYVariable, stDefinePosition, "        ");
			sb.AppendLine("      {END_IF}");

			stStructDataType = CurveDataYVariable(curve,curve2, baseArrayType);
			sb.AppendFormat("      {0}\r\n", stDefinePosition);
			sb.AppendFormat("      {{IF NOT hastype(variable:{0}, {1}, FALSE)}}\r\n", curve.DataYVariable, stStructDataType);
			AppendVariableErrorMessage(sb,
					Strings.XY_ERR_InvalidCvDataYVariableType,
					curve.DataYVariable,
					stDefinePosition,
					"        ");
			sb.AppendLine("      {END_IF}");

			stStructDataType = GetDataString(curve.DataYVariable, curve.DataYVariableElement, _stLowerBorderY1, "", out structElem);
			if (structElem)
			{
				sb.AppendFormat("      {0}\r\n", stDefinePosition);
				sb.AppendFormat("      {{IF NOT defined (variable:{0})}}\r\n", stStructDataType);
				AppendVariableErrorMessage(sb, Strings.XY_ERR_InvalidCvDataYVariable, stStructDataType, stDefinePosition, "        ");
				sb.AppendLine("      {END_IF}");
			}

			IsVariableTypeOk(sb, 
					EXYCodeGenPosition.XYCGPosStandDataYVarCreation, 
					stStructDataType,
					stDefinePosition, 
					Strings.XY_ERR_InvalidCvDataYVariableType,
					SPACE_2);

			positionPragma = GetPositionPragma(EXYCodeGenPosition.XYCGPosCurveDataYDataCreation, posInPacket + 1, 0);
			stStructDataType = GetDataString(curve.DataYVariable, curve.DataYVariableElement, _stLowerBorderY1, positionPragma, out structElem);
			sb.AppendFormat("      {0}[{1}].{2}.{3} := ADR({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_pVar, stDefinePosition, stStructDataType); 		// First element address
			sb.AppendFormat("      {0}[{1}].{2}.{3} := __TYPEOF({4}{5});\r\n", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_varType, stDefinePosition, stStructDataType);  // Type of data
			stDef = string.Format("      {0}[{1}].{2}.{3}", LB__fbDataProviderCurve, posInPacket, FB_VAR_firstDataY, FB_GENVAR_diSize);		// Size of variable (size of data)
			AddDataSizeCv(sb, stDef, curve.ArrayDimY, _stLowerBorderY1, _stLowerBorderY2, curve.DataYVariable, stDefinePosition);
		}

		/// <summary>
		/// Uses the Curve2 array description when present; otherwise it builds the type from the
		/// numeric borders and the raw base type.
		/// </summary>
		private string CurveDataYVariable(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2, string baseArrayType)
		{
			if (curve2 != null && curve2.ArrayDescDataYVariable.Length > 0)
				return CurveDataVariable(curve2.ArrayDescDataYVariable, _stLowerBorderY1, _stUpperBorderY1, baseArrayType);
			// Default to old method
			return GetStringType(curve.DataYVariableElement, curve.DataYVariableBaseType, _stLowerBorderY1, _stUpperBorderY1, _stLowerBorderY2, _stUpperBorderY2);
		}

		/// <summary>
		/// X counterpart of CurveDataYVariable, using the X borders and descriptions.
		/// </summary>
		private string CurveDataXVariable(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2, string baseArrayType)
		{
			if (curve2 != null && curve2.ArrayDescDataXVariable.Length > 0)
				return CurveDataVariable(curve2.ArrayDescDataXVariable, _stLowerBorderX1, _stUpperBorderX1, baseArrayType);
			// Default to old method
			return GetStringType(curve.DataXVariableElement, curve.DataXVariableBaseType, _stLowerBorderX1, _stUpperBorderX1, _stLowerBorderX2, _stUpperBorderX2);
		}

		/// <summary>
		/// The first dimension uses the border fields. The second comes from description entry 1 if
		/// either of its borders is set, with a blank one read as 0, e.g. 0..99 plus a lower border
		/// of 1 and a blank upper border gives ARRAY[0..99,1..0] OF INT.
		/// </summary>
		private string CurveDataVariable(IXYChartPropertiesArrayDesc[] ArrayDescDataVariable, string 
			stLowerBorder1, string stUpperBorder1, string baseArrayType)
		{
			if (ArrayDescDataVariable.Length != 0)
			{
				if (!string.IsNullOrWhiteSpace(ArrayDescDataVariable[1].LowerBorderLit)
				    || !string.IsNullOrWhiteSpace(ArrayDescDataVariable[1].UpperBorderLit))
				{
					string lowerBorderLit = !string.IsNullOrWhiteSpace(ArrayDescDataVariable[1].LowerBorderLit) 
						? ArrayDescDataVariable[1].LowerBorderLit : "0";
					string upperBorderLit = !string.IsNullOrWhiteSpace(ArrayDescDataVariable[1].UpperBorderLit) 
						? ArrayDescDataVariable[1].UpperBorderLit : "0";
					return string.Format("ARRAY[" + stLowerBorder1 + ".." + stUpperBorder1 + "," + lowerBorderLit +
					                     ".." + upperBorderLit + "] OF " + baseArrayType);
				}
			}
			return string.Format("ARRAY[" + stLowerBorder1 + ".." + stUpperBorder1 + "]"  + " OF " + baseArrayType);
		}
		
		
		
		/// <summary>
		/// Branch 1 points the generic X and Y FBs at element ix of the curve chosen by iCurve. An
		/// unknown curve index sets iError to 2; with no curves no CASE is emitted, and iError
		/// stays 0.
		/// </summary>
		private void CreateCurvesDataStatements(StringBuilder sb)
		{
			IXYChartPropertiesCurve[] arrPropCurves = _packet.Curves;
			_numCurves = arrPropCurves.Length;

			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfXData, LB__fbGenericDataX);
			sb.AppendFormat("      {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_itfYData, LB__fbGenericDataY);
			sb.AppendFormat("      {0} := {1}^.{2};\r\n", LB_ix, LB_pElementCallParam, STR_CALL_diArrayPos);

			if (_numCurves > 0)
			{
				sb.AppendFormat("      CASE {0}^.{1} OF\r\n", LB_pElementCallParam, STR_CALL_iCurve);

				int i = 0;
				bool structElem;
				string stDataType;
				string stDef;
				foreach(IXYChartPropertiesCurve curve in arrPropCurves)
				{
					// Called for each curve because the border fields are shared and hold only one
					// curve at a time.
					GetArrayLimits(curve);
					
					sb.AppendFormat("         {0}:\r\n", i);

					// Data X
					sb.AppendLine("            // Data X (all the tests of \"data type\" have been done in other section");

					stDataType = GetDataString(curve.DataXVariable, curve.DataXVariableElement, LB_ix, "", out structElem);
					stDef = string.Format("            {0}.{1}", LB__fbGenericDataX, FB_GENVAR_diSize);
					sb.AppendFormat("            {0}.{1} := ADR({2});\r\n", LB__fbGenericDataX, FB_GENVAR_pVar, stDataType);							// First element address						
					sb.AppendFormat("            {0}.{1} := __TYPEOF({2});\r\n", LB__fbGenericDataX, FB_GENVAR_varType, stDataType);				// Type of data
					AddDataSizeCv(sb, stDef, curve.ArrayDimX, _stLowerBorderX1, _stLowerBorderX2, curve.DataXVariable, "");


					sb.AppendLine("            // Data Y (all the tests of \"data type\" have been done in other section");

					stDataType = GetDataString(curve.DataYVariable, curve.DataYVariableElement, LB_ix, "", out structElem);
					stDef = string.Format("            {0}.{1}", LB__fbGenericDataY, FB_GENVAR_diSize);
					sb.AppendFormat("            {0}.{1} := ADR({2});\r\n", LB__fbGenericDataY, FB_GENVAR_pVar, stDataType);		// First element address							
					sb.AppendFormat("            {0}.{1} := __TYPEOF({2});\r\n", LB__fbGenericDataY, FB_GENVAR_varType, stDataType);			// Type of data
					AddDataSizeCv(sb, stDef, curve.ArrayDimY, _stLowerBorderY1, _stLowerBorderY2, curve.DataYVariable, "");
					i++;
				}

				sb.AppendLine("      ELSE");

				sb.AppendFormat("            {0}^.{1} := {2};\r\n", LB_pElementCallParam, STR_CALL_iError, 2);

				sb.AppendLine("      END_CASE\r\n");
			}

		}

		/// <summary>
		/// Three shapes: with no element, arr[i]; with an element such as [2], arr[i,2]; with a
		/// member name, arr[i].{pos}member, which also sets structElem.
		/// </summary>
		private string GetDataString(string variable, string variableElement, string index, string pos, out bool structElem)
		{
			structElem = false;
			string stDataType;
			if (variableElement.Length == 0)
			{
				stDataType = string.Format("{0}[{1}]", variable, index);
			}
			else if (variableElement.Contains("["))
			{
				string indexArrType = variableElement.Trim(new char[] { '[', ']' });
				stDataType = string.Format("{0}[{1},{2}]", variable, index, indexArrType);
			}
			else
			{
				stDataType = string.Format("{0}[{1}].{2}{3}", variable, index, pos, variableElement);
				structElem = true;
			}

			return stDataType;
		}

		/// <summary>
		/// Create array string type given the extension and the base type
		/// </summary>
		private string GetStringType(string variableElement, string variableType, string lowerBorder1, string upperBorder1, string lowerBorder2, string upperBorder2)
		{
			// Any '[' in the element selects two dimensions, e.g. ARRAY[0..9,1..3] OF INT;
			// otherwise the result has one, e.g. ARRAY[0..9] OF INT.
			string stVariableType;
			if (variableElement.Contains("["))
			{
				stVariableType = string.Format("ARRAY[{0}..{1},{2}..{3}] OF {4}", lowerBorder1, upperBorder1, lowerBorder2, upperBorder2, variableType);
			}
			else
			{
				stVariableType = string.Format("ARRAY[{0}..{1}] OF {2}", lowerBorder1, upperBorder1, variableType);
			}
			
			return stVariableType;
		}
		
		private void AddDataSizeCv(StringBuilder sb, string where, int numDim, string lb1, string lb2, string variable, String positionPragma)
		{
			// Two dimensions: byte distance between [lb1+1,lb2] and [lb1,lb2], i.e. one full row.
			// One dimension: SIZEOF one element. Any other count writes nothing.
			if (numDim == 2)
			{
				sb.AppendFormat("{0} := DWORD_TO_DINT(ADR({4}{1}[{2}+1,{3}]) - ADR({4}{1}[{2},{3}]));\r\n", where, variable, lb1, lb2, positionPragma);
			}
			else if (numDim == 1)
			{
				sb.AppendFormat("{0} := SIZEOF({3}{1}[{2}]);\r\n", where, variable, lb1, positionPragma);
			}
		}
		#endregion

		#region Library

		// Li lib component
		private void AddLineStyle(StringBuilder sb, EPenStyle lineStyle, string stIecMemberName)
		{
			// Solid is the default and is not written.
			if (lineStyle != EPenStyle.Solid)
			{
				string stLiteral = GetEnumString(s_PenStyle, (int)lineStyle);
				sb.AppendFormat("      {0} := {1}.{2}.{3};\r\n", stIecMemberName, LIBID_NAME_SPACE, LIBID_ENUM_PEN_STYLE, stLiteral);
			}
		}

		private void AddLineWidth(StringBuilder sb, int width, string stIecMemberName)
		{
			// Stored width is written plus one, e.g. 2 becomes 3; 0 writes nothing.
			if (width != 0)
				sb.AppendFormat("      {0} := {1};\r\n", stIecMemberName, width + 1);
		}

		// struct label
		private void AddLabel(StringBuilder sb, String labelID, int labelRotation, IXYNamedFontDescription labelFont, string stIecMemberName, int posInPacket, bool levelLine = false)
		{
			// The part before the first '.' names the text list whose GVL the guarded block
			// references, e.g. Labels.Title gives Labels.
			String sCompIdStr = labelID.Split('.')[0];

			EXYCodeGenPosition position = EXYCodeGenPosition.XYCGPosLabel;
			if (levelLine)
				position = EXYCodeGenPosition.XYCGPosLvLineLabel;

			// check if the variable is defined only in RT >= 4.7 with 2 parameter  
            long posInElement = GetPosition(position, 0, posInPacket + 1);
			sb.AppendFormat(
"\t{{IF defined(pou:__{0}__GVL)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t{{IF defined(irrelevantdefinejustforrefactoring_shouldneverbedefined)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\ti := SIZEOF({{p {1}}}{0});\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}",
			sCompIdStr, posInElement);


			sb.AppendFormat("      {0}.{1} := \"{2}\";\r\n", stIecMemberName, STR_LAB_wsTLLabel, labelID);

			if (labelRotation != 0)
				sb.AppendFormat("      {0}.{1} := {2};\r\n", stIecMemberName, STR_LAB_iRotationLb, labelRotation);

			if (labelFont != null)
			{
				sb.AppendFormat("      {0}.{1}.Name := '{2}';\r\n", stIecMemberName, STR_LAB_font, labelFont.Name);
				sb.AppendFormat("      {0}.{1}.Height := {2};\r\n", stIecMemberName, STR_LAB_font, labelFont.Size);
				List<string> sFontFlags = new List<string>();
				// Style bits map to runtime flags: bold 16#2, italic 16#1, underline 16#4,
				// strikeout 16#8. Bold with italic gives 16#2 OR 16#1, and no style gives 0.
				if ((labelFont.Style & System.Drawing.FontStyle.Bold) != 0)
				{
					sFontFlags.Add("16#2");
				}
				if ((labelFont.Style & System.Drawing.FontStyle.Italic) != 0)
				{
					sFontFlags.Add("16#1");
				}
				if ((labelFont.Style & System.Drawing.FontStyle.Underline) != 0)
				{
					sFontFlags.Add("16#4");
				}
				if ((labelFont.Style & System.Drawing.FontStyle.Strikeout) != 0)
				{
					sFontFlags.Add("16#8");
				}
				
				string fontFlag = "0";
				if (sFontFlags.Count > 0)
				{
					fontFlag = string.Join(" OR ", sFontFlags);
				}
				sb.AppendFormat("      {0}.{1}.Flags := {2};\r\n", stIecMemberName, STR_LAB_font, fontFlag);
			}
			else
				sb.AppendFormat("      {0}.{1}.Name := '';\r\n", stIecMemberName, STR_LAB_font);
		}

		// Gradiend inside struct
		// name e.g. "VisuElemXYChart_BgGradient". Here the name of the struct is "BgGradient"
		private void AddGradient(StringBuilder sb, IXYGradientViewEx gratientView, string stStructName)
		{
			// Name for named color, fall back value otherwise
			string stMemberElem = string.Format("{0}.{1}", stStructName, STR_GRAD_diColor1);
			// Entry 1 of the named-color array is the canonical name; the plain color is the
			// fallback.
			AddStyleColorAssignment(sb, (object[])gratientView.NamedColor1, gratientView.Color1, stMemberElem);
			
			// Alpha is the top byte of the color, e.g. 0x80FF0000 gives 16#80.
			sb.AppendFormat("      {0}.{1} := 16#{2:X};\r\n",
								stStructName,
								STR_GRAD_bTranspColor1,
								(((uint)(gratientView.Color1 & 0xFF000000)) >> 24));

			stMemberElem = string.Format("{0}.{1}", stStructName, STR_GRAD_diColor2);
			AddStyleColorAssignment(sb, (object[])gratientView.NamedColor2, gratientView.Color2, stMemberElem);

			sb.AppendFormat("      {0}.{1} := 16#{2:X};\r\n",
								stStructName,
								STR_GRAD_bTranspColor2,
								(((uint)(gratientView.Color2 & 0xFF000000)) >> 24));

			// Angle
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_iAngle, gratientView.Angle);

			// Center
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_iCenterX, gratientView.CenterX);
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_iCenterY, gratientView.CenterY);

			// Gradien type
			string stLiteral = GetEnumString(s_GradientType, gratientView.GradientType);
			sb.AppendFormat("      {0}.{1} := {2}.{3}.{4};\r\n",
								stStructName,
								STR_GRAD_eGradientType,
								LIBID_NAME_SPACE,
								LIBID_ENUM_GRADIENT_TYPE,
								stLiteral);

			// Color Beam or two colors Shade
			stLiteral = gratientView.UseTwoColors == 0 ? "TRUE" : "FALSE"; // In KS is the inverse according to stored value			
			// A stored UseTwoColors of 0 is written as TRUE and any other value as FALSE.
			sb.AppendFormat("      {0}.{1} := {2};\r\n", stStructName, STR_GRAD_xUseTwoColors, stLiteral);

			// Brightness
			stMemberElem = string.Format("{0}.{1}", stStructName, STR_GRAD_dwColorBrightness);
			AddStyleColorAssignment(sb, (object[])gratientView.NamedColorBrightness, gratientView.ColorBrightness, stMemberElem);
		}
		#endregion

		// Generic Visualiztion Methods
		#region Generic Visualiztion Methods

		private void AddStyleColorAssignment(StringBuilder sb, INamedStyleColor namedStyleColor, string stIecMemberName)
		{
			// A named color compiles to the style variable if it exists, else to its fallback
			// masked to 24 bits, e.g. 0xFF123456 gives 16#123456. A null color writes black.
			if (namedStyleColor != null)
			{
				string imported = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedStyleColor.CanonicalName, true);

				sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", imported);
				sb.AppendFormat("        {0} := {1} AND 16#FFFFFF;\r\n", stIecMemberName, imported);
				sb.AppendLine("      {ELSE}");
				sb.AppendFormat("        {0} := 16#{1:X};\r\n", stIecMemberName, (uint)namedStyleColor.FallbackValue & 0xFFFFFF);
				sb.AppendLine("      {END_IF}");
			}
			else
			{
				sb.AppendFormat("        {0} := 16#000000;\r\n", stIecMemberName);
			}
		}
		/// <summary>
		/// Overload for gradient colors: the name is entry 1 of the array. The plain color is
		/// masked to 24 bits both as fallback and when there is no name.
		/// </summary>
		private void AddStyleColorAssignment(StringBuilder sb, object[] namedColor, int color, string stIecMemberName)
        {
	        if (namedColor != null)
			{
		        string imported = StylesNamedObjectsHelper.GetNamedObjectIdentifier((string) namedColor[1], true);

		        sb.AppendFormat("      {{IF defined (variable:{0})}}\r\n", imported);
		        sb.AppendFormat("        {0} := {1} AND 16#FFFFFF;\r\n", stIecMemberName, imported);
		        sb.AppendLine("      {ELSE}");
		        sb.AppendFormat("        {0} := 16#{1:X};\r\n", stIecMemberName, color & 0xFFFFFF);
		        sb.AppendLine("      {END_IF}");
	        }
	        else
            {
		        sb.AppendFormat("      {0} := 16#{1:X};\r\n", stIecMemberName, color & 0xFFFFFF);
	        }
        }

		// Error handling
		private void AppendVariableErrorMessage(StringBuilder sb, string stErrMsg, string stVariable, string pragmaPos, string extraSpace)
		{
			string stMsg = string.Format(stErrMsg,_elem.InstanceName, stVariable );
			if (pragmaPos.Length > 0)
				sb.AppendFormat("{2}{0}{{error '{1}' show_compile}}\r\n", pragmaPos, stMsg, extraSpace);
			else
				sb.AppendFormat("{1}{{error '{0}' show_compile}}\r\n", stMsg, extraSpace);
		}

		private void AppendErrorMessage(StringBuilder sb, string stErrMsg)
		{
			string stMsg = string.Format(stErrMsg, _elem.InstanceName);
			sb.AppendFormat("        {{error '{0}' show_compile}}\r\n", stMsg);
		}

		/// <summary>
		/// Combines the base position with an element-specific part from the configurator. A curve
		/// number above 0 takes precedence, then an axis number above 0; callers pass packet index
		/// + 1, so 0 means none.
		/// </summary>
		private long GetPosition(EXYCodeGenPosition editorPosition, int curve, int axis)
		{
			VisualSourcePosition position = new VisualSourcePosition(_lPosition);

			ushort elementSpecificPosition;
			IXYChartConfigurator xyChartConfigurator = APEnvironment.XYChartConfigurator;

			if (curve > 0)
				elementSpecificPosition = xyChartConfigurator.CalculatePositionForCurve(editorPosition, curve);
			else if (axis > 0)
				elementSpecificPosition = xyChartConfigurator.CalculatePositionForAxis(editorPosition, axis);
			else
				elementSpecificPosition = xyChartConfigurator.CalculatePosition(editorPosition, 0);

			// store visual specific position
			position.SetElementSpecificPosition(elementSpecificPosition);

			return position.Position;
		}

		private String GetPositionPragma(EXYCodeGenPosition editorPosition, int curve, int axis)
		{
			// E.g. a position of 1234 gives {p 1234}.
			return string.Format("{{p {0}}}", GetPosition(editorPosition, curve, axis));
		}
		
		/// <summary>
		/// Check if type of variable appartains to allowed types. Precondition: variable "variableName" (structure) defined
		/// </summary>
		/// <param name="sb"></param>
		/// <param name="position"></param>
		/// <param name="variableName"></param>
		/// <param name="pragmaPos"></param>
		/// <param name="errMsg"></param>
		/// <param name="extraSpace"></param>
		private void IsVariableTypeOk(StringBuilder sb, EXYCodeGenPosition position, 
			string variableName, string pragmaPos, string errMsg, string extraSpace)
		{
			// The list starts with the additional time-type names, and the configurator then
			// decides the allowed types; a false return or an empty list emits no check.
			ArrayList varTypes = new ArrayList();

			foreach (AdditionalTimeTypes timeType in TypeArrays.s_AdditionalTimeTypes)
			{
			    varTypes.Add(timeType.ToString());
			}
			
			if (!APEnvironment.XYChartConfigurator.GetVariableTypes(position, varTypes))
				return;

			if (varTypes.Count <= 0)
				return;

			String connection = "AND", type = "NOT";

			// Exactly two entries with Userdef first invert the test: all elementary types joined
			// with OR and no NOT, so the error fires when the variable has any elementary type.
			if (varTypes.Count == 2)
			{
				string type1 = varTypes[0] as string;
				if (type1 == TypeClass.Userdef.ToString())
				{
					connection = "OR";
					type = "";
					varTypes.Clear();
					foreach (TypeClass t in s_AllTypes)
						varTypes.Add(t.ToString());
				}
			}

			for (int i = 0; i < varTypes.Count; i++)
			{
				if (i == 0)
					sb.AppendFormat("{0}{{IF ", extraSpace);
				else
					sb.AppendFormat(" {0} ", connection);

				string varType = varTypes[i] as string;
				varType = varType.ToUpper();
				
                // The normal case yields a condition such as IF NOT (hastype(variable:v,TIME)) AND
                // NOT (hastype(variable:v,DATE)), so the error fires when no allowed type matches.
                sb.AppendFormat("{0} (hastype(variable:{1},{2}))", type, variableName, varType);
			}
			sb.Append(" }\r\n");
			AppendVariableErrorMessage(sb, errMsg, variableName, pragmaPos, extraSpace + "  ");
			sb.AppendFormat("{0}{{END_IF}}\r\n", extraSpace);

		}

		private void AppendErrors(StringBuilder sb)
		{
			foreach (string err in _lstCompileErrors)
			{
				sb.AppendFormat("{{error '{0}' show_compile}}\r\n", err);
			}

		}

		private string GetEnumString(S_TABENUM[] tabEnum, int value)
		{
			// Starts from the first entry's literal, so an unmatched value returns it, e.g. an
			// unknown grid type gives NO.
			string lit = tabEnum[0].literalRT;
			for (int i = 0; i < tabEnum.Length; i++)
			{
				if (tabEnum[i].valuePK == value)
				{
					lit = tabEnum[i].literalRT;
					break;
				}
			}
			return lit;
		}

		private int GetEnumValueRT(S_TABENUM[] tabEnum, int value)
		{
			// Same lookup returning valueRT, with the first entry's value as fallback.
			int val = tabEnum[0].valueRT;
			for (int i = 0; i < tabEnum.Length; i++)
			{
				if (tabEnum[i].valuePK == value)
				{
					val = tabEnum[i].valueRT;
					break;
				}
			}
			return val;
		}

		private bool GetOption(EXYAxisOption option, IXYChartPropertiesAxis axis)
		{
			// True when any bit of the option is set in the axis's Options mask.
			bool b = false;
			if ((axis.Options & (int)option) != 0)
				b = true;

			return b;
		}

		private void GetArrayLimits(IXYChartPropertiesCurve curve)
		{
			// Fills all eight border fields for this curve, X first and then Y; the Curve2 cast
			// may be null.
			IXYChartPropertiesCurve2 curve2 = curve as IXYChartPropertiesCurve2;
			GetArrayLimitsX(curve, curve2);
			GetArrayLimitsY(curve, curve2);
		}
		/// <summary>
		/// Returns the index1 and index2 limits of the array.
		/// </summary>
		private void GetArrayLimitsY(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			
			// With an array description, entries 0 and 1 give the border literals, with a blank
			// read as 0; otherwise the numeric borders are converted to text.
			if (curve2 != null && curve2.ArrayDescDataYVariable.Length > 0)
			{
				IXYChartPropertiesArrayDesc[] arrayDescDataYVariable = curve2.ArrayDescDataYVariable;
				_stLowerBorderY1 = !string.IsNullOrWhiteSpace(arrayDescDataYVariable[0].LowerBorderLit)
					? arrayDescDataYVariable[0].LowerBorderLit
					: "0";
				_stUpperBorderY1 = !string.IsNullOrWhiteSpace(arrayDescDataYVariable[0].UpperBorderLit)
					? arrayDescDataYVariable[0].UpperBorderLit
					: "0";
				_stLowerBorderY2 = !string.IsNullOrWhiteSpace(arrayDescDataYVariable[1].LowerBorderLit)
					? arrayDescDataYVariable[1].LowerBorderLit
					: "0";
				_stUpperBorderY2 = !string.IsNullOrWhiteSpace(arrayDescDataYVariable[1].UpperBorderLit)
					? arrayDescDataYVariable[1].UpperBorderLit
					: "0";
			}
			else
			{
				_stLowerBorderY1 = curve.LowerBorderY1.ToString();
				_stUpperBorderY1 = curve.UpperBorderY1.ToString();
				_stLowerBorderY2 = curve.LowerBorderY2.ToString();
				_stUpperBorderY2 = curve.UpperBorderY2.ToString();
			}
		}

		/// <summary>
		/// Returns the low and high limits of the array
		/// </summary>
		private void GetArrayLimitsX(IXYChartPropertiesCurve curve, IXYChartPropertiesCurve2 curve2)
		{
			// Mirror of GetArrayLimitsY for the X array.
			if (curve2 != null && curve2.ArrayDescDataXVariable.Length > 0)
			{
				IXYChartPropertiesArrayDesc[] arrayDescDataXVariable = curve2.ArrayDescDataXVariable;
				_stLowerBorderX1 = !string.IsNullOrWhiteSpace(arrayDescDataXVariable[0].LowerBorderLit)
					? arrayDescDataXVariable[0].LowerBorderLit
					: "0";
				_stUpperBorderX1 = !string.IsNullOrWhiteSpace(arrayDescDataXVariable[0].UpperBorderLit)
					? arrayDescDataXVariable[0].UpperBorderLit
					: "0";
				_stLowerBorderX2 = !string.IsNullOrWhiteSpace(arrayDescDataXVariable[1].LowerBorderLit)
					? arrayDescDataXVariable[1].LowerBorderLit
					: "0";
				_stUpperBorderX2 = !string.IsNullOrWhiteSpace(arrayDescDataXVariable[1].UpperBorderLit)
					? arrayDescDataXVariable[1].UpperBorderLit
					: "0";
			}
			else
			{
				_stLowerBorderX1 = curve.LowerBorderX1.ToString();
				_stUpperBorderX1 = curve.UpperBorderX1.ToString();
				_stLowerBorderX2 = curve.LowerBorderX2.ToString();
				_stUpperBorderX2 = curve.UpperBorderX2.ToString();
			}
		}

        /// <summary>
        /// Take the array type: remove words "ARRAY", 
        /// sizes "[i..j]" and "OF" from string and return it.
        /// </summary>
        /// <param name="fullArrayType">curve.DataXVariableType</param>
        /// <returns></returns>
        private string GetArrayType(string fullArrayType)
        {
            // Parses the type declaration and returns its base type, e.g. ARRAY[0..9] OF INT gives
            // INT. Any parse failure returns the input unchanged.
            try
            {
				var scanner = APEnvironment.LanguageModelMgr.CreateScanner(fullArrayType, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
				var astDecl = parser.ParseTypeDeclaration();
				return astDecl.BaseType.ToString();
            }
            catch
            {
                return fullArrayType;
            }
        }

		#endregion
		
		#endregion
		// Properties
		#region Public interface

		public string ElemName { get { return LIBID_ELEM_NAME; } }
		/// <summary>
		/// Struct names exposed so other components can refer to the same library types.
		/// </summary>
		public string ElemStructName { get { return LIBID_ELEM_STRUCT; } }
		public string AxisStructName { get { return LIBID_AXIS_STRUCT; } }
		public string CurveStructName { get { return LIBID_CURVE_STRUCT; } }

		/// <summary>
		/// Maps an editor value to its runtime value through the chosen table. Enums without a
		/// table here, such as chart or update types, return 0, and an unmatched value returns the
		/// table's first runtime value.
		/// </summary>
		public int GetEnumValueRT(EXYEnumForConversion useEnum, int value)
		{
			S_TABENUM[] arrayEnum = null;
			switch (useEnum)
			{
				case EXYEnumForConversion.XY_ENUM_BGTYPE:
					arrayEnum = s_BgType;
					break;
				case EXYEnumForConversion.XY_ENUM_AXBGTYPE:
					arrayEnum = s_AxBgType;
					break;
				case EXYEnumForConversion.XY_ENUM_GRADIENTTYPE:
					arrayEnum = s_GradientType;
					break;
				case EXYEnumForConversion.XY_ENUM_IMAGETYPE:
					arrayEnum = s_ImageType;
					break;
				case EXYEnumForConversion.XY_ENUM_ZEROLINETYPE:
					arrayEnum = s_ZeroLineType;
					break;
				case EXYEnumForConversion.XY_ENUM_PENSTYLE:
					arrayEnum = s_PenStyle;
					break;
				case EXYEnumForConversion.XY_ENUM_GRIDTYPE:
					arrayEnum = s_GridType;
					break;
				case EXYEnumForConversion.XY_ENUM_AXISPOS:
					arrayEnum = s_AxisPos;
					break;
				case EXYEnumForConversion.XY_ENUM_OPTIONS:
					arrayEnum = s_Option;
					break;
				case EXYEnumForConversion.XY_ENUM_LVLLABELPOS:
					arrayEnum = s_LvLabelPos;
					break;
				case EXYEnumForConversion.XY_ENUM_CURSORTYPE:
					arrayEnum = s_CursorType;
					break;
				default:
					break;
			}

			int value2 = 0;
			if (arrayEnum != null)
			{
				value2 = GetEnumValueRT(arrayEnum, value);
			}

			return value2;
		}

		/// <summary>
		/// Number of axis option rows, eight in the table above.
		/// </summary>
		public int GetNumAxisOption()
		{
			return s_Option.Length;
		}
		#endregion

    }
}
