/*
 * Generates IEC 61131-3 Structured Text for a lightweight target visualization, in which every
 * drawing step is a call into the TVL library. A static table maps the CRC32 of each element
 * member path to a support rule, and IsSupportedTargetVisuLightElementMember reads it to decide
 * which members this backend can use. GenerateCode must run once per element before any helper
 * that calls PositionPragma or GetStaticColor, because it stores the element position, type-node
 * lookup and style in shared static fields. From there it emits pen, brush and font setup and then
 * the drawing code for the element's kind. The s_Last* fields remember what was last emitted so
 * that repeated set calls can be skipped, and the Reset methods clear them.
 * GenerateVisuPrgForTargetVisuLight assembles the Visu_Prg POU from declarations, one-time
 * initialisation, image and font data, and the paint calls.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.IEC61131;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.FontSettings;
using PELTELOR.ElreVia.VisualStyles;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// TargetVisuLightHelper. make available necessary methods
	/// TargetVisu visualization will be generated dependent on target settings
	/// </summary>
	internal static class TargetVisuLightHelper
	{
        /// <summary>
        /// m_StaticType
        /// </summary>
        public const string STATICTYPE = "m_StaticType";
        /// <summary>
        /// m_StaticPosition.iX
        /// </summary>
        public const string POS_X = "m_StaticPosition.iX";
		/// <summary>
		/// m_StaticPosition.iY
		/// </summary>
		public const string POS_Y = "m_StaticPosition.iY";
		/// <summary>
		/// m_StaticPosition.iWidth
		/// </summary>
		public const string POS_WIDTH = "m_StaticPosition.iWidth";
		/// <summary>
		/// m_StaticPosition.iHeight
		/// </summary>
		public const string POS_HEIGHT = "m_StaticPosition.iHeight";
        /// <summary>
        /// m_StaticCenter.iX
        /// </summary>
        public const string CENTER_X = "m_StaticCenter.iX";
        /// <summary>
        /// m_StaticCenter.iY
        /// </summary>
        public const string CENTER_Y = "m_StaticCenter.iY";
        /// <summary>
        /// m_StaticColors.NormalColors.dwFillColor
        /// </summary>
        public const string NORMAL_FILL_COLOR = "m_StaticColors.NormalColors.dwFillColor";
		/// <summary>
		/// m_StaticColors.NormalColors.dwFrameColor
		/// </summary>
		public const string NORMAL_FRAME_COLOR = "m_StaticColors.NormalColors.dwFrameColor";
		/// <summary>
		/// m_StaticColors.AlarmColors.dwFillColor
		/// </summary>
		public const string ALARM_FILL_COLOR = "m_StaticColors.AlarmColors.dwFillColor";
		/// <summary>
		/// m_StaticColors.AlarmColors.dwFrameColor
		/// </summary>
		public const string ALARM_FRAME_COLOR = "m_StaticColors.AlarmColors.dwFrameColor";
        /// <summary>
        /// m_StaticColors.dwNormalColor
        /// </summary>
        public const string NORMAL_FRAME_COLOR2 = "m_StaticColors.dwNormalColor";
        /// <summary>
        /// m_StaticColors.dwAlarmColor
        /// </summary>
        public const string ALARM_FRAME_COLOR2 = "m_StaticColors.dwAlarmColor";
        /// <summary>
        /// m_StaticElementLook.iLineWidth
        /// </summary>
        public const string LINE_WIDTH = "m_StaticElementLook.iLineWidth";
		/// <summary>
		/// m_StaticElementLook.dwFillFlags
		/// </summary>
		public const string FILL_FLAGS = "m_StaticElementLook.dwFillFlags";
		/// <summary>
		/// m_StaticElementLook.dwFrameFlags		/// </summary>
		public const string FRAME_FLAGS = "m_StaticElementLook.dwFrameFlags";
		/// <summary>
		/// m_pStaticTextProperties.HorizontalAlignment
		/// </summary>
		public const string HOR_ALIGN = "m_pStaticTextProperties..HorizontalAlignment";
		/// <summary>
		/// m_pStaticTextProperties.VerticalAlignment
		/// </summary>
		public const string VERT_ALIGN = "m_pStaticTextProperties..VerticalAlignment";
		/// <summary>
		/// m_pStaticTextProperties.Font
		/// </summary>
		public const string FONT = "m_pStaticTextProperties..Font";
		/// <summary>
		/// m_pStaticTextProperties.Font.Name
		/// </summary>
		public const string FONT_NAME = "m_pStaticTextProperties..Font.Name";
		/// <summary>
		/// m_pStaticTextProperties.Font.Height
		/// </summary>
		public const string FONT_HEIGHT = "m_pStaticTextProperties..Font.Height";
		/// <summary>
		/// m_pStaticTextProperties.Font.Flags
		/// </summary>
		public const string FONT_FLAGS = "m_pStaticTextProperties..Font.Flags";
		/// <summary>
		/// m_pStaticTextProperties.Font.CharSet
		/// </summary>
		public const string FONT_CHARSET = "m_pStaticTextProperties..Font.CharSet";
		/// <summary>
		/// m_pStaticTextProperties.Font.Color
		/// </summary>
		public const string FONT_COLOR = "m_pStaticTextProperties..Font.Color";
		/// <summary>
		/// m_StaticTexts.pstText
		/// </summary>
		public const string TEXT = "m_StaticTexts.pstText";
		/// <summary>
		/// m_StaticTexts.pstToolTip
		/// </summary>
		public const string TOOLTIP = "m_StaticTexts.pstToolTip";
		/// <summary>
		/// m_pAbsoluteAnimation.Data.MoveBy.iX
		/// </summary>
		public const string MOVE_X = "m_pAbsoluteAnimation..Data.MoveBy.iX";
		/// <summary>
		/// m_pAbsoluteAnimation.Data.MoveBy.iY
		/// </summary>
		public const string MOVE_Y = "m_pAbsoluteAnimation..Data.MoveBy.iY";
		/// <summary>
		/// m_pAbsoluteAnimation.Data.RotateBy
		/// </summary>
		public const string ROTATE = "m_pAbsoluteAnimation..Data.RotateBy";
		/// <summary>
		/// m_pAbsoluteAnimation.Data.ScaleBy
		/// </summary>
		public const string SCALE = "m_pAbsoluteAnimation..Data.ScaleBy";
		/// <summary>
		/// m_pRelativeAnimation.MoveTopLeftBy.iX
		/// </summary>
		public const string MOVE_TL_X = "m_pRelativeAnimation..MoveTopLeftBy.iX";
		/// <summary>
		/// m_pRelativeAnimation.MoveTopLeftBy.iY
		/// </summary>
		public const string MOVE_TL_Y = "m_pRelativeAnimation..MoveTopLeftBy.iY";
		/// <summary>
		/// m_pRelativeAnimation.MoveBottomRightBy.iX
		/// </summary>
		public const string MOVE_BR_X = "m_pRelativeAnimation..MoveBottomRightBy.iX";
		/// <summary>
		/// m_pRelativeAnimation.MoveBottomRightBy.iY
		/// </summary>
		public const string MOVE_BR_Y = "m_pRelativeAnimation..MoveBottomRightBy.iY";
        /// <summary>
		/// m_pTextChanges.pVarText
		/// </summary>
		public const string TEXT_VAR = "m_pTextChanges..pVarText";
		/// <summary>
		/// m_pTextPropChanges.FontProperties.Flags
		/// </summary>
		public const string FONT_PROP_FLAGS = "m_pTextPropChanges..FontProperties.Flags";
		/// <summary>
		/// m_pTextPropChanges.FontProperties.Color
		/// </summary>
		public const string FONT_PROP_COLOR = "m_pTextPropChanges..FontProperties.Color";
		/// <summary>
		/// m_pColorVariables.ToggleColor
		/// </summary>
		public const string COLOR_VAR_TOGGLE = "m_pColorVariables..ToggleColor";
		/// <summary>
		/// m_pColorVariables.ColorVars.NormalColors.dwFrameColor
		/// </summary>
		public const string COLOR_VAR_NORMAL_FRAME_COLOR = 
			"m_pColorVariables..ColorVars.NormalColors.dwFrameColor";
		/// <summary>
		/// m_pColorVariables.ColorVars.NormalColors.dwFillColor
		/// </summary>
		public const string COLOR_VAR_NORMAL_FILL_COLOR = 
			"m_pColorVariables..ColorVars.NormalColors.dwFillColor";
		/// <summary>
		/// m_pColorVariables.ColorVars.AlarmColors.dwFrameColor
		/// </summary>
		public const string COLOR_VAR_ALARM_FRAME_COLOR = 
			"m_pColorVariables..ColorVars.AlarmColors.dwFrameColor";
		/// <summary>
		/// m_pColorVariables.ColorVars.AlarmColors.dwFillColor
		/// </summary>
		public const string COLOR_VAR_ALARM_FILL_COLOR = 
			"m_pColorVariables..ColorVars.AlarmColors.dwFillColor";
		/// <summary>
		/// m_pStateVariables.State.bInvisible
		/// </summary>
		public const string INVISIBLE = "m_pStateVariables..State.bInvisible";
        /// <summary>
        /// m_StaticPosition
        /// </summary>
        public const string STATIC_POSITION = "m_StaticPosition";
        /// <summary>
        /// m_StaticPosition.pPoints
        /// </summary>
        public const string POLY_POINTS = "m_StaticPosition.pPoints";
        /// <summary>
        /// m_StaticPosition.pPoints.[INDEX].iX
        /// </summary>
        public const string POINT_TEMPLATE_X = "m_StaticPosition.pPoints.[INDEX].iX";
		/// <summary>
		/// m_StaticPosition.pPoints.[INDEX].iY
		/// </summary>
		public const string POINT_TEMPLATE_Y = "m_StaticPosition.pPoints.[INDEX].iY";

        /// <summary>
        /// m_StaticPositionPolygon
        /// </summary>
        public const string STATIC_POSITION_POLYGON = "m_StaticPositionPolygon";
        /// <summary>
        /// m_StaticPositionPolygon.pPoints
        /// </summary>
        public const string POLY_POINTS_POLYGON = "m_StaticPositionPolygon.pPoints";
        /// <summary>
        /// m_StaticPositionPolygon.pPoints.[INDEX].iX
        /// </summary>
        public const string POINT_TEMPLATE_X_POLYGON = "m_StaticPositionPolygon.pPoints.[INDEX].iX";
        /// <summary>
        /// m_StaticPositionPolygon.pPoints.[INDEX].iY
        /// </summary>
        public const string POINT_TEMPLATE_Y_POLYGON = "m_StaticPositionPolygon.pPoints.[INDEX].iY";
        /// <summary>
        /// m_pAbsoluteAnimation.Data.RotateInteriorBy
        /// </summary>
        public const string ROTATE_INTERIOR = "m_pAbsoluteAnimation..Data.RotateInteriorBy";
        /// <summary>
        /// m_pDynamicPolygonVariable.pPointArray
        /// </summary>
        public const string DYNAMIC_POINT_ARR = "m_pDynamicPolygonVariable..pPointArray";
        /// <summary>
        /// m_pDynamicPolygonVariable.iPointCount
        /// </summary>
        public const string DYNAMIC_POINT_COUNT = "m_pDynamicPolygonVariable..iPointCount";
        /// <summary>
        /// m_bShowFrame
        /// </summary>
        public const string SHOW_FRAME = "m_bShowFrame";
        /// <summary>
        /// m_nShowFrameType
        /// </summary>
        public const string SHOW_FRAME_TYPE = "m_nShowFrameType";
        /// <summary>
        /// m_stStaticID
        /// </summary>
        public const string STATIC_ID = "m_stStaticID";
        /// <summary>
        /// m_bClipFrame
        /// </summary>
        public const string CLIP_FRAME = "m_bClipFrame";
        /// <summary>
        /// m_nIsotropicType
        /// </summary>
        public const string ISOTROPIC_TYPE = "m_nIsotropicType";
        /// <summary>
        /// m_bTransparent
        /// </summary>
        public const string TRANSPARENT = "m_bTransparent";
        /// <summary>
        /// m_dwTransparentColor
        /// </summary>
        public const string TRANSPARENT_COLOR = "m_dwTransparentColor";
        /// <summary>
        /// m_pBitmapID.stBitmapID
        /// </summary>
        public const string BITMAP_ID_VAR = "m_pBitmapID..stBitmapID";
        /// <summary>
        /// m_References.pReferences.[INDEX]
        /// </summary>
        public const string FRAME_REF_TEMPLATE = "m_References.pReferences.[INDEX]";
        /// <summary>
        /// m_pSwitchFrameVariable.IntValue
        /// </summary>
        public const string FRAME_SWITCH_VAR = "m_pSwitchFrameVariable..IntValue";
        /// <summary>
        /// _pstTextId
        /// </summary>
        public const string TEXT_ID = "_pstTextId";
        /// <summary>
        /// __StaticElementMember
        /// </summary>
        public const string STATIC_ELEMENT_MEMBER = @"__StaticElementMember";
        /// <summary>
        /// __StaticElementFrameDeactivateBackgroundDrawing
        /// </summary>
        public const string STATIC_ELEMENT_FRAME_DEACTIVATE_BACKGROUND_DRAWING = @"__StaticElementFrameDeactivateBackgroundDrawing";
        /// <summary>
        /// Keys are CRC32 values of member paths. A null value means the member can be generated
        /// for every element. A string value names elements, for example "Frame", that need the
        /// extra checks at the end of IsSupportedTargetVisuLightElementMember. A key that is not in
        /// the table means the member is not supported.
        /// </summary>
        private static Hashtable _htTargetVisuLightMembers;
        /// <summary>
        /// CRC of the static text path, computed once so IsSupportedTargetVisuLightElementMember
        /// can compare against it without hashing again.
        /// </summary>
        private static long _textCrC = 0;
        /// <summary>
        /// CRC of the tooltip path. Tooltips get their own branch in the support check, which
        /// depends on whether a tooltip text is actually set.
        /// </summary>
        private static long _tooltipCrC = 0;
        /// <summary>
        /// Fill colour last emitted by GenerateSetFillSetLine. A SetFill call is skipped while the
        /// colour and the flags both stay the same.
        /// </summary>
        private static uint s_uiLastFillColor = 0;
        /// <summary>
        /// Starts empty. Generated flag strings always begin with "DINT_TO_UDINT(", so the first
        /// element, or the first after ResetStaticState, always emits SetFill, even when its colour
        /// equals the cached 0.
        /// </summary>
        private static string s_stLastFillFlags = "";
        /// <summary>
        /// Frame colour last emitted, compared together with the frame flags and line width before
        /// a SetLine call is skipped.
        /// </summary>
        private static uint s_uiLastFrameColor = 0;
        /// <summary>
        /// Like the fill flags, the empty start value never equals a generated flag string, so
        /// SetLine is forced after a reset.
        /// </summary>
        private static string s_stLastFrameFlags = "";
        /// <summary>
        /// Line width of the last emitted SetLine. A change of width alone is enough to emit a new
        /// SetLine.
        /// </summary>
        private static int s_iLastLineWidth = 0;
        /// <summary>
        /// Font list last emitted by GenerateSetFont, stored by reference. While it is null, the
        /// next element with a complete font always emits SetGraphicLightSetFont.
        /// </summary>
        private static ArrayList s_LastFont = null;
        /// <summary>
        /// Set by GenerateCode for each element, together with the next three fields.
        /// PositionPragma and GetStaticColor read them, so those helpers work correctly only after
        /// GenerateCode has run for the current element.
        /// </summary>
        private static VisualElemIndexOrID _ElementIndexOrID;
        /// <summary>
        /// Base source position of the current element. PositionPragma clones it, so the member
        /// type-node id it adds never changes this shared value.
        /// </summary>
        private static VisualSourcePosition _basePos;
        private static VisualElemMemberIDToTypeNodeHelper _typeNodeHelper;
        /// <summary>
        /// Visualization style used to resolve named style colours. When it is null, GetStaticColor
        /// falls back to the colour's fallback value.
        /// </summary>
        private static IVisualizationStyle _style;
        /// <summary>
        /// Created lazily on the first font download and kept for every later call, initialised
        /// with the project handle and guid of the object that first triggered it.
        /// </summary>
        private static FontInfoStreamCache _convertedFonts;

        /// <summary>
        /// Maps a member CRC to a target-setting name such as "texts-text". HasTargetRestriction
        /// looks up the restriction text by this name. Only members added through AddElementMember
        /// have an entry.
        /// </summary>
        private static Hashtable _TargetSettingsMapping;

		/// <summary>
		/// Initializes the <see cref="TargetVisuLightHelper"/> class.
		/// </summary>
		static TargetVisuLightHelper()
		{
            // Hashtable.Add throws on a duplicate key, so every path registered below must hash to
            // a distinct CRC32. One collision would make the type initializer throw, and the whole
            // class would become unusable.
            _htTargetVisuLightMembers = new Hashtable();
            _TargetSettingsMapping = new Hashtable();

            //Visuobject
            _htTargetVisuLightMembers.Add(CalculateCrc32(STATICTYPE), null);

			//Frame
            _htTargetVisuLightMembers.Add(CalculateCrc32(STATIC_POSITION), null);
            // Polygon-position members are registered with a null value, so they count as
            // generable for every element and have no target-setting restriction.
            _htTargetVisuLightMembers.Add(CalculateCrc32(STATIC_POSITION_POLYGON), null);
            _htTargetVisuLightMembers.Add(CalculateCrc32(POLY_POINTS_POLYGON), null);
            _htTargetVisuLightMembers.Add(CalculateCrc32(POINT_TEMPLATE_X_POLYGON), null);
            _htTargetVisuLightMembers.Add(CalculateCrc32(POINT_TEMPLATE_Y_POLYGON), null);

			// Registers indices 0 and 1 only. Replace keeps the brackets, so the hashed text is,
			// for example, "m_StaticPositionPolygon.pPoints.[0].iX". Lookups must use exactly this
			// form.
			for (int i = 0; i < 2; i++)
			{
				string stX = POINT_TEMPLATE_X_POLYGON.Replace("INDEX", i.ToString());
				string stY = POINT_TEMPLATE_Y_POLYGON.Replace("INDEX", i.ToString());
                _htTargetVisuLightMembers.Add(CalculateCrc32(stX), null);
                _htTargetVisuLightMembers.Add(CalculateCrc32(stY), null);
			}
          
            // The rectangle geometry members are supported for all elements and cannot be
            // restricted by target settings, because they bypass AddElementMember.
            _htTargetVisuLightMembers.Add(CalculateCrc32(POS_X), null);
			_htTargetVisuLightMembers.Add(CalculateCrc32(POS_Y), null);
			_htTargetVisuLightMembers.Add(CalculateCrc32(POS_WIDTH), null);
			_htTargetVisuLightMembers.Add(CalculateCrc32(POS_HEIGHT), null);

			// Registering with "Frame" sends frame elements into the special handling at the end
			// of the support check. The target-setting name "center-x" lets optional restrictions
			// disable the member.
			AddElementMember(CalculateCrc32(CENTER_X), "Frame", "center-x");
			AddElementMember(CalculateCrc32(CENTER_Y), "Frame", "center-y");

			// A null element string means "all elements". The entry still gets a target-setting
			// name, so HasTargetRestriction can still switch it off for specific elements.
			AddElementMember(CalculateCrc32(NORMAL_FILL_COLOR), null, "colors_normal_state_fill_color");
			AddElementMember(CalculateCrc32(NORMAL_FRAME_COLOR), null, "colors_normal_state_frame_color");
			AddElementMember(CalculateCrc32(ALARM_FILL_COLOR), null, "colors_alarm_state_fill_color");
			AddElementMember(CalculateCrc32(ALARM_FRAME_COLOR), null, "colors_alarm_state_frame_color");
			// The second colour paths are used for Image and Line elements in
			// GenerateSetFillSetLine. They are registered with "Frame" so frames get the extra
			// filtering below.
			AddElementMember(CalculateCrc32(NORMAL_FRAME_COLOR2), "Frame", "colors_color");
			AddElementMember(CalculateCrc32(ALARM_FRAME_COLOR2), "Frame", "colors_alarm_color");
			AddElementMember(CalculateCrc32(LINE_WIDTH), "Frame", "element-look-line-width");
			AddElementMember(CalculateCrc32(FILL_FLAGS), "Frame", "element-look-fill-attributes");
			AddElementMember(CalculateCrc32(FRAME_FLAGS), "Frame", "element-look-line-style");
			AddElementMember(CalculateCrc32(HOR_ALIGN), "Frame", "text-properties-horizontal-alignment");
			AddElementMember(CalculateCrc32(VERT_ALIGN), "Frame", "text-properties-vertical-alignment");
			// All font sub-paths share the setting name "text-properties-font", so one restriction
			// entry covers the whole font and all of its parts.
			AddElementMember(CalculateCrc32(FONT), "Frame", "text-properties-font");
			AddElementMember(CalculateCrc32(FONT_NAME), "Frame", "text-properties-font");
			AddElementMember(CalculateCrc32(FONT_HEIGHT), "Frame", "text-properties-font");
			AddElementMember(CalculateCrc32(FONT_FLAGS), "Frame", "text-properties-font");
			AddElementMember(CalculateCrc32(FONT_CHARSET), "Frame", "text-properties-font");
			AddElementMember(CalculateCrc32(FONT_COLOR), "Frame", "text-properties-font");
			//This Member can be used for TargetVisuLight
			AddElementMember(CalculateCrc32(TEXT), "Frame", "texts-text");

			// Computed only after the text member is registered, so the cached value is the same
			// CRC that is stored as the table key.
			_textCrC = CalculateCrc32(TEXT);

            //This attribute cannot be used for TargetVisu
			_tooltipCrC = CalculateCrc32(TOOLTIP);
            // Added directly rather than through AddElementMember, so the tooltip has no
            // target-setting mapping. Its support depends only on the tooltip branch of the
            // support check.
            _htTargetVisuLightMembers.Add(_tooltipCrC, null);

			// Absolute and relative movement, text variable, font variable and colour variable
			// members all carry "Frame", so a frame using them reaches the frame-specific rules.
			AddElementMember(CalculateCrc32(MOVE_X), "Frame", "absolute-movement-x");
			AddElementMember(CalculateCrc32(MOVE_Y), "Frame", "absolute-movement-y");
			AddElementMember(CalculateCrc32(ROTATE), "Frame", "absolute-movement-rotation");
			AddElementMember(CalculateCrc32(SCALE), "Frame", "absolute-movement-scaling");
			AddElementMember(CalculateCrc32(MOVE_TL_X), "Frame", "relative-movement-top-left-x");
			AddElementMember(CalculateCrc32(MOVE_TL_Y), "Frame", "relative-movement-top-left-y");
			AddElementMember(CalculateCrc32(MOVE_BR_X), "Frame", "relative-movement-bottom-right-x");
			AddElementMember(CalculateCrc32(MOVE_BR_Y), "Frame", "relative-movement-bottom-right-y");
			AddElementMember(CalculateCrc32(TEXT_VAR), "Frame", "text-variables-text-variable");
			AddElementMember(CalculateCrc32(FONT_PROP_FLAGS), "Frame", "font_variables_flags");
			AddElementMember(CalculateCrc32(FONT_PROP_COLOR), "Frame", "font_variables_color");
			AddElementMember(CalculateCrc32(COLOR_VAR_TOGGLE), "Frame", "color_variables_toggle_color");
			AddElementMember(CalculateCrc32(COLOR_VAR_NORMAL_FRAME_COLOR), "Frame", "color_variables_normal_state_frame_color");
			AddElementMember(CalculateCrc32(COLOR_VAR_NORMAL_FILL_COLOR), "Frame", "color_variables_normal_state_fill_color");
			AddElementMember(CalculateCrc32(COLOR_VAR_ALARM_FRAME_COLOR), "Frame", "color_variables_alarm_state_frame_color");
			AddElementMember(CalculateCrc32(COLOR_VAR_ALARM_FILL_COLOR), "Frame", "color_variables_alarm_state_fill_color");
			// Registered with a null element string, so the invisible state variable is accepted
			// for every element kind unless a target restriction says otherwise.
			AddElementMember(CalculateCrc32(INVISIBLE), null, "state_variables_invisible");
			// Static point members for non-polygon positions, again registered with a null value
			// for every element.
			_htTargetVisuLightMembers.Add(CalculateCrc32(POLY_POINTS), null);
			_htTargetVisuLightMembers.Add(CalculateCrc32(POINT_TEMPLATE_X), null);
			_htTargetVisuLightMembers.Add(CalculateCrc32(POINT_TEMPLATE_Y), null);

			// Registers indices 0 to 999 for both coordinates, which is 2000 entries. A static
			// point at index 1000 or higher is not in the table and is reported as unsupported.
			for (int i = 0; i < 1000; i++)
			{
				string stX = POINT_TEMPLATE_X.Replace("INDEX", i.ToString());
				string stY = POINT_TEMPLATE_Y.Replace("INDEX", i.ToString());
                _htTargetVisuLightMembers.Add(CalculateCrc32(stX), null);
                _htTargetVisuLightMembers.Add(CalculateCrc32(stY), null);
			}

			// Interior rotation and the dynamic point members apply to any element unless a
			// restriction excludes them. GenerateAbsoluteAnimation only uses interior rotation for
			// polygons and polylines.
			AddElementMember(CalculateCrc32(ROTATE_INTERIOR), null, "absolute-movement-interior-rotation");
			AddElementMember(CalculateCrc32(DYNAMIC_POINT_ARR), null, "dynamic-points-array-of-points");
			AddElementMember(CalculateCrc32(DYNAMIC_POINT_COUNT), null, "dynamic-points-number-of-points");
			AddElementMember(CalculateCrc32(SHOW_FRAME), null, "show-frame");
			AddElementMember(CalculateCrc32(SHOW_FRAME_TYPE), null, "show-frame-type");
			AddElementMember(CalculateCrc32(STATIC_ID), null, "static-id");
			AddElementMember(CalculateCrc32(BITMAP_ID_VAR), null, "bitmap-id-variable");
			// Frame reference slots 0 to 99 are accepted. For frames, references are also matched
			// through the type-node tree by IsReferenceMember.
			for (int i = 0; i < 100; i++)
			{
				string stX = FRAME_REF_TEMPLATE.Replace("INDEX", i.ToString());
				_htTargetVisuLightMembers.Add(CalculateCrc32(stX), null);
			}

			// The switch-frame variable chooses which referenced visualization a frame paints
			// through the generated CASE statement.
			AddElementMember(CalculateCrc32(FRAME_SWITCH_VAR), null, "switch-frame-variable");

			//Textlist
			_htTargetVisuLightMembers.Add(CalculateCrc32(TEXT_ID), null);

			//ImagePool
            _htTargetVisuLightMembers.Add(CalculateCrc32(STATIC_ELEMENT_MEMBER), null);
            // Image-pool helper members, accepted for all elements.
            _htTargetVisuLightMembers.Add(CalculateCrc32(STATIC_ELEMENT_FRAME_DEACTIVATE_BACKGROUND_DRAWING), null);

            //Other
            _htTargetVisuLightMembers.Add(CalculateCrc32(ISOTROPIC_TYPE), null);
        }

        /// <summary>
        /// Returns a TargetVisuLight for the object itself when it has a parent. A root object is
        /// resolved through the visualization managers of the primary project. Callers learn of a
        /// mixed project only through the ref flag.
        /// </summary>
        internal static TargetVisuLight GetTargetVisuLight(IMetaObject metaObject, ref bool bMixtureLanguageModel)
        {
            // An object with a parent is wrapped directly, without checking whether it is a target
            // visualization.
            if (metaObject.ParentObjectGuid != Guid.Empty)
            {
                return new TargetVisuLight(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }

            // Without a primary project there is nothing to search, and the method ends with null.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                // Collects every visualization manager in the primary project and decides by their
                // count.
                ICollection<IMetaObjectStub> objects = Utilities.FindAllVisualizationManagers(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                // No managers means no target visualization exists.
                if (objects.Count == 0)
                {
                    return null;
                }
                else if (objects.Count == 1)
                {
                    // With exactly one manager, it is returned whether or not it reports itself as
                    // a target visualization.
                    IMetaObjectStub mos = objects.FirstOrDefault();
                    if (mos != null)
                    {
                        return new TargetVisuLight(mos.ProjectHandle, mos.ObjectGuid);
                    }
                }
                else if (objects.Count > 1)
                {
                    // bTargetVisuLight stays true only while every manager is a target
                    // visualization. bMixtureTargetVi becomes true as soon as any manager is one.
                    bool bTargetVisuLight = true;
                    bool bMixtureTargetVi = false;
                    TargetVisuLight tvl = null;

                    // Each manager is wrapped in turn. When all of them qualify, tvl ends up
                    // holding the last one, and that is the instance returned.
                    foreach (IMetaObjectStub mos in objects)
                    {
                        tvl = new TargetVisuLight(mos.ProjectHandle, mos.ObjectGuid);
                        if (tvl.IsTargetVisuLight())
                        {
                            // This assigns the value just tested, which is true, so it marks that
                            // at least one target visualization was seen.
                            bMixtureTargetVi = tvl.IsTargetVisuLight();
                        }
                        
                        // AND-accumulates: one manager that is not a target visualization makes
                        // the result false for good.
                        bTargetVisuLight = bTargetVisuLight && tvl.IsTargetVisuLight();
                    }
                    // Returns the last wrapped manager only when all of them are target
                    // visualizations.
                    if (bTargetVisuLight)
                    {
                        return tvl;
                    }
                    else
                    {
                        // A mix of target and non-target managers is reported to the caller by
                        // setting the flag. The flag is only ever set to true here, never reset to
                        // false.
                        if (bMixtureTargetVi)
                        {
                            bMixtureLanguageModel = true;                            
                        }
                        return null;
                    }
                }
            }
            // Reached with no primary project, or when the single manager stub was null.
            return null;
        }

        /// <summary>
        /// Registers a member in both tables under the same CRC. Both Add calls throw on a
        /// duplicate id, so each path may be registered only once.
        /// </summary>
        private static void AddElementMember(long lId, string stElements, string stTargetSetting)
        {
            _htTargetVisuLightMembers.Add(lId, stElements);
            _TargetSettingsMapping.Add(lId, stTargetSetting);
        }

		/// <summary>
		/// Get a value as an integer
		/// </summary>
		/// <param name="objValue">The value</param>
		/// <returns>The value as an integer</returns>
		private static int GetAsInt(object objValue)
		{
			// Matches the exact runtime type, so a boxed enum, bool, decimal or string throws the
			// InvalidCastException below. The casts are unchecked: uint 4294967295 becomes -1, and
			// double 3.9 becomes 3 because of truncation. The assert exists only in debug builds;
			// in release, a null value fails at GetType with NullReferenceException.
			Debug.Assert(objValue != null);
			if (objValue.GetType() == typeof(byte))	{ return (byte)objValue;};
			if (objValue.GetType() == typeof(sbyte)) { return (sbyte)objValue;};
			if (objValue.GetType() == typeof(ushort)) { return (ushort)objValue;};
			if (objValue.GetType() == typeof(short)) { return (short)objValue;};
			if (objValue.GetType() == typeof(uint)) { return (int)(uint)objValue;};
			if (objValue.GetType() == typeof(int)) { return (int)objValue;};
			if (objValue.GetType() == typeof(ulong)) { return (int)(ulong)objValue;};
			if (objValue.GetType() == typeof(long)) { return (int)(long)objValue;};
			if (objValue.GetType() == typeof(float)) { return (int)(float)objValue;};
			if (objValue.GetType() == typeof(double)) { return (int)(double)objValue;};
			throw new InvalidCastException("TypeSafeInteger.AsInt: Invalid object type");
		}

		/// <summary>
		/// Calculates the CRC32 checksum of a member name
		/// </summary>
		/// <param name="st">Member name</param>
		/// <returns>CRC32 Checksum of member name as long</returns>
		private static long CalculateCrc32(string st)
		{
			// Each character is narrowed to its low byte, so only the low eight bits of every char
			// reach the checksum. Two paths that differ only in the high byte of a character hash
			// the same way. A null string throws here, at st.Length, before the assert runs.
			byte[] buf = new byte[st.Length];
			Debug.Assert(st != null);
			Crc32 crc = new Crc32();
			char[] cValues = st.ToCharArray();
			for (int i = 0; i < st.Length; i++)
			{
				buf[i] = (byte)cValues[i];
			}
			int nLength = st.Length;
			// The whole buffer goes through Crc32.Update in one call, and the result is returned
			// as a long. Hashtable keys built here are boxed longs, so lookups must also pass
			// longs, not ints.
			crc.Update(buf, 0, nLength);
			return (crc.Value);
		}

        /// <summary>
        /// Maps the m_StaticType value of basic shapes to display names. Only when that member or
        /// its value is missing does the element's own ElementName come back. That fallback is
        /// where names such as "Image" or "Frame", checked by GenerateElementSpecific, can come
        /// from.
        /// </summary>
        internal static string GetElementNameHelp(IVisualElem ive)
        {
            string element = string.Empty;
            // The static type value is compared as text, for example "VISU_ST_CIRCLE", which
            // yields "Ellipse".
            IVisualElemMember vemStaticType = ive.GetVisualElemMember(STATICTYPE);
            if (vemStaticType != null && vemStaticType.Value != null)
            {
                // A static type outside the listed values leaves the result as the empty string,
                // so no drawing branch in GenerateElementSpecific matches.
                string stType = vemStaticType.Value.ToString();
                if (stType == "VISU_ST_RECTANGLE")
                {
                    element = "Rectangle";
                }
                else if (stType == "VISU_ST_ROUNDRECT")
                {
                    element = "Rounded Rectangle";

                }
                else if (stType == "VISU_ST_CIRCLE")
                {
                    element = "Ellipse";

                }
                else if (stType == "VISU_ST_LINE")
                {
                    element = "Line";

                }
                else if (stType == "VISU_PT_POLYGON")
                {
                    element = "Polygon";
                }
                else if (stType == "VISU_PT_POLYLINE")
                {
                    element = "Polyline";
                }
                else if (stType == "VISU_PT_POLYBEZIERS")
                {
                    element = "Curve";
                }
            }
            else
            {
                // Elements without a static type are named by ElementName.
                element = ive.ElementName;
            }
            return element;
        }

        private static bool MemberHasValue(IVisualElemMember ivem)
        {
            // A member counts as set only when it exists, has a value, and that value's string
            // form is non-empty. A value whose ToString is empty is therefore treated like an
            // unset member.
            return ivem != null && ivem.Value != null && !string.IsNullOrEmpty(ivem.Value.ToString());
        }

        private static uint GetStaticColor(object colorValue)
        {
            // Turns the several colour representations into a 32-bit ARGB value. Every branch ends
            // by parsing or converting, and uint.TryParse writes 0 when parsing fails, so
            // unparseable input becomes 0.
            Debug.Assert(colorValue != null);
            uint ret = uint.MaxValue;
            // Frame colours arrive as a list whose first entry holds the colour. An empty list
            // throws ArgumentOutOfRangeException on arList[0].
            if (colorValue is ArrayList)
            {
                /* Frame Colors have type smart:map<string, smart:dword> */
                ArrayList arList = (ArrayList)colorValue;

                // For a named style colour inside a list, the style entry wins when the current
                // style has a colour entry under the canonical name. Otherwise the fallback value
                // is parsed.
                if (arList[0] is INamedStyleColor)
                {
                    INamedStyleColor isc = (INamedStyleColor)arList[0];
                    if (_style != null)
                    {
                        IVisualizationStyleEntry ise;
                        // Only entries of type Color are used. A style entry of any other type
                        // falls through to the fallback value.
                        if (_style.TryGetEntry(isc.CanonicalName, out ise)
                            && ise.Type == VisualizationStyleEntryType.Color)
                        {
                            // ToArgb yields a signed int. The uint cast keeps the bits, so an
                            // opaque red, 0xFFFF0000, becomes 4294901760.
                            return (uint)((Color)ise.Value).ToArgb();
                        }
                    }
                    // The fallback is parsed as a decimal number in text form, so a hexadecimal
                    // string such as "16#FF" fails to parse and gives 0.
                    uint.TryParse(isc.FallbackValue.ToString(), out ret);
                }
                else
                {
                    // Plain list entries are parsed from their text in the same way.
                    uint.TryParse(arList[0].ToString(), out ret);
                }
            }
            else if (colorValue is INamedStyleColor)
            {
                // A bare named style colour starts from its fallback value. Unlike the list case,
                // the style is consulted here only when the GE_V35_6 compiler flag is set.
                INamedStyleColor isc = (INamedStyleColor)colorValue;
                IVisualizationStyleEntry ise;
                uint.TryParse(isc.FallbackValue.ToString(), out ret);
                if (CompilerVersions.GE_V35_6 && _style != null && _style.TryGetEntry(isc.CanonicalName, out ise) && ise.Type == VisualizationStyleEntryType.Color)
                {
                    ret = (uint)((Color)ise.Value).ToArgb();
                }
            }
            else if (colorValue is Color)
            {
                // A System.Drawing.Color is converted directly to its ARGB bits.
                ret = (uint)((Color)colorValue).ToArgb();
            }
            else
            {
                // Any other value, such as a boxed number, is parsed from its decimal text.
                uint.TryParse(colorValue.ToString(), out ret);
            }
            return ret;
        }

        private static ArrayList GetStaticFont(IVisualElemMember vem)
        {
            // Builds a five-entry list [name, size, style, 0, colour literal] for GenerateSetFont.
            // A null member gives null. A value that yields nothing usable gives an empty list,
            // which the caller ignores because it requires exactly five entries.
            if (vem == null)
            {
                return null;
            }
            ArrayList retVal = new ArrayList();
            // Only list values are understood. Any other value type ends in the empty list
            // returned at the end.
            if (vem.Value != null && vem.Value is ArrayList)
            {
                ArrayList arList = (ArrayList)vem.Value;
                // The first list entry holds the font description. An empty list throws on
                // arList[0].
                IFontDescription description = arList[0] as IFontDescription;

                if (description != null)
                {
                    retVal.Add(description.Name);
                    retVal.Add(description.Size);
                    // The style is converted by Utilities.ConvertFontStyle. The fourth entry is a
                    // fixed 0, and GenerateSetFont never reads it, because it always passes "0" in
                    // that position.
                    retVal.Add(Utilities.ConvertFontStyle(description.Style));
                    retVal.Add(0);
                    // The colour goes through GetStaticColor, so named style colours are resolved
                    // against the current style.
                    uint color = GetStaticColor(description.Color);

                    // Forces the alpha byte to 0xFF, so a colour read as 0x00123456 is emitted as
                    // "16#FF123456". X2 only sets a minimum width, and all eight hex digits appear
                    // once alpha is set.
                    color |= 0xFF000000;
                    string stHelp = string.Format("16#{0:X2}", color);
                    retVal.Add(stHelp);
                }
                else if (CompilerVersions.GE_V35_5_10 && arList.Count == 5)
                {
                    // With GE_V35_5_10, a list that already has five entries is returned as it is.
                    // It is the member's own ArrayList, so later writes to it by GenerateSetFont
                    // change the member value.
                    return arList;
                }
            }
            return retVal;
        }

		/// <summary>
		/// Generates the text of the position pragma for a member
		/// </summary>
		/// <param name="ivem">The member</param>
		/// <returns>The text containing the position pragma</returns>
		private static string PositionPragma(IVisualElemMember ivem)
		{
			// The clone keeps the shared base position unchanged when this member's TypeNodeId is
			// set. Both _basePos and _typeNodeHelper must already have been set by GenerateCode
			// for the current element.
			VisualSourcePosition srcPos = (VisualSourcePosition) _basePos.Clone();
			// Looks up the type node by the member's CRC id, which matches the keys used in the
			// tables above.
			ITypeNode typeNode = _typeNodeHelper.GetTypeNodeFromCRCId(ivem.Id);

			Debug.Assert(typeNode != null);
			srcPos.TypeNodeId = typeNode.IdNumber;
			return srcPos.PositionPragma;
		}

        public static bool IsSupportedTargetVisuLightElement(string stElementName)
        {
			// Returns true for every element name. Filtering happens per member in
			// IsSupportedTargetVisuLightElementMember.
			return true;
        }

        /// <summary>
        /// Recursive for "Frame" 
        /// If it is a member of the Frame Reference
        /// </summary>
        /// <returns></returns>
        private static bool IsReferenceMember(ITypeNode typeNode, long Id, bool bReferenceTypeNode)
        {
            // A match counts only inside an m_References subtree. The flag is true only for nodes
            // reached from such a root. For example, asking for a slot under
            // m_References.pReferences succeeds, while the m_References node itself is never
            // matched, because its own check runs with the flag still false.
            if(typeNode.CRCIdNumber == Id && bReferenceTypeNode)
            {
                return true;
            }

            bool isReference = false;

            // Children are visited only below an m_References node, or once already inside one.
            // Other subtrees are not searched at all.
            if (typeNode.CRCIdNumber == CalculateCrc32("m_References") || bReferenceTypeNode)
            {
                for (int i = 0; i < typeNode.ChildCount; i++)
                {
                    ITypeNode childNode = typeNode.GetChild(i);
                    // The short-circuiting || stops further recursion once one descendant has
                    // matched.
                    isReference = isReference || IsReferenceMember(childNode, Id, true);
                }
            }
            return isReference;
        }

        private static bool HasTargetRestriction(Hashtable htOptionalTargetRestrictions, long Id, IVisualElem elem)
        {
            // Returns true when the member's target-setting name has a string restriction that is
            // "null" in any letter case, or that contains the element name. It returns false when
            // there are no restrictions, when the member has no mapping, when the restriction is
            // not a string, or when the name is not contained.
            object value = null;
            if (htOptionalTargetRestrictions != null)
            {
                // Members registered without AddElementMember have no mapping and can never be
                // restricted here.
                object targetSetting = _TargetSettingsMapping[Id];
                if (targetSetting != null && targetSetting is string)
                {
                    value = htOptionalTargetRestrictions[targetSetting];
                    if (value != null && value is string)
                    {
                        string stRestriction = value as string;

                        if (stRestriction.ToLowerInvariant().Equals("null"))
                        {
                            //ViGen was not optimized for target
                            return true;
                        }
                        // This is a plain, case-sensitive substring test. An element name that
                        // appears anywhere in the restriction text, even inside a longer listed
                        // name, counts as restricted.
                        if (!stRestriction.Contains(elem.ElementName))
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Answers whether a member, identified by CRC, can be generated for an element. The checks
        /// run in a fixed order: frame special cases, the zero-value exception for two ids, table
        /// membership, tooltip, target restriction, and finally the table's element-name rule. The
        /// first check that decides returns, so the order matters.
        /// </summary>
        public static bool IsSupportedTargetVisuLightElementMember(IVisualElem elem, long Id, bool bForPropertyView, Hashtable htOptionalTargetRestrictions)
        {
            // the frame is every frame that is not a BitmapFrame
            if (elem.ElementName == "Frame")
            {
                // The reference root is accepted directly, because IsReferenceMember never matches
                // the root node itself.
                if(Id == CalculateCrc32("m_References")) // special case the reference node
                {
                    return true;
                }
                // The frame-type member depends only on the target restriction. It bypasses the
                // table lookups below.
                if (Id == CalculateCrc32(SHOW_FRAME_TYPE))
                {
                    //overview "hide frame background" option, not taken into account for visu light calculation
                    if (HasTargetRestriction(htOptionalTargetRestrictions, Id, elem))
                    {
                        return false;
                    }
                    return true;                   
                }
                // Any member inside a frame's reference subtree is accepted, in every
                // DescriptionTree type node.
                foreach (ITypeNode tn in elem.DescriptionTree.TypeNodes)
                {
                    if(IsReferenceMember(tn, Id, false))
                    {
                        return true;
                    }
                }
                
                // member does not exist in Frame
                if ((_textCrC == Id) & bForPropertyView)
                {
                    return false;
                }
            }
            // check the opacity (for the alpha channel of a color) and the opacity parameter is 0, it can still be shown because
            // alpha channel is not supported by the visu light
            if (elem is IVisualElem18)
            {
                // Only these two fixed ids are checked. If the member's value reads as 0 through
                // GetAsInt, it is accepted outside the property view. GetAsInt throws for value
                // types it does not list.
                if (Id == 3719097617L || Id == 3553112287L)
                {
                    IVisualElemMember ivem = ((IVisualElem18)elem).GetVisualElemMember(Id);
                    if (ivem != null && GetAsInt(ivem.Value) == 0)
                    {
						if (!bForPropertyView)
						{
							return true;
						}
                    }
                }
			}

			// Anything not registered in the static constructor is unsupported from here on.
			if (!_htTargetVisuLightMembers.ContainsKey(Id))
			{
				return false;
			}

			// Check if tooltip is set
			if (_tooltipCrC == Id)
			{
				// Tooltips are never shown as supported in the property view.
				if (bForPropertyView)
				{
					return false;
				}
				else
				{
					// Outside the property view, a tooltip is acceptable only while its text is
					// empty. The string cast throws if the value is not a string.
					IVisualElemMember vemToolTip = elem.GetVisualElemMember(TOOLTIP);
					if (vemToolTip != null && vemToolTip.Value != null && !string.IsNullOrEmpty((string)vemToolTip.Value))
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}

            // A matching target restriction rejects the member before the element-name rule is
            // consulted.
            if (HasTargetRestriction(htOptionalTargetRestrictions, Id, elem))
            {
                return false;
            }

            // The table value is null for all-element members, or an element list such as "Frame".
            object value = _htTargetVisuLightMembers[Id];
            if (value == null)
            {
                //if value == null,the member can be generated for all types
                return true;
			}

            // for every other element the second hash value is the element name
            if (!value.ToString().Contains(elem.ElementName))
            {
				return true;
			}


            // From here on only elements named in the table value remain. The frame is the only
            // name these branches handle; any other named element falls through to false.
            if (elem.ElementName == "Frame")
            {
                /* Some Frame members are filtered to avoid warnings that are shown for all elements,
                    because they cannot be used for the Frame
                    but can be used for the standard frame elements (Ellipse, Rectangle, ...)
                 */
                if (Id == CalculateCrc32(NORMAL_FRAME_COLOR2) ||
                    Id == CalculateCrc32(ALARM_FRAME_COLOR2) ||
                    Id == CalculateCrc32(CENTER_X) ||
                    Id == CalculateCrc32(CENTER_Y) ||
                    Id == CalculateCrc32(LINE_WIDTH) ||
                    Id == CalculateCrc32(FILL_FLAGS) ||
                    Id == CalculateCrc32(FRAME_FLAGS) ||
                    Id == CalculateCrc32(HOR_ALIGN) ||
                    Id == CalculateCrc32(VERT_ALIGN) ||
                    Id == CalculateCrc32(FONT))
                {
                    // hack for frame since there are more members in the frame with this id
                    if (!bForPropertyView)
                    {
                        return true;
                    }
                }

                /* Empty text on frame -> no text drawing necessary*/
                if (Id == CalculateCrc32(TEXT))
                {
                    IVisualElemMember vemTooltip = elem.GetVisualElemMember(TEXT);
                    if(vemTooltip == null || vemTooltip.Value == null ||string.IsNullOrEmpty((string)vemTooltip.Value))
                    {
                        return true;
                    }
                }         
            }
			// Named elements that no exception above covers are unsupported.
			return false;
        }

        public static Guid GetApplicationGuid(IMetaObjectStub mos)
        {
            // Walks up the parent chain to the root and keeps overwriting the result whenever an
            // ancestor is an application object. The outermost application therefore wins. The
            // starting object itself is never tested, and Guid.Empty comes back when no ancestor
            // is an application.
            Guid applicationGUID = Guid.Empty;
            IMetaObjectStub current = mos;

            while (current.ParentObjectGuid != Guid.Empty)
            {
                // Each step reloads the parent stub. The loop ends at an object whose
                // ParentObjectGuid is empty.
                current = APEnvironment.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(current.ObjectType))
                {
                    applicationGUID = current.ObjectGuid;
                }
            }
           
            return applicationGUID;
        }
        public static IMetaObjectStub[] GetAllAppVisualizationStubs(Guid appGuid)
        {
            // Scans every object of the primary project, not just one subtree. That means one
            // parent-chain walk through GetApplicationGuid for each object, so the cost grows with
            // project size.
            int selectedProjectIndex = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] mos = APEnvironment.ObjectMgr.GetAllObjects(selectedProjectIndex);
            List<IMetaObjectStub> retVal = new List<IMetaObjectStub>();


            foreach (Guid g in mos)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(selectedProjectIndex, g);
                // Passing Guid.Empty selects visual objects that have no application ancestor.
                if (typeof(VisualObject).IsAssignableFrom(stub.ObjectType) && GetApplicationGuid(stub) == appGuid)
                {
                    retVal.Add(stub);
                }
            }

            return retVal.ToArray();
        }

        public static void GenerateCode(StringBuilder sb, StringBuilder sbErrors, IVisualElem ive, VisualElemIndexOrID ElementIndexOrID, ITypeNodeTree tntree, IMetaObject mo, IVisualizationStyle style, ref int iMaxNumOfPolygonPoints, ref int iMaxNumOfPolylinePoints, ref int iMaxNumOfPolyPoints)
        {
            // Stores the per-element context first. PositionPragma and GetStaticColor, used by
            // everything that follows, read these statics.
            _ElementIndexOrID = ElementIndexOrID;
            _typeNodeHelper = new VisualElemMemberIDToTypeNodeHelper(tntree);
			_basePos = VisualSourcePosition.GetCompilePositionForElement(_ElementIndexOrID);
            _style = style;
            IVisualElemMember vemInvisible = ive.GetVisualElemMember(TargetVisuLightHelper.INVISIBLE);

            // Pen, brush and font setup is emitted before the invisible guard, so it runs even
            // when the element is hidden. That keeps the runtime state in line with the s_Last*
            // caches, which later elements rely on when they skip their own set calls.
            GenerateSetFillSetLine(sb, ive);
            GenerateSetFont(sb, ive);

            // A value whose ToString is empty means there is no invisibility variable. Otherwise
            // the drawing code is wrapped, for example as "IF NOT PLC_PRG.bHide THEN". A member
            // with a null Value throws on ToString.
            if (vemInvisible != null && !string.IsNullOrEmpty(vemInvisible.Value.ToString()))
            {
                sb.AppendLine(string.Format("{0}IF NOT {1} THEN", PositionPragma(vemInvisible), (vemInvisible.Value.ToString())));
            }

            // The counters passed by ref are updated with the static polygon and polyline point
            // counts of this element.
            GenerateElementSpecific(sb, sbErrors, ive, mo, ref iMaxNumOfPolygonPoints, ref iMaxNumOfPolylinePoints, ref iMaxNumOfPolyPoints);

            // Uses the same condition as the opening IF, so END_IF is emitted exactly when the IF
            // was emitted.
            if (vemInvisible != null && !string.IsNullOrEmpty(vemInvisible.Value.ToString()))
            {
                sb.AppendLine("END_IF");
            }
        }
        /// <summary>
		/// Generates the code for the absolute animations
		/// </summary>
		/// <param name="sb">The stringbuilder to generate the code it</param>
		/// <param name="ive">The Visual Element to generate the code for</param>
		/// <param name="iPointCount">The number of points</param>
		/// <returns>True, if at least one animation property was set - otherwise false</returns>
		private static bool GenerateAbsoluteAnimation(StringBuilder sb, IVisualElem ive, int iPointCount)
        { 
            // Every field of the global g_moveAbsoluteData is written whenever any animation is
            // active, with unset members getting neutral defaults. Values from a previously
            // generated element therefore never leak into this one.
            IVisualElemMember vemMoveX = ive.GetVisualElemMember(TargetVisuLightHelper.MOVE_X);
			IVisualElemMember vemMoveY = ive.GetVisualElemMember(TargetVisuLightHelper.MOVE_Y);
			IVisualElemMember vemScale = ive.GetVisualElemMember(TargetVisuLightHelper.SCALE);
			IVisualElemMember vemRotate = ive.GetVisualElemMember(TargetVisuLightHelper.ROTATE);
			IVisualElemMember vemRotateInterior = ive.GetVisualElemMember(TargetVisuLightHelper.ROTATE_INTERIOR);
			IVisualElemMember vemCenterX = ive.GetVisualElemMember(TargetVisuLightHelper.CENTER_X);
			IVisualElemMember vemCenterY = ive.GetVisualElemMember(TargetVisuLightHelper.CENTER_Y);
			// The name of the conversion function depends on the compiler version. With GE_V35_8,
			// a move of PLC_PRG.x is emitted as "ANY_NUM_TO_INT(PLC_PRG.x)".
			string typecoversionFctFrom = "ANY_TO_INT";

			if (CompilerVersions.GE_V35_8)
			{
				typecoversionFctFrom = "ANY_NUM_TO_INT";
			}

			// Interior rotation counts as an active animation only for polygons and polylines. For
			// other elements, that member alone produces no code.
			if (MemberHasValue(vemMoveX)
			|| MemberHasValue(vemMoveY)
			|| MemberHasValue(vemScale)
			|| MemberHasValue(vemRotate)
			|| (MemberHasValue(vemRotateInterior) && (GetElementNameHelp(ive) == "Polygon" || GetElementNameHelp(ive) == "Polyline")))
			{
				// We have absolute animations active! fill global structure
				if (MemberHasValue(vemMoveX))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveAbsoluteData.MoveBy.iX := {2}({1});", PositionPragma(vemMoveX), (vemMoveX.Value.ToString()), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveAbsoluteData.MoveBy.iX := 0;")); 
				}
				if (MemberHasValue(vemMoveY))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveAbsoluteData.MoveBy.iY := {2}({1});", PositionPragma(vemMoveY), (vemMoveY.Value.ToString()), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveAbsoluteData.MoveBy.iY := 0;")); 
				}
				if (MemberHasValue(vemScale))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveAbsoluteData.ScaleBy := {2}({1});", PositionPragma(vemScale), vemScale.Value.ToString(), typecoversionFctFrom));
				}	
				else
				{
					// Scaling defaults to TVL.SCALEBASE, not 0, so an unscaled element keeps its
					// size.
					sb.AppendLine(string.Format("TVL.g_moveAbsoluteData.ScaleBy := TVL.SCALEBASE;"));
				}
				if (MemberHasValue(vemRotate))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveAbsoluteData.RotateBy := {2}({1});", PositionPragma(vemRotate), vemRotate.Value.ToString(), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveAbsoluteData.RotateBy := 0;"));
				}
				if (MemberHasValue(vemRotateInterior))
				{
					// For other element kinds a set interior rotation is ignored, and it is
					// emitted as 0.
					if (GetElementNameHelp(ive) == "Polygon" || GetElementNameHelp(ive) == "Polyline")
					{
						sb.AppendLine(string.Format("{0}TVL.g_moveAbsoluteData.RotateInteriorBy := {2}({1});", PositionPragma(vemRotateInterior), vemRotateInterior.Value.ToString(), typecoversionFctFrom));
					}
					else
					{
						sb.AppendLine(string.Format("TVL.g_moveAbsoluteData.RotateInteriorBy := 0;"));
					}
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveAbsoluteData.RotateInteriorBy := 0;"));
				}

				// The centre members are required. In release builds a missing one throws
				// NullReferenceException at Value.
				Debug.Assert(vemCenterX != null && vemCenterY != null);
				sb.AppendLine(string.Format("TVL.g_center.iX := {0};", vemCenterX.Value.ToString()));
				sb.AppendLine(string.Format("TVL.g_center.iY := {0};", vemCenterY.Value.ToString()));

				if (GetElementNameHelp(ive) == "Polygon" || GetElementNameHelp(ive) == "Polyline")
				{
					// Polygons and polylines move either the runtime array given by the dynamic
					// members, or the static VISU_PRG.pointArr, using the point count passed in by
					// the caller.
					IVisualElemMember vemDynamicPoints = ive.GetVisualElemMember(DYNAMIC_POINT_ARR);
					IVisualElemMember vemDynamicCount = ive.GetVisualElemMember(DYNAMIC_POINT_COUNT);
					if (MemberHasValue(vemDynamicPoints) && MemberHasValue(vemDynamicCount))
					{
						// Both dynamic members must be set. The count expression comes before the
						// array expression in the Execute arguments.
						sb.AppendLine(string.Format("{0}TVL.g_moveAbsolute.Execute(TVL.g_moveAbsoluteData, {1}, {2}, ADR(TVL.g_center));", PositionPragma(vemDynamicPoints), vemDynamicCount.Value.ToString(), vemDynamicPoints.Value.ToString()));
					}
                    else
                    {
						//static point array
                        sb.AppendLine(string.Format("TVL.g_moveAbsolute.Execute(TVL.g_moveAbsoluteData, {0}, ADR(VISU_PRG.pointArr), ADR(TVL.g_center));", iPointCount));
                    }
				}
                else
                {
					//special handling for the rectangle-> only move the corner
					sb.AppendLine(string.Format("TVL.g_moveAbsolute.Execute(TVL.g_moveAbsoluteData, 2, ADR(TVL.g_animateRect), ADR(TVL.g_center));"));
				}
				
				return true;
			}
            return false;
        }
        /// <summary>
        /// Generates the code for the relative animations
        /// </summary>
        /// <param name="sb">The stringbuilder to generate the code it</param>
        /// <param name="ive">The Visual Element to generate the code for</param>
        /// <returns>True, if at least one animation property was set - otherwise false</returns>
        private static bool GenerateRelativeAnimation(StringBuilder sb, IVisualElem ive)
        {
			// Like the absolute case, all four offsets are written, with 0 for unset members, so
			// the global move data always describes the current element only.
			IVisualElemMember vemMoveTLX = ive.GetVisualElemMember(TargetVisuLightHelper.MOVE_TL_X);
			IVisualElemMember vemMoveTLY = ive.GetVisualElemMember(TargetVisuLightHelper.MOVE_TL_Y);
			IVisualElemMember vemMoveBRX = ive.GetVisualElemMember(TargetVisuLightHelper.MOVE_BR_X);
			IVisualElemMember vemMoveBRY = ive.GetVisualElemMember(TargetVisuLightHelper.MOVE_BR_Y);

			string typecoversionFctFrom = "ANY_TO_INT";

			if (CompilerVersions.GE_V35_8)
			{
				typecoversionFctFrom = "ANY_NUM_TO_INT";
			}

			// Any one of the four corner offsets activates the relative animation.
			if (MemberHasValue(vemMoveTLX)
			|| MemberHasValue(vemMoveTLY)
			|| MemberHasValue(vemMoveBRX)
			|| MemberHasValue(vemMoveBRY))
			{
				if (MemberHasValue(vemMoveTLX))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveTopLeftBy.iX := {2}({1});", PositionPragma(vemMoveTLX), vemMoveTLX.Value.ToString(), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveTopLeftBy.iX := 0;"));
				}
				if (MemberHasValue(vemMoveTLY))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveTopLeftBy.iY := {2}({1});", PositionPragma(vemMoveTLY), vemMoveTLY.Value.ToString(), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveTopLeftBy.iY := 0;"));
				}
				if (MemberHasValue(vemMoveBRX))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveBottomRightBy.iX := {2}({1});", PositionPragma(vemMoveBRX), vemMoveBRX.Value.ToString(), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveBottomRightBy.iX := 0;"));
				}
				if (MemberHasValue(vemMoveBRY))
				{
					sb.AppendLine(string.Format("{0}TVL.g_moveBottomRightBy.iY := {2}({1});", PositionPragma(vemMoveBRY), vemMoveBRY.Value.ToString(), typecoversionFctFrom));
				}
				else
				{
					sb.AppendLine(string.Format("TVL.g_moveBottomRightBy.iY := 0;"));
				}
				// Copies the corners of g_animateRect into g_paintRect, moves that rectangle, then
				// reads points 0 and 2 back as the new top-left and bottom-right. The relative
				// move therefore applies to the rectangle as the absolute animation left it.
				sb.AppendLine(string.Format("TVL.SetPaintRectangle(TVL.g_animateRect.ptTopLeft, TVL.g_animateRect.ptBottomRight, ADR(TVL.g_paintRect));"));
				sb.AppendLine(string.Format("TVL.g_moveRelative.Execute(TVL.g_moveTopLeftBy, TVL.g_moveBottomRightBy, TVL.g_paintRect);"));
				sb.AppendLine(string.Format("TVL.g_animateRect.ptTopLeft := TVL.g_paintRect.m_Points[0];"));
				sb.AppendLine(string.Format("TVL.g_animateRect.ptBottomRight := TVL.g_paintRect.m_Points[2];"));

				// Returns true so the caller switches its drawing coordinates to the animated
				// rectangle.
				return true;
			}
			return false;
        }
        public static void GenerateText(StringBuilder sb, IVisualElem ive, string stX, string stY, string stWidth, string stHeight)
        {
			// A null or empty text produces no code at all. Callers may therefore call this for
			// every element.
			if (ive.Text != null && ive.Text != string.Empty)
			{
                // The unicode option decides between STRING and WSTRING variables, literal quotes,
                // and the TF_WSTRING flag.
                bool useUnicode = VisualOptionsWatcher.Singleton.UseUnicodeStrings;
				//flags
				string stTextFlags = "TVL.TF_HCENTER OR TVL.TF_VCENTER";
                string stTextFlagsWithUnicode;
                IVisualElemMember vemPositionHor = ive.GetVisualElemMember(TargetVisuLightHelper.HOR_ALIGN);
				IVisualElemMember vemPositionVert = ive.GetVisualElemMember(TargetVisuLightHelper.VERT_ALIGN);
				IVisualElemMember vemVarText = ive.GetVisualElemMember(TargetVisuLightHelper.TEXT_VAR);
					
				// When either alignment member exists, the flags are built from the member values,
				// and a missing side stays centred. For example, only a horizontal value X gives
				// "TVL.TF_X OR TVL.TF_VCENTER".
				if (vemPositionHor != null || vemPositionVert != null)
				{
					if (vemPositionHor != null)
					{
						stTextFlags = "TVL.TF_" + (vemPositionHor.Value.ToString());
					}
					else
					{
						stTextFlags = "TVL.TF_HCENTER";
					}
					stTextFlags += " OR ";
					if (vemPositionVert != null)
					{
						stTextFlags += "TVL.TF_" + vemPositionVert.Value.ToString();
					}
					else
					{
						stTextFlags += "TVL.TF_VCENTER";
					}
				}

                // The unicode variant always adds TF_WSTRING to the flags.
                stTextFlagsWithUnicode = stTextFlags + " OR TVL.TF_WSTRING";

				//In SP14 the overloaded CmpTargetVisuLight.DrawText - Methode is removed
				if (CompilerVersions.GE_V35_17)
				{
					//baseflags (without wstring)
                    if (useUnicode)
                    {
                        // From GE_V35_17 on, the flags are computed into _udiDrawFlags, and
                        // DrawText only receives that variable name.
                        sb.AppendLine(string.Format("_udiDrawFlags := {0};", stTextFlagsWithUnicode));
                    }
                    else
                    {
                        sb.AppendLine(string.Format("_udiDrawFlags := {0};", stTextFlags));
                    }
					if (string.IsNullOrWhiteSpace(vemVarText?.Value?.ToString()) && Utilities.IsRealSingleLine(ive.Text))
					{
						stTextFlagsWithUnicode = "_udiDrawFlags OR TVL.TF_NO_LINEBREAKS";
                        stTextFlags = "_udiDrawFlags OR TVL.TF_NO_LINEBREAKS";

						sb.AppendLine("{IF defined(variable: TVL.TF_NO_LINEBREAKS)}");
                        if(useUnicode)
                        {
                            sb.AppendLine(string.Format("    _udiDrawFlags := {0};", stTextFlagsWithUnicode));
                        }
                        else
                        {
                            sb.AppendLine(string.Format("    _udiDrawFlags := {0};", stTextFlags));
                        }
						sb.AppendLine("{END_IF}");
					}
					
					//variable for DrawText isn't necessary
					stTextFlags = "_udiDrawFlags";
                    stTextFlagsWithUnicode = "_udiDrawFlags";
				}

				string stDrawTextVar = string.Empty;
				// From GE_V35_17 on, the text is drawn from a variable assigned just before the
				// call. Before that version, the text literal is passed directly, in double quotes
				// for WSTRING and single quotes for STRING.
				if (CompilerVersions.GE_V35_17)
				{
                    /* WSTRING == WSTRING */
                    if (useUnicode)
                    {
                        stDrawTextVar = "_wstDrawTextVar";
                    }
                    else
                    {
                        stDrawTextVar = "_stDrawTextVar";
                    }
				}
				else
				{
                    /* STRING = STRING or WSTRING = WSTRING */
                    if (useUnicode)
                    {
                        stDrawTextVar = string.Format("\"{0}\"", ive.Text);
                    }
                    else
                    {
                        stDrawTextVar = string.Format("'{0}'", ive.Text);
                    }
                    
				}

                string stText = ive.Text;
				// Text variable ?
				if (MemberHasValue(vemVarText) && !ive.Text.StartsWith("%t"))
				{
                    // Formatted output goes to the global helper strings, TVL.g_stHelp or
                    // TVL.g_wstHelp. The Printf capacity passed below is 255.
                    string textToDraw = "TVL.g_stHelp";
                    string stDummy = "TVL.g_stHelp2";
                    string stDummyStringType = "STRING";
                    string stAnyConversionFunction = "ANY_TO_STRING";
                    if (useUnicode)
                    {
                        textToDraw = "TVL.g_wstHelp";                 
                        stDummy = "TVL.g_wstHelp2";
                        stDummyStringType = "WSTRING";
                        stAnyConversionFunction = "ANY_TO_WSTRING";
                    }
					if (stText.Contains("%s"))
					{
						sb.AppendLine(string.Format("{0}{{IF NOT (hastype(variable:{1}, {2}, FALSE))}}",
							PositionPragma(vemVarText), vemVarText.Value.ToString(), stDummyStringType));
						sb.AppendLine(string.Format("{1} := {2}({0});", vemVarText.Value.ToString(), stDummy, stAnyConversionFunction));
						sb.AppendLine("{ELSE}");
						sb.AppendLine(string.Format("{1} := {0};", vemVarText.Value.ToString(), stDummy));
						sb.AppendLine("{END_IF}");

                        if (useUnicode)
                        {
                            sb.AppendLine(string.Format("TVL.PrintfW(cbpResult := ADR({1}), uiResultCapacity := 255, cbpFormat := ADR(\"{0}\"), pValue := ADR({2}), typeClass := __TYPEOF({2}));", stText, textToDraw, stDummy));
                        }
                        else
                        {
                            sb.AppendLine(string.Format("TVL.Printf(cbpResult := ADR({1}), uiResultCapacity := 255, cbpFormat := ADR('{0}'), pValue := ADR({2}), typeClass := __TYPEOF({2}));", stText, textToDraw, stDummy));
                        }
					}
					else
                    {
                        // Without "%s", the variable is passed directly by address, and its own
                        // type class comes from __TYPEOF.
                        if (useUnicode)
                        {
                            sb.AppendLine(string.Format("TVL.PrintfW(cbpResult := ADR({2}), uiResultCapacity := 255, cbpFormat := ADR(\"{0}\"), pValue := ADR({1}), typeClass := __TYPEOF({1}));", stText, vemVarText.Value.ToString(), textToDraw));
                        }
                        else
                        {
                            sb.AppendLine(string.Format("TVL.Printf(cbpResult := ADR({2}), uiResultCapacity := 255, cbpFormat := ADR('{0}'), pValue := ADR({1}), typeClass := __TYPEOF({1}));", stText, vemVarText.Value.ToString(), textToDraw));
                        }
					}

					// The formatted helper string is drawn inside the rectangle the caller
					// provides.
					sb.AppendLine(string.Format("TVL.DrawText(hDisplayContext := hDisplayContext, {0}, {1}, {2}, {3}, ADR({5}), udiDrawFlags := {4});", stX, stY, stWidth, stHeight, useUnicode ? stTextFlagsWithUnicode: stTextFlags, textToDraw));
				}
				else
				{
                    // Text == datetime format?
                    if (ive.Text.StartsWith("%t"))
                    {
                     
                        // Date and time text is escaped for IEC string literals, formatted into
                        // the STRING helper TVL.g_stHelp, and drawn from there.
                        string stFormatedDateText = Utilities.MaskIecEscapeCharacters(stText);
                        sb.AppendLine(string.Format("TVL.FormatDateTime(cbpResult := ADR(TVL.g_stHelp), uiResultCapacity := 255, cbpFormat := ADR('{0}'));", stFormatedDateText));
                        sb.AppendLine(string.Format("TVL.DrawText(hDisplayContext := hDisplayContext, {0}, {1}, {2}, {3}, ADR(TVL.g_stHelp), udiDrawFlags := {4});", stX, stY, stWidth, stHeight, stTextFlags));
                    }
                    else
                    {
                        // use text direct
                        if (useUnicode)
                        {
                            if (CompilerVersions.GE_V35_17)
                            {
                                // From GE_V35_17 on, the literal text is first assigned to the
                                // draw variable, whose address DrawText then receives.
                                sb.AppendLine(string.Format("_wstDrawTextVar := \"{0}\";", ive.Text));
                            }
                            sb.AppendLine(string.Format("TVL.DrawText(hDisplayContext := hDisplayContext, {0}, {1}, {2}, {3}, ADR({4}), udiDrawFlags := {5});", stX, stY, stWidth, stHeight, stDrawTextVar, stTextFlagsWithUnicode));
                        }
                        else
                        {
                            if (CompilerVersions.GE_V35_17)
                            {
                                sb.AppendLine(string.Format("_stDrawTextVar := '{0}';", ive.Text));
                            }
                            sb.AppendLine(string.Format("TVL.DrawText(hDisplayContext := hDisplayContext, {0}, {1}, {2}, {3}, ADR({4}), udiDrawFlags := {5});", stX, stY, stWidth, stHeight, stDrawTextVar, stTextFlags));
                        }
                    }
                }
			}
        }

        /// <summary>
        /// Generates the code for an element
        /// </summary>
        /// <param name="ive">The Visual Element to generate the code for</param>
        public static void GenerateElementSpecific(StringBuilder sb, StringBuilder sbErrors, IVisualElem ive, IMetaObject mo, ref int iMaxNumOfPolygonPoints, ref int iMaxNumOfPolylinePoints, ref int iMaxNumOfPolyPoints)
        {
            // Chooses the drawing code by the name from GetElementNameHelp. Names not listed in
            // any branch, such as "Rounded Rectangle" or "Curve", produce no drawing code here.
            IVisualElemMember vemStaticType = ive.GetVisualElemMember(TargetVisuLightHelper.STATICTYPE);
            if (GetElementNameHelp(ive) == "Rectangle" || GetElementNameHelp(ive) == "Ellipse" || GetElementNameHelp(ive) == "Line" || GetElementNameHelp(ive) == "Image") 
            {
                IVisualElemMember vemPosX = ive.GetVisualElemMember(TargetVisuLightHelper.POS_X);
                IVisualElemMember vemPosY = ive.GetVisualElemMember(TargetVisuLightHelper.POS_Y);
                IVisualElemMember vemWidth = ive.GetVisualElemMember(TargetVisuLightHelper.POS_WIDTH);
                IVisualElemMember vemHeight = ive.GetVisualElemMember(TargetVisuLightHelper.POS_HEIGHT);
                // All four rectangle members are required. In release builds a missing one throws
                // NullReferenceException below.
                Debug.Assert(vemPosX != null && vemPosY != null && vemWidth != null && vemHeight != null);

                // The raw member texts are used as ST expressions for the unanimated position and
                // size.
                string stPosX = vemPosX.Value.ToString();
                string stPosY = vemPosY.Value.ToString();
                string stWidth = vemWidth.Value.ToString();
                string stHeight = vemHeight.Value.ToString();

                // Animation code goes into a separate buffer, because g_animateRect must be
                // initialised in the output before the animation code is inserted.
                StringBuilder sbAnimations = new StringBuilder(2000);
				bool bAnimationSet = GenerateAbsoluteAnimation(sbAnimations, ive, 0);
                // The relative animation call comes first in the || expression, so it is never
                // short-circuited. In the output it still follows the absolute animation, because
                // both write into the same buffer in call order.
                bAnimationSet = GenerateRelativeAnimation(sbAnimations, ive) || bAnimationSet;

                if (bAnimationSet)
                {
                    sb.AppendLine(string.Format("TVL.g_animateRect.ptTopLeft.iX := {0};", stPosX));
                    sb.AppendLine(string.Format("TVL.g_animateRect.ptTopLeft.iY := {0};", stPosY));
                    // The bottom-right corner is computed now from numeric member values. For x =
                    // 10 and width = 100 the emitted value is 110. A non-numeric value makes
                    // GetAsInt throw.
                    sb.AppendLine(string.Format("TVL.g_animateRect.ptBottomRight.iX := {0};", GetAsInt(vemPosX.Value) + GetAsInt(vemWidth.Value)));
                    sb.AppendLine(string.Format("TVL.g_animateRect.ptBottomRight.iY := {0};", GetAsInt(vemPosY.Value) + GetAsInt(vemHeight.Value)));

                    sb.AppendLine(sbAnimations.ToString());

                    // Once an animation ran, every later drawing call reads the moved rectangle
                    // instead of the static values.
                    stPosX = "TVL.g_animateRect.ptTopLeft.iX";
                    stPosY = "TVL.g_animateRect.ptTopLeft.iY";
                    stWidth = "TVL.g_animateRect.ptBottomRight.iX - TVL.g_animateRect.ptTopLeft.iX";
                    stHeight = "TVL.g_animateRect.ptBottomRight.iY - TVL.g_animateRect.ptTopLeft.iY";
                }

                string stRectType = "TVL.RectangleType.RT_RECTANGLE";

                if (GetElementNameHelp(ive) == "Ellipse")
                {
                    stRectType = "TVL.RectangleType.RT_CIRCLE";
                }
                else if (GetElementNameHelp(ive) == "Line")
                {
                    stRectType = "TVL.RectangleType.RT_LINE";
                }
                if (GetElementNameHelp(ive) == "Image")
                {
                    IVisualElemMember vemStaticID = ive.GetVisualElemMember(TargetVisuLightHelper.STATIC_ID);
                    IVisualElemMember vemBitmapIDVar = ive.GetVisualElemMember(TargetVisuLightHelper.BITMAP_ID_VAR);
                    IVisualElemMember vemShowFrame = ive.GetVisualElemMember(TargetVisuLightHelper.SHOW_FRAME);
                    IVisualElemMember vemIsotropicType = ive.GetVisualElemMember(TargetVisuLightHelper.ISOTROPIC_TYPE);

                    // Images may only use the fixed scale type. Any other value adds a compile
                    // error for this member to sbErrors, and generation still continues.
                    if (MemberHasValue(vemIsotropicType) && (string)vemIsotropicType.Value != "FIXED")
                    {
                        string message = Strings.VisuLightOnlyScaleTypeFixedAllowed_Error;
                        sbErrors.AppendLine(string.Format("{0}{{error '{1}' show_compile}}", PositionPragma(vemIsotropicType), message));
                    }
                    string stFlags = "TVL.BMPF_FIXED";

                    // needed for visu light ocx lgmt plus 
                    if (NativeImageFormat(mo))
                    {
                        string message = Strings.VisuLightNativeImageFormat_Error;
                        stFlags += " OR TVL.BMPF_NATIVEIMAGEFORMAT";
                        sb.AppendLine("{IF NOT defined(variable: TVL.BMPF_NATIVEIMAGEFORMAT)} " +
                       string.Format("{{error '{0}' show_compile}}", message) + "{END_IF}");
                    }

                    // A bitmap-id variable takes precedence over the static image id.
                    if (MemberHasValue(vemBitmapIDVar))
                    {
                        sb.AppendLine(string.Format("TVL.DrawBitmapByID(hDisplayContext := hDisplayContext, {0}, {1}, {2}, {3}, ADR({4}), 0, {5});",
                            stPosX, stPosY, stWidth, stHeight, vemBitmapIDVar.Value, stFlags));
                    }
                    else
                    {
                        // Only the last dot-separated part of the static id is drawn. An id such
                        // as "Pool.Logo" is emitted as 'Logo', which must match the sBitmapID
                        // entries that GenerateImagePoolAndTextListCode writes.
                        string[] paths = vemStaticID.Value.ToString().Split(new char[] { '.' });

                        sb.AppendLine(string.Format("TVL.DrawBitmapByID(hDisplayContext := hDisplayContext, iX := {0}, iY := {1}, iWidth := {2}, iHeight := {3}, psBitmapID := ADR('{4}'), udiTransparentColor := 0, udiFlags := {5});",
                            stPosX, stPosY, stWidth, stHeight, paths[paths.Length - 1], stFlags));
                    }
                    // The frame around an image is drawn only when the show-frame value is set and
                    // true. The bool cast throws for non-bool values.
                    if (MemberHasValue(vemShowFrame))
                    {
                        // bShowFrame = TRUE
                        if ((bool)vemShowFrame.Value)
                        {
                            sb.AppendLine(string.Format("TVL.DrawRect(hDisplayContext := hDisplayContext, iX := {0}, iY := {1}, iWidth := {2}, iHeight := {3}, eRectType := TVL.RectangleType.RT_RECTANGLE);", stPosX, stPosY, stWidth, stHeight));
                        }
                    }
                }
                else
                {
                    // Rectangle, ellipse and line all go through DrawRect. They differ only in the
                    // rectangle type chosen above.
                    sb.AppendLine(string.Format("TVL.DrawRect(hDisplayContext := hDisplayContext, iX := {0}, iY := {1}, iWidth := {2}, iHeight := {3}, eRectType := {4});", stPosX, stPosY, stWidth, stHeight, stRectType));
                }

				// Text is drawn in the same, possibly animated, rectangle as the shape.
				GenerateText(sb, ive, stPosX, stPosY, stWidth, stHeight);
            }
            else if (GetElementNameHelp(ive) == "Polygon" || GetElementNameHelp(ive) == "Polyline")
            {
				// determine polypoints
				string stPointX = POINT_TEMPLATE_X.Replace("INDEX", "0");
				string stPointY = POINT_TEMPLATE_Y.Replace("INDEX", "0");

                // Ends as the number of static points found. It stays 0 when dynamic points are
                // used, because the loop is then skipped.
                int iPoint = 0;
                IVisualElemMember vemPointX = ive.GetVisualElemMember(stPointX);
                IVisualElemMember vemPointY = ive.GetVisualElemMember(stPointY);

				//dynamic points possible?
				IVisualElemMember vemDynPoints = ive.GetVisualElemMember(TargetVisuLightHelper.DYNAMIC_POINT_ARR);
				IVisualElemMember vemDynCount = ive.GetVisualElemMember(TargetVisuLightHelper.DYNAMIC_POINT_COUNT);
				// Static points are copied into VISU_PRG.pointArr only when the dynamic array or
				// its count is missing.
				if (!MemberHasValue(vemDynPoints) || !MemberHasValue(vemDynCount))
				{
					//static points is set
					while (vemPointX != null && vemPointY != null)
					{
						sb.AppendLine(string.Format("VISU_PRG.pointArr[{0}].iX := {1};", iPoint, vemPointX.Value.ToString()));
						sb.AppendLine(string.Format("VISU_PRG.pointArr[{0}].iY := {1};", iPoint, vemPointY.Value.ToString()));
						iPoint++;
						stPointX = POINT_TEMPLATE_X.Replace("INDEX", iPoint.ToString());
						stPointY = POINT_TEMPLATE_Y.Replace("INDEX", iPoint.ToString());
						vemPointX = ive.GetVisualElemMember(stPointX);
						vemPointY = ive.GetVisualElemMember(stPointY);
					}
				}

				StringBuilder sbAnimations = new StringBuilder(2000);
				// The static count is passed on so that the absolute animation moves exactly the
				// copied points.
				bool bAnimationSet = GenerateAbsoluteAnimation(sbAnimations, ive, iPoint);
				// With an animation on dynamic points, the copy loop is clamped to the declared
				// array size. A count of 300 with a maximum of 256 copies only 256 points.
				if (bAnimationSet && MemberHasValue(vemDynPoints) && MemberHasValue(vemDynCount))
				{
					sb.AppendLine("(* Make a copy of the points if an animation is configured *)");
					sb.AppendLine(string.Format("IF {0} > {1} THEN", vemDynCount.Value.ToString(), iMaxNumOfPolyPoints));
                    sb.AppendLine(string.Format("TVL.g_iMaxPointCount := {0};", iMaxNumOfPolyPoints));
					sb.AppendLine("ELSE");
					sb.AppendLine(string.Format("{0}TVL.g_iMaxPointCount := {1};", PositionPragma(vemDynCount), vemDynCount.Value.ToString()));
					sb.AppendLine("END_IF");
					sb.AppendLine(string.Format("_pPointArr := {0};", vemDynPoints.Value.ToString()));
					sb.AppendLine("FOR TVL.g_iHelp := 0 TO TVL.g_iMaxPointCount - 1 DO");
					sb.AppendLine(string.Format("VISU_PRG.pointArr[TVL.g_iHelp].iX := _pPointArr^[TVL.g_iHelp].iX;", vemDynPoints.Value.ToString()));
					sb.AppendLine(string.Format("VISU_PRG.pointArr[TVL.g_iHelp].iY := _pPointArr^[TVL.g_iHelp].iY;", vemDynPoints.Value.ToString()));
					sb.AppendLine(string.Format("END_FOR"));
				}

				// The animation code is inserted after any point copy.
				if (bAnimationSet)
				{
					sb.AppendLine(sbAnimations.ToString());
				}

				string stPolygonTypeFct = string.Empty;
				if (GetElementNameHelp(ive) == "Polygon")
				{
					stPolygonTypeFct = "TVL.PolygonType.PT_POLYGON";
					// Only static point counts raise the running maxima. A dynamic polygon
					// contributes 0.
					iMaxNumOfPolygonPoints = Math.Max(iMaxNumOfPolygonPoints, iPoint);
				}
				else
				{
					stPolygonTypeFct = "TVL.PolygonType.PT_POLYLINE";
					iMaxNumOfPolylinePoints = Math.Max(iMaxNumOfPolylinePoints, iPoint);
				}
				// Dynamic points are drawn straight from the runtime array with its runtime count.
				// Static points are drawn from VISU_PRG.pointArr.
				if (MemberHasValue(vemDynPoints) && MemberHasValue(vemDynCount))
				{
					//dynamic points is set
					sb.AppendLine(string.Format("TVL.DrawPolygon(hDisplayContext := hDisplayContext, iPoints := {0}, pPoints := {1}, ePolygonType := {2});", vemDynCount.Value.ToString(), vemDynPoints.Value.ToString(), stPolygonTypeFct));
				}
				else
				{
					//static points is set
					sb.AppendLine(string.Format("TVL.DrawPolygon(hDisplayContext := hDisplayContext, iPoints := {0}, pPoints := ADR(VISU_PRG.pointArr), ePolygonType := {1});", iPoint, stPolygonTypeFct));
				}

				// The text rectangle is the bounding rectangle of the points, stored in
				// TVL.g_animateRect for the GenerateText call that follows.
				if (!string.IsNullOrEmpty(ive.Text))
				{
					if (MemberHasValue(vemDynPoints) && MemberHasValue(vemDynCount))
					{
						//dynamic points is set
						sb.AppendLine(string.Format("TVL.g_animateRect := TVL.PointArrayCalcSurroundingSimpleRect(ptPoints := {0}, iPointCount := {1});", vemDynPoints.Value.ToString(), vemDynCount.Value.ToString()));
					}
					else
					{
						//static points is set
						sb.AppendLine(string.Format("TVL.g_animateRect := TVL.PointArrayCalcSurroundingSimpleRect(ptPoints :=  ADR(VISU_PRG.pointArr), iPointCount := {0});", iPoint));
					}
				}
				// Called even without text. GenerateText then emits nothing.
				GenerateText(sb, ive, "TVL.g_animateRect.ptTopLeft.iX", "TVL.g_animateRect.ptTopLeft.iY", "TVL.g_animateRect.ptBottomRight.iX - TVL.g_animateRect.ptTopLeft.iX", "TVL.g_animateRect.ptBottomRight.iY - TVL.g_animateRect.ptTopLeft.iY");
			}
			else if (GetElementNameHelp(ive) == "Frame" && ive.IsFrame)
			{
				// A frame paints its referenced visualizations at its own position. With a switch
				// variable, a CASE statement selects one of them at runtime.
				IVisualElemMember vemPosX = ive.GetVisualElemMember(TargetVisuLightHelper.POS_X);
				IVisualElemMember vemPosY = ive.GetVisualElemMember(TargetVisuLightHelper.POS_Y);
				IVisualElemMember vemSwitchVar = ive.GetVisualElemMember(TargetVisuLightHelper.FRAME_SWITCH_VAR);
				IVisualElemMember vemIsotropicType = ive.GetVisualElemMember(TargetVisuLightHelper.ISOTROPIC_TYPE);

                // only type fixed (includes clipping or scrolling) is allowed
                if (MemberHasValue(vemIsotropicType) && (string)vemIsotropicType.Value != "FIXED")
                {
                    string message = Strings.VisuLightOnlyScaleTypeFixedAllowed_Error;
                    sbErrors.AppendLine(string.Format("{0}{{error '{1}' show_compile}}", PositionPragma(vemIsotropicType), message));
                }

                Debug.Assert(vemPosX != null && vemPosY != null);
                IVisualObjectSearchAlgorithms2 advProp = VisualizationAlgorithmFactory.CreateAlgorithm(false) as IVisualObjectSearchAlgorithms2;
                IVisualFrameInfo4 vfi = ive.FrameInformation as IVisualFrameInfo4;

                /* application guid necessary to find all accessible visualizations */
                Guid appGuid = GetApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid));

                if (vfi != null)
                {
                    IEnumerable<IVisualFrameReference> allRef = vfi.ReferencedVisualizations;
                    int selectedProjectIndex = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                    // generate switch case only if var member with value is set
                    if (MemberHasValue(vemSwitchVar))
                    {
                        // The CASE header is emitted only when a switch variable is set. Its
                        // closing END_CASE depends on the same test.
                        sb.AppendLine(string.Format("{0}CASE {1} OF", PositionPragma(vemSwitchVar), vemSwitchVar.Value.ToString()));
                    }
                    // Counts every reference, whether found, missing or a dialog. Case label n
                    // therefore always belongs to the n-th reference in the list.
                    int iCaseCounter = 0;
                    foreach (IVisualFrameReference vfr in allRef)
                    {
                        int projectHandle;
                        Guid visuGuid;
                        // An empty visuGuid means the reference could not be resolved, and an
                        // error is reported further down.
                        advProp.FindVisualization(vfr.ReferencedVisualization, selectedProjectIndex, appGuid, out projectHandle, out visuGuid);

                        if (visuGuid != Guid.Empty)
                        {
                            Guid refAppGuid = GetApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, visuGuid));

                            IMetaObject iMo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, visuGuid);

                            if (iMo.Object is IVisualObject)
                            {
                                IVisualObject visuObj = (IVisualObject)iMo.Object;

                                // only the visu (and not the dialogs) have to be collected here
                                // the dialogs are called with showdialog
                                bool isDialogVisu = Utilities.IsDialogVisualization(visuObj.MetaObject);
                                // The helper reads the interface variables of the referenced
                                // visualization, which are needed for passing parameters to it.
                                VarInfoInterfaceHelper viHelper = new VarInfoInterfaceHelper(isDialogVisu ? GetVariablesRequest.ForDialog : GetVariablesRequest.AsDeclaredInVisuFb);
                                viHelper.ParseObject(visuObj, false);

                                // Dialog visualizations get no paint code, and in switch mode no
                                // case label either, so their label number is left unused.
                                if (!isDialogVisu)
                                {
                                    IVisualElemMember vemShowFrameType = ive.GetVisualElemMember(TargetVisuLightHelper.SHOW_FRAME_TYPE);

                                    if (MemberHasValue(vemSwitchVar))
                                    {
                                        sb.AppendLine(string.Format("{0}:", iCaseCounter));
                                    }
                                    //Default -> move the coordinates corresponding to the height of the region to be hidden up to make the region invisible.
                                    string stTransMoveHelper = "+1";
                                    // Unless the frame type is "NO_FRAME", the transformation is
                                    // offset by +1 in both directions.
                                    if (MemberHasValue(vemShowFrameType) && (string)vemShowFrameType.Value == "NO_FRAME") //Bit Value Could be set -> No move
                                    {
                                        stTransMoveHelper = string.Empty;
                                    }
                                    // For a frame at 20, 30 this emits
                                    // "TVL.PushTransformation(20+1, 30+1);". PopTransformation
                                    // below gets the same arguments.
                                    sb.AppendLine(string.Format("TVL.PushTransformation({0}{2}, {1}{2});", vemPosX.Value.ToString(), vemPosY.Value.ToString(), stTransMoveHelper));
                                    if (viHelper.Variables.Length > 0)
                                    {
                                        IVisualFrameReferenceParameters vp = vfr.Parameters;

                                        foreach (VarInfo v in viHelper.Variables)
                                        {
                                            // Only input and in-out variables receive values from
                                            // the frame's reference parameters.
                                            if (v.GetVarFlags() == VarFlag.InOut || v.GetVarFlags() == VarFlag.Input)
                                            {
                                                string stHelp = FindReferenceParameter(v.name, vp as IVisualFrameReferenceParameters2);
                                                // The operator combines with "=" in the format
                                                // below. For reference "Main.Sub" and variable iVal
                                                // this gives "VISU_PRG.visMain_Sub.iVal REF= expr;"
                                                // for in-out, and ":= expr;" for input.
                                                string stOp = "REF";
                                                if (v.GetVarFlags() == VarFlag.Input)
                                                {
                                                    stOp = ":";
                                                }
                                                // Parameters without a configured value produce no
                                                // assignment, and the variable keeps its previous
                                                // value.
                                                if (!string.IsNullOrEmpty(stHelp))
                                                {
                                                    sb.AppendLine(string.Format("VISU_PRG.vis{0}.{1} {3}= {2};", vfr.ReferencedVisualization.Replace(".", "_"), v.name, stHelp, stOp));
                                                }
                                            }
                                        }
                                    }
                                    // Dots in the name become underscores, matching the instance
                                    // names that GenerateVisuPrgForTargetVisuLight declares.
                                    sb.AppendLine(string.Format("VISU_PRG.vis{0}.Paint(hDisplayContext, 1);", vfr.ReferencedVisualization.Replace(".", "_")));
                                    sb.AppendLine(string.Format("TVL.PopTransformation({0}{2}, {1}{2});", vemPosX.Value.ToString(), vemPosY.Value.ToString(), stTransMoveHelper));
                                }
                            }
                        }
                        else
                        {
                            // Unresolved references report an error at the element's base position
                            // and still use up a case number.
                            string stMessage = string.Format(Strings.VisualizationNotAvailable_Error, vfr.ReferencedVisualization);
                            sbErrors.AppendLine(string.Format("{0}{{error '{1}' show_compile}}", _basePos.PositionPragma, stMessage));
                        }
                        iCaseCounter++;
                        // nothing in switch var set, don't generate case switch
                        if (iCaseCounter > 0 && !MemberHasValue(vemSwitchVar))
                        {
                            break;
                        }
                    }
                    if (MemberHasValue(vemSwitchVar))
                    {
                        sb.AppendLine("END_CASE");
                    }
                }
            }

        }

        private static string FindReferenceParameter(string stVar, IVisualFrameReferenceParameters2 parameters)
        {
            // Searches only the direct children of the parameter node, comparing names
            // case-insensitively. Matching children that are not basic type nodes are skipped, and
            // the search goes on.
            if (parameters != null && parameters.VisualizationNode != null)
            {
                IVisualizationNode node = parameters.VisualizationNode;
                for (int i = 0; i < node.ChildCount; i++)
                {
                    ITypeNode child = node.GetChild(i);
                    if (string.Equals(child.Name, stVar, StringComparison.OrdinalIgnoreCase))
                    {
                        if (child as IBasicTypeNode != null)
                        {
                            // A matching parameter with no value gives an empty string. The caller
                            // then emits no assignment for it.
                            if (((IBasicTypeNode)child).Value == null)
                            {
                                return "";
                            }
                            else
                            {
                                return ((IBasicTypeNode)child).Value.ToString();
                            }
                        }
                    }
                }
            }
            // Returned when parameters are null, including when the caller's cast to
            // IVisualFrameReferenceParameters2 failed, or when nothing matches.
            return string.Empty;
        }
        public static void ResetStaticFontState()
        {
            // After this, the next element with a five-entry font always emits its SetFont call.
            s_LastFont = null;
        }

        public static void ResetStaticState()
        {
            // Zero colours and empty flags force the next SetLine and SetFill, because generated
            // flag strings are never empty.
            s_uiLastFillColor = 0;
            s_stLastFillFlags = "";
            s_uiLastFrameColor = 0;
            s_stLastFrameFlags = "";
            s_iLastLineWidth = 0;
        }


        /// <summary>
        /// only if the state is linked on a variable the code has to be generated
        /// dynamic objects handling it self
        /// without a valid text -> animation not used -> no code necessary
        /// </summary>
        /// <param name="vem"></param>
        /// <returns></returns>
        private static bool IsLinkedVariablePlaceholder(IVisualElemMember vem)
        {
            // Only string values can be placeholders. The comparison is exact and case-sensitive,
            // and covers both placeholder texts.
            string stValue = vem.Value as string;
            if (string.IsNullOrEmpty(stValue))
            {
                return false;
            }
            return "<toggle/tap variable>".Equals(stValue) || "<NOT toggle/tap variable>".Equals(stValue);
        }

        /// <summary>
        /// Generates the code for set fill and set line
        /// </summary>
        /// <param name="sb">The stringbuilder to generate the code it</param>
        /// <param name="ive">The Visual Element to generate the code for</param>
        public static void GenerateSetFillSetLine(StringBuilder sb, IVisualElem ive)
        {
            // Emits pen and brush setup. Explicit colour variables, an optional toggle between
            // normal and alarm colours, and the static caches together decide whether each SetLine
            // and SetFill is written.
            IVisualElemMember vemFillColor = ive.GetVisualElemMember(TargetVisuLightHelper.NORMAL_FILL_COLOR);
            IVisualElemMember vemFrameColor = ive.GetVisualElemMember(TargetVisuLightHelper.NORMAL_FRAME_COLOR);
            IVisualElemMember vemFillColorAlarm = ive.GetVisualElemMember(TargetVisuLightHelper.ALARM_FILL_COLOR);
            IVisualElemMember vemFrameColorAlarm = ive.GetVisualElemMember(TargetVisuLightHelper.ALARM_FRAME_COLOR);
            // The normal colour members are required. The alarm members are dereferenced only in
            // the toggle branch.
            Debug.Assert(vemFillColor != null && vemFrameColor != null);

			IVisualElemMember vemToggle = ive.GetVisualElemMember(TargetVisuLightHelper.COLOR_VAR_TOGGLE);
			IVisualElemMember vemFillColorT = ive.GetVisualElemMember(TargetVisuLightHelper.COLOR_VAR_NORMAL_FILL_COLOR);
			IVisualElemMember vemFrameColorT = ive.GetVisualElemMember(TargetVisuLightHelper.COLOR_VAR_NORMAL_FRAME_COLOR);
			IVisualElemMember vemFillColorTA = ive.GetVisualElemMember(TargetVisuLightHelper.COLOR_VAR_ALARM_FILL_COLOR);
			IVisualElemMember vemFrameColorTA = ive.GetVisualElemMember(TargetVisuLightHelper.COLOR_VAR_ALARM_FRAME_COLOR);     

			IVisualElemMember vemLineWidth = ive.GetVisualElemMember(TargetVisuLightHelper.LINE_WIDTH);
			IVisualElemMember vemFrameFlags = ive.GetVisualElemMember(TargetVisuLightHelper.FRAME_FLAGS);			
			IVisualElemMember vemFillFlags = ive.GetVisualElemMember(TargetVisuLightHelper.FILL_FLAGS);

			// Elements without a line-width member draw 1 pixel wide lines.
			int iLineWidth = 1;
			if (vemLineWidth != null)
			{
				iLineWidth = GetAsInt(vemLineWidth.Value);
			}

			//Line color is member name for Frame different
			if (ive.ElementName == "Image" || ive.ElementName == "Line")
			{
				// Image and Line keep their line colour in the second colour paths, so these
				// replace the normal and alarm frame members.
				vemFrameColor = ive.GetVisualElemMember(TargetVisuLightHelper.NORMAL_FRAME_COLOR2);
				vemFrameColorAlarm = ive.GetVisualElemMember(TargetVisuLightHelper.ALARM_FRAME_COLOR2);
			}

			// Member values are inserted as enum names, so a flag value X becomes
			// "DINT_TO_UDINT(TVL.PenStyle.X)".
			string stFrameFlags = "DINT_TO_UDINT(TVL.PenStyle.PS_SOLID)";
			if (vemFrameFlags != null)
			{
				stFrameFlags = "DINT_TO_UDINT(TVL.PenStyle." + vemFrameFlags.Value.ToString() + ")";
			}
			string stFillFlags = "DINT_TO_UDINT(TVL.BrushStyle.BS_SOLID)";
			if (vemFillFlags != null)
			{
				stFillFlags = "DINT_TO_UDINT(TVL.BrushStyle." + vemFillFlags.Value.ToString() + ")";
			}
            // SP14 image with hollow brush -> background drawing is prohibited
            if(ive.ElementName == "Image")
            {
            // Images always use a hollow brush, whatever fill flags are configured.
            stFillFlags = "DINT_TO_UDINT(TVL.BrushStyle.BS_HOLLOW)";
            }
            bool bToggle = false;
			// A real toggle variable produces IF toggle THEN, with alarm colours, ELSE, with
			// normal colours, END_IF. Placeholder texts mean no variable is linked, and then no IF
			// is emitted.
			if (MemberHasValue(vemToggle) && !IsLinkedVariablePlaceholder(vemToggle))
			{
                // The cache is cleared, because after the IF the runtime pen and brush depend on
                // the toggle and can no longer be predicted at generation time.
                ResetStaticState();
				sb.AppendLine(string.Format("{0}IF {1} THEN", PositionPragma(vemToggle), vemToggle.Value));
				bToggle = true;
				// Alarm colours are resolved through GetStaticColor. A missing alarm member throws
				// here.
				uint uiLastFrameColorAlarm = GetStaticColor(vemFrameColorAlarm.Value);
				uint uiLastFillColorAlarm = GetStaticColor(vemFillColorAlarm.Value);
				if (MemberHasValue(vemFrameColorTA))
				{
					sb.AppendLine(string.Format("{0}TVL.SysGraphicLightSetLine(hDisplayContext := hDisplayContext, iLineWidth := {1}, udiLineColor := {2}, udiLineFlags := {3});", PositionPragma(vemFrameColorTA), iLineWidth, vemFrameColorTA.Value.ToString(), stFrameFlags));
				}
				else
				{
					// For example, 0xFF0000FF is emitted as "16#FF0000FF". The fill branch uses
					// the same format.
					string stDiploma = string.Format("16#{0:X2}", uiLastFrameColorAlarm);
					sb.AppendLine(string.Format("TVL.SysGraphicLightSetLine(hDisplayContext := hDisplayContext, iLineWidth := {0}, udiLineColor := {1}, udiLineFlags := {2});", iLineWidth, stDiploma, stFrameFlags));
				}
				if (MemberHasValue(vemFillColorTA))
				{
					sb.AppendLine(string.Format("{0}TVL.SysGraphicLightSetFill(hDisplayContext := hDisplayContext, udiFillColor := {1}, udiFillFlags := {2});", PositionPragma(vemFillColorTA), vemFillColorTA.Value.ToString(), stFillFlags));
				}
				else
				{
					string stDiploma = string.Format("16#{0:X2}", uiLastFillColorAlarm);
					sb.AppendLine(string.Format("TVL.SysGraphicLightSetFill(hDisplayContext := hDisplayContext, udiFillColor := {0}, udiFillFlags := {1});", stDiploma, stFillFlags));
				}
				sb.AppendLine("ELSE");
			}
			// The normal frame colour is resolved even when a colour variable replaces it, because
			// the cache comparison below needs it.
			uint uiColor = GetStaticColor(vemFrameColor.Value);
			if (MemberHasValue(vemFrameColorT))
			{
                // A colour variable's value is only known at runtime, so the cache is cleared and
                // the line is always emitted.
                ResetStaticState();
				sb.AppendLine(string.Format("{0}TVL.SysGraphicLightSetLine(hDisplayContext := hDisplayContext, iLineWidth := {1}, udiLineColor := {2}, udiLineFlags := {3});", PositionPragma(vemFrameColorT), iLineWidth, vemFrameColorT.Value.ToString(), stFrameFlags));
			}
			else if ((uiColor != s_uiLastFrameColor || s_stLastFrameFlags != stFrameFlags || s_iLastLineWidth != iLineWidth) || bToggle)
            {
				s_uiLastFrameColor = uiColor;
				s_iLastLineWidth = iLineWidth;
				s_stLastFrameFlags = stFrameFlags;

                string stDiploma = string.Format("16#{0:X2}", s_uiLastFrameColor);
                sb.AppendLine(string.Format("TVL.SysGraphicLightSetLine(hDisplayContext := hDisplayContext, iLineWidth := {0}, udiLineColor := {1}, udiLineFlags := {2});", iLineWidth, stDiploma, stFrameFlags));
            }

			// The fill logic mirrors the frame logic, except that line width is not part of the
			// comparison.
			uint uiColor2 = GetStaticColor(vemFillColor.Value);
			if (MemberHasValue(vemFillColorT))
			{
				ResetStaticState();
				sb.AppendLine(string.Format("{0}TVL.SysGraphicLightSetFill(hDisplayContext := hDisplayContext, udiFillColor := {1}, udiFillFlags := {2});", PositionPragma(vemFillColorT), vemFillColorT.Value.ToString(), stFillFlags));
			}
            else if ((uiColor2 != s_uiLastFillColor || s_stLastFillFlags != stFillFlags) || bToggle)
            {
                s_uiLastFillColor = uiColor2;
				s_stLastFillFlags = stFillFlags;

                string stDiploma = string.Format("16#{0:X2}", s_uiLastFillColor);
                sb.AppendLine(string.Format("TVL.SysGraphicLightSetFill(hDisplayContext := hDisplayContext, udiFillColor := {0}, udiFillFlags := {1});", stDiploma, stFillFlags));
            }
            // With GE_V35_16, the cache is cleared after a toggle again, because the runtime brush
            // after END_IF depends on which branch ran.
            if (CompilerVersions.GE_V35_16 && bToggle)
            {
                ResetStaticState();
            }
			// Uses the same test as the opening IF, so END_IF pairs with it.
			if (MemberHasValue(vemToggle) && !IsLinkedVariablePlaceholder(vemToggle))
			{
				sb.AppendLine("END_IF");
			}
        }

        /// <summary>
        /// Generates the code for the aktivation of fonts
        /// </summary>
        /// <param name="sb">The stringbuilder to generate the code it</param>
        /// <param name="ive">The Visual Element to generate the code for</param>
        public static void GenerateSetFont(StringBuilder sb, IVisualElem ive)
        {
            // Only a five-entry font list produces code. Variable overrides replace the style and
            // colour entries before the comparison with the last emitted font.
            IVisualElemMember fontMember = ive.GetVisualElemMember(TargetVisuLightHelper.FONT);
            IVisualElemMember fontPropFlagMember = ive.GetVisualElemMember(TargetVisuLightHelper.FONT_PROP_FLAGS);
            IVisualElemMember fontPropFlagColor = ive.GetVisualElemMember(TargetVisuLightHelper.FONT_PROP_COLOR);

            ArrayList arFont = GetStaticFont(fontMember);
            if (arFont != null && arFont.Count == 5)
            {
                string fontname = arFont[0].ToString();
                string fontsize = arFont[1].ToString();
                //full and half point size (e.g. 150 = 15 pt)
                if (arFont[1] is float)
                {
                    // Float sizes are truncated, so 10.5 is emitted as "10". The list itself keeps
                    // the float, and that is the value compared against the cache.
                    fontsize = ((int)(float)arFont[1]).ToString();
                }
                //overwrite fontproperties with variables
                if (MemberHasValue(fontPropFlagMember))
                {
                    // Font flag and colour variables are written into the list as expression text.
                    // The list may be the member's own value list returned by GetStaticFont.
                    arFont[2] = fontPropFlagMember.Value.ToString();
                }
                if (MemberHasValue(fontPropFlagColor))
                {
                    arFont[4] = fontPropFlagColor.Value.ToString();
                }
                string fontstyle = arFont[2].ToString();
                string font = "0";
                string color = arFont[4].ToString();
                // Integer colours are formatted as IEC hex literals. Strings, such as the "16#..."
                // from GetStaticFont or a variable name, pass through unchanged.
                if (arFont[4] is int)
                {
                    color = string.Format("16#{0:X2}", (uint)(int)arFont[4]);
                }
                
                bool bActivationNecessary = true;
                if (s_LastFont == null)
                {
                    bActivationNecessary = true;
                    // The cache keeps a reference to this list rather than a copy.
                    s_LastFont = arFont;
                }
                else if ((s_LastFont != null && s_LastFont.Count == 5))
                {
                    bool bActivationNotNecessary = true;
                    // Entries are compared with object.Equals, so a boxed int and a string with
                    // the same digits count as different and cause a new SetFont.
                    for (int i = 0; i < s_LastFont.Count; i++)
                    {
                        if (!(object.Equals(arFont[i], s_LastFont[i])))
                            bActivationNotNecessary = false;
                    }
                    if (bActivationNotNecessary)
                    {
                        bActivationNecessary = false;
                    }
                    else
                    {
                        s_LastFont = arFont;
                    }
                }

                // An example output is "TVL.SysGraphicLightSetFont(hDisplayContext :=
                // hDisplayContext, 'Arial', 12, style, 0, 16#FF000000);".
                if (bActivationNecessary)
                {
                    /* Workarount to access array values without TA0030 */
                    sb.AppendLine(string.Format("TVL.SysGraphicLightSetFont(hDisplayContext := hDisplayContext, '{0}', {1}, {2}, {3}, {4});",
                        fontname, fontsize, fontstyle, font, color));

                }
            }
        }

		public static void GenerateVisuPrgForTargetVisuLight(string stMessageGuid, LanguageModelHelper lmHelp, IMetaObject metaObject, IEnumerable<IMetaObjectStub> objects, bool bBeforeCompile)
		{
            // Builds the Visu_Prg program for a visualization manager and adds it to the language
            // model. Generation stops early, with no POU, when no target visualization child
            // exists or the manager does not have exactly one sub-object.
            IMetaObjectStub stubMetaVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
            IVisualManagerObject3 vmObj = metaObject.Object as IVisualManagerObject3;
			IVisualizationClientInstantiationInformation vic = new VisualizationInstantiation(vmObj.MetaObject.ProjectHandle, vmObj.MetaObject.ObjectGuid).GetInstantiationInformation(vmObj.VisualizationInstantiationStorage);
			IMetaObjectStub mosTargetVis = null;

            // The last child that is a target visualization object is the one kept.
            foreach (Guid g in metaObject.SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, g);
                if (typeof(ITargetVisualizationObject).IsAssignableFrom(stub.ObjectType))
                {
                    mosTargetVis = stub;
                }
            }

            if (mosTargetVis == null)
            {
                //default funktionsblöcke haben visusettings below the visumanager und es sind keine targetvisu
                return;
            }
            /* Generates the visualizations*/
            Guid appGUID = metaObject.ParentObjectGuid;
            // For each active visualization of the client, every visualization reachable through
            // frames is collected once into htVisu. Each of them gets an instance declaration
            // below.
            ICollection<IVisualObjectId> ivos = vic.GetActiveVisualizationsForClient(mosTargetVis.ProjectHandle, mosTargetVis.ObjectGuid);
            Dictionary<ProjectObjectKey, IVisualObjectId> htVisu = new Dictionary<ProjectObjectKey, IVisualObjectId>();
            foreach (IVisualObjectId ivo in ivos)
            {
                VisualizationCollector refCollector = new VisualizationCollector(vmObj.MetaObject.ProjectHandle, appGUID, ivo.ProjectHandle, ivo.VisualObject);
                Utilities.UniquelyAddVisuReferences(htVisu, refCollector.AllFrameReferencedVisualizations);
            }
            ISequenceStatement varProgContent = lmHelp.Builder.CreateSequenceStatement(null);

            // The manager must have exactly one sub-object. Otherwise nothing is generated, even
            // after the collection work above.
            if (stubMetaVisu.SubObjectGuids.Length != 1)
			{
				return;
			}

			IMetaObjectStub targetVisuStub = Utilities.FindFirstChildObjectStub<ITargetVisualizationObject>(metaObject.ProjectHandle, metaObject.ObjectGuid);
            if (targetVisuStub == null)
			{
				return;
			}
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, targetVisuStub.ObjectGuid);
            ITargetVisualizationObject vObj = (ITargetVisualizationObject)mo.Object;
            ICommonVisualizationClientViewSettings3 viewSettings = vObj.ViewSettings as ICommonVisualizationClientViewSettings3;

            StringBuilder sbFunctionDeclaration = new StringBuilder(2000);
            // Frame-referenced visualizations become VAR_INPUT instances. A full name "Lib.Page"
            // is declared as "visLib_Page : Lib.Page__vis;", matching the names the frame paint
            // code uses.
            sbFunctionDeclaration.AppendLine("PROGRAM Visu_Prg");
			sbFunctionDeclaration.AppendLine("VAR_INPUT");
            List<string> uniqueVisuInPool = new List<string>();
            foreach (IVisualObjectId ivo in htVisu.Values)
            {
                string stVisuName = VisuNameUtils.GetFullVisuname(APEnvironment.ObjectMgr.GetMetaObjectStub(ivo.ProjectHandle, ivo.VisualObject), appGUID);
                uniqueVisuInPool.Add(stVisuName);

                sbFunctionDeclaration.AppendLine(string.Format("{0} : {1};", "vis" + stVisuName.Replace(".", "_"), stVisuName + "__vis"));
            }

			// Count the polygon points for the point array
			int iMaxNumOfPolygonPoints = -1;
			int iMaxNumOfPolylinePoints = -1;

			TargetVisuLight targetVisualElements = new TargetVisuLight(metaObject.ProjectHandle, metaObject.ObjectGuid);
			targetVisualElements.MaxNumOfPolygonPolylinePoints(ref iMaxNumOfPolygonPoints, ref iMaxNumOfPolylinePoints);

			// The point array defaults to 256 entries. If polygons or polylines exist, the larger
			// of the two maxima is used instead; a polygon maximum of 12 and no polylines give 12.
			int iMaxNumOfPolyPoints = 256;
			if (iMaxNumOfPolygonPoints != -1 || iMaxNumOfPolylinePoints != -1)
			{
				iMaxNumOfPolyPoints = Math.Max(iMaxNumOfPolygonPoints, iMaxNumOfPolylinePoints);
			}

            // For the default this emits "pointArr : ARRAY[0..256-1] OF TVL.Point;". The element
            // code writes to this array and clamps copies to its size.
            sbFunctionDeclaration.AppendLine(string.Format("pointArr : ARRAY[0..{0}-1] OF TVL.Point;", iMaxNumOfPolyPoints));
			sbFunctionDeclaration.AppendLine(string.Format("iPointArrCount : INT := {0};", iMaxNumOfPolyPoints));
            sbFunctionDeclaration.AppendLine("licenseHelper : TVL.Visu_FbLicenseHelper;");
            sbFunctionDeclaration.AppendLine("END_VAR");
			sbFunctionDeclaration.AppendLine("VAR");

            // Active visualizations whose stub name is not among the collected full names get a
            // local instance named "vis" plus the name.
            foreach (IVisualObjectId ivo in ivos)
            {
                IMetaObjectStub visuObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ivo.ProjectHandle, ivo.VisualObject);
                if (!uniqueVisuInPool.Contains(visuObjStub.Name))
                {
                    sbFunctionDeclaration.AppendLine(string.Format("{0} : {1};", "vis" + visuObjStub.Name, visuObjStub.Name + "__vis"));
                }
            }
            					
			// bInit starts TRUE, so the initialisation block runs only on the first call. It is
			// cleared at the end of that block.
			sbFunctionDeclaration.AppendLine("bInit : BOOL := TRUE;");
			sbFunctionDeclaration.AppendLine("result : TVL.SysTypes.RTS_IEC_RESULT;");

			StringBuilder sbCode = new StringBuilder(2000);
			sbCode.AppendLine("{ST_IMPLEMENTATION}");

            // From GE_V35_12 on, a device whose target settings report multicore support gets a
            // compile error.
            if (CompilerVersions.GE_V35_12)
            {
                IDeviceIdentification deviceID = Utilities.GetParentDeviceIdentificationIncludingSimulation(stubMetaVisu.ProjectHandle, stubMetaVisu.ObjectGuid);
                if(deviceID != null)
                {
                    VisualizationTargetsettings pVisuSettings = new VisualizationTargetsettings (deviceID);
                    if (pVisuSettings.SupportMulticore)
                    {
                        sbCode.AppendFormat("{{error '{0}' show_compile}}", Strings.VisuLightNotSupportedForMulticore_Error);
                    }
                }
            }

            // License hint
            sbCode.AppendFormat("{{IF NOT defined(pou:{0})}}\r\n{1}{{p {2}}}{{fatalerror '{3}' show_compile}}\r\n{{END_IF}}", "TVL.Visu_FbLicenseHelper", Utilities.GetMessageGuidPragma(targetVisuStub.ObjectGuid), 1, Strings.VisuLight_NewLibraryVersionNecessary_Error);
            // The license helper runs every cycle. In demo mode the program returns before any
            // initialisation or painting.
            sbCode.AppendLine("licenseHelper.CyclicLicenseCall();");
            sbCode.AppendLine("IF licenseHelper.IsDemo() THEN");
            sbCode.AppendLine("\tRETURN;");
            sbCode.AppendLine("END_IF");

			// A compile error is emitted if no POU exists for the configured start visualization.
			string stStartVisu = vObj.ViewSettings.StartVisu;
			string stStartVisuErrorMessage = string.Format(Strings.StartVisuNotExistingPattern, stStartVisu);
			sbCode.AppendFormat("{{IF NOT defined(pou:{0})}}\r\n{1}{{p {2}}}{{error '{3}' show_compile}}\r\n{{END_IF}}", Common.GetVisuTypename(stStartVisu), Utilities.GetMessageGuidPragma(targetVisuStub.ObjectGuid), 1, stStartVisuErrorMessage);

			sbCode.AppendLine("IF bInit THEN");

			sbCode.AppendLine(string.Format("TVL.CurrentVisu := '{0}';", viewSettings.StartVisu));
			// The display context is fetched once and shared by every Initialize and Paint call.
			sbCode.AppendLine("TVL.g_hdc := TVL.SysGraphicLightGetDisplayDeviceContext(0, ADR(result));");			
			foreach (IVisualObjectId ivo in ivos)
			{
				IMetaObjectStub visuObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ivo.ProjectHandle, ivo.VisualObject);
				sbCode.AppendLine(string.Format("{0}.Initialize(TVL.g_hdc, 0);", "vis" + visuObjStub.Name));
			}

            // Image data goes into the VAR section and the body that are still open. The bitmap
            // table assignments therefore land inside the one-time IF bInit block.
            IVariableDeclarationListStatement varProgContentImagePool = GenerateImagePoolAndTextListCode(lmHelp, sbFunctionDeclaration, sbCode, objects, stubMetaVisu);

			IVariableDeclarationListStatement varProgContentFontDownload = null;
            // Font data is added only before compile. Otherwise the parameter stays null and
            // nothing is added to the interface.
            if (bBeforeCompile)// Font-Download only before compile
            {
                varProgContentFontDownload = GenerateDownloadFonts(lmHelp, sbFunctionDeclaration, sbCode, metaObject);
            }

            // Closes the VAR section opened earlier. It must come after the image and font
            // helpers, which append declarations to it.
            sbFunctionDeclaration.AppendLine("END_VAR");
            sbCode.AppendLine("bInit := FALSE;");
            sbCode.AppendLine("END_IF");

            // Only non-dialog visualizations without interface variables are painted directly,
            // when TVL.CurrentVisu equals their name.
            foreach (IVisualObjectId ivo in ivos)
            {
                IMetaObjectStub visuObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ivo.ProjectHandle, ivo.VisualObject);
                IMetaObject visuMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(ivo.ProjectHandle, ivo.VisualObject);
                if (visuMetaObj.Object is IVisualObject)
                {
                    IVisualObject visuObj = (IVisualObject)visuMetaObj.Object;
                    bool isDialogVisu = Utilities.IsDialogVisualization(visuObj.MetaObject);
                    VarInfoInterfaceHelper viHelper = new VarInfoInterfaceHelper(isDialogVisu ? GetVariablesRequest.ForDialog : GetVariablesRequest.AsDeclaredInVisuFb);
                    viHelper.ParseObject(visuObj, false);


                    if (viHelper.Variables.Length == 0 && !isDialogVisu)
                    {
                        sbCode.AppendLine(string.Format("IF TVL.CurrentVisu = '{0}' THEN", visuObjStub.Name));
                        sbCode.AppendLine(string.Format("{0}.Paint(TVL.g_hdc, 0);", "vis" + visuObjStub.Name));
                        sbCode.AppendLine("END_IF");
                    }
                }
            }

            // The text declarations are parsed first. The static variable lists from the image and
            // font helpers, which hold byte initialisers, are then appended as statements.
            ISequenceStatement vh = lmHelp.Builder.ParseInterfaceSnippet(sbFunctionDeclaration.ToString(), true);
            vh.AddStatement(varProgContentImagePool);
            if(varProgContentFontDownload != null)
            {
                vh.AddStatement(varProgContentFontDownload);
            }

            ISequenceStatement sc = lmHelp.Builder.ParseSTSnippet(sbCode.ToString(), true);

            ILMPOU mimplementation;

            // The POU is named Visu_Prg and tied to the manager's guid before it is added to the
            // language model.
            mimplementation = lmHelp.Builder.CreatePou(@"Visu_Prg", metaObject.ObjectGuid);
            mimplementation.Interface = vh;
            mimplementation.Body = sc;
			lmHelp.LanguageModel.AddPou(mimplementation);
		}
        public static void AddAttributes(ILanguageModelBuilder3 lmBuilder, IEnumerable<KeyValuePair<string, string>> attributes, ISequenceStatement2 seq)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(attributes != null, "attributes != null");
            Debug.Assert(seq != null, "seq != null");
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                seq.AddStatement(lmBuilder.CreatePragmaAttributeStatement(null, attribute.Key,
                    (attribute.Value != string.Empty ? attribute.Value : null)));
            }
        }

        public static ISequenceStatement GetVariableDeclaration(ILanguageModelBuilder3 lmBuilder, VarInfo vi, out IExprementPosition pos)
        {
            Debug.Assert(lmBuilder != null, "lmBuilder != null");
            Debug.Assert(vi != null, "vi != null");

            // A prepared initial expression takes precedence. Otherwise a non-empty init string is
            // parsed, and a variable with neither has no initial value.
            IExpression valueConverted = null;
            if (vi.InitValueExpr != null)
            {
                valueConverted = vi.InitValueExpr;
            }
            else if (!string.IsNullOrEmpty(vi.InitValueString))
            {
                valueConverted = lmBuilder.ParseExpression(vi.InitValueString, true);
            }

            pos = null;
			// Without a source position, the declaration and any error message have no position.
			if (vi.sourceposition != null)
			{
				pos = lmBuilder.CreateExprementPosition(vi.sourceposition.Position);
			}

			ISequenceStatement2 varSeq = lmBuilder.CreateSequenceStatement(pos);

            IMessage imsg;
            // If the type cannot be built, the declaration is replaced by an empty statement that
            // carries the compiler message. A bad type then appears as a compile error, and no
            // exception is thrown.
            ICompiledType typeName = lmBuilder.CreateComplexType(vi.type, out imsg);


            if (imsg == null)
            {
                AddAttributes(lmBuilder, vi.AttributesEnumeration, varSeq);
                varSeq.AddStatement(lmBuilder.CreateVariableDeclarationStatement(pos, vi.name, typeName, valueConverted, vi.address));
            }
            else
            {
                IStatement errorStatement = lmBuilder.CreateEmptyStatement(pos);
                lmBuilder.CreateCompilerMessage(pos, errorStatement,
                                                    imsg.Text, imsg.Severity, ShowAttribute.AlwaysShow);
                varSeq.AddStatement(errorStatement);

            }
            return varSeq;
        }

        public static IVariableDeclarationListStatement GenerateDownloadFonts(LanguageModelHelper lmHelp, StringBuilder sbDecl, StringBuilder sbBody, IMetaObject metaObject)
        {
            // Returns null, so that nothing is added to the POU, when the object is not a manager
            // with font settings, when download is inactive, when no fonts are used, or when no
            // font was chosen.
            IVisualManagerObject8 vmObj = metaObject.Object as IVisualManagerObject8;
            
            if (vmObj == null)
            {
                return null;
            }
            IFontDownloadConfig config = vmObj.FontDownloadConfig;

            if (config == null)
            {
                return null;
            }
            // font download - no active -> no code
            if (config.FontDownloadSetting == FontDownloadSetting.Inactive)
            {
                return null;
            }

            VarInfoList viListFonts = new VarInfoList();
            // The font cache is built once and reused by every later call.
            if (_convertedFonts == null)
            {
                _convertedFonts = new FontInfoStreamCache();
                _convertedFonts.Initialize(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
            ICollection<ISingleFontAndRangeInfo> fonts = VisualObjectEventWatcher.GetVisualConstraintCheckerCache(metaObject).UsedFontAndRangesInfos;
            if (fonts == null)
            {
                //there are no font settings
                return null;
            }

            // In limited mode, the configured range is checked and a warning may be added.
            if (config.FontDownloadSetting == FontDownloadSetting.Limited)
            {
                FontDownloadUtilities.CheckLimitedDownloadValueAndAddWarning(config.FontDownloadRange, vmObj.MetaObject.ProjectHandle, vmObj.MetaObject.ObjectGuid);
            }

            IFontDownloadInfoSet infoSets = VisualOptionsWatcher.Singleton.FontDownloadActivationInfo;
            VisualizationTargetsettings visuSettings = new VisualizationTargetsettings(metaObject);

            // Returns the font names chosen for download. Only fonts whose Fontname appears in
            // this list are processed below.
            List<string> usedVisuGuids = FontDownloadUtilities.ShowFontDownloadDialog(infoSets, visuSettings, fonts);
            Guid currentCreatorGuid = new Guid(visuSettings.FontDownloadCreatorGuid);


            List<string> downloadFontNames = new List<string>();
            foreach (ISingleFontAndRangeInfo pfarInfos in fonts)
            {
                if (usedVisuGuids.Contains(pfarInfos.Fontname))
                {
                    string fontNameKey = string.Empty;
                    int fontSize = 0;
                    int fontFlags = 0;
                    ChunkedMemoryStream fontStream = new ChunkedMemoryStream();
                    fontStream = (ChunkedMemoryStream)_convertedFonts.GetFontStream(pfarInfos, currentCreatorGuid, out fontNameKey, out fontSize, out fontFlags);

                    // Each font key is embedded only once, even when several size or range entries
                    // share it.
                    if (!downloadFontNames.Contains(fontNameKey))
                    {
                        downloadFontNames.Add(fontNameKey);

                        byte[] ttfData = new byte[fontStream.Length];
                        ttfData = fontStream.ToArray();
                        string stVar = string.Format("_pFont_{0}", fontNameKey);
                        // Spaces become underscores to form a valid identifier, so key "My Font"
                        // gives "_pFont_My_Font".
                        stVar = stVar.Replace(' ', '_');
                        // The variable is declared as a pointer sized to the data. Its initial
                        // value, set by GetByteArrayGeneration, holds the raw font bytes.
                        VarInfo vi = VarInfo.Create(stVar, string.Format(@"POINTER TO STRING({0})", Math.Max(0, ttfData.Length)));

                        GetByteArrayGeneration(lmHelp, ttfData, vi);

                        viListFonts.AddVarInfo(vi);
                        // Registration is emitted into the body, which the caller places inside
                        // the one-time initialisation block.
                        sbBody.AppendLine(string.Format("TVL.SysGraphicLightRegisterFont(pbyData := {0}, udiDataSize := {1}, pszFontName := '{2}', iFontSize := {3}, udiFontFlags := {4});",
                            stVar, ttfData.Length, pfarInfos.Fontname, fontSize, fontFlags));
                    }
                }
            }

            ISequenceStatement var255ContentFonts = lmHelp.Builder.CreateSequenceStatement(null);
            foreach (VarInfo vi3 in viListFonts)
            {
                IExprementPosition nullpos;

                ISequenceStatement varDeclSeq = GetVariableDeclaration(lmHelp.Builder, vi3, out nullpos);
                var255ContentFonts.AddStatement(varDeclSeq);
            }
            // With no declarations, null is returned and nothing is added to the interface.
            if (var255ContentFonts.Statements.Length == 0)
            {
                return null;
            }

            return lmHelp.Builder.CreateVariableDeclarationListStatement(null, VarFlag.Static, var255ContentFonts);
        }

        internal static bool NativeImageFormat(IMetaObject mo)
        {
            // True only for colour depths 8, 15, 16 and 24. Any other depth, such as 32, uses the
            // image file bytes unchanged.
            TargetVisualizationImageFormats tvif = new TargetVisualizationImageFormats(mo);
            int iColorDepth = tvif.ColorDepth;
			switch (iColorDepth)
			{
				case 8:
				case 15:
				case 16:
				case 24:
					return true;
				default:
					return false;
			}
		}
        /// <summary>
        /// Generates the code for connecting textlists and the image pool
        /// </summary>
        public static IVariableDeclarationListStatement GenerateImagePoolAndTextListCode(LanguageModelHelper lmHelp, StringBuilder sbDecl, StringBuilder sbBody, IEnumerable<IMetaObjectStub> objects, IMetaObjectStub mosVisuMan)
        {
            // Each accepted image item gets an index in the order found. Its size variable, data
            // pointer and BitmapTable entry all use that index.
            VarInfoList viList = new VarInfoList();
            List<string> lUniqueItems = new List<string>();

            foreach (IMetaObjectStub stub in objects)
            {
                if (typeof(IImagePoolObject).IsAssignableFrom(stub.ObjectType))
                {
                    // The visualization style's image pool is skipped entirely.
                    if (stub.Name == "__VisualizationStyle")
                    {
                        continue;
                    }

                    bool isReferenced = false;
                    // Pools at project root or from other projects, such as libraries, contribute
                    // only items with a reference count above zero.
                    if (stub.ParentObjectGuid == Guid.Empty || stub.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                    {
                        //VisuManager and libraries -> the reference count is checked
                        isReferenced = true;
                    }
                    //use only the posted images if targeted objects have not the same guid
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                    IImagePoolObject ipo = mo.Object as IImagePoolObject;

                    // Pools with no items contribute nothing to the bitmap table.
                    if (ipo.Count > 0)
                    {
                        for (int i = 0; i < ipo.Count; i++)
                        {
                            IImagePoolItem ipoi = ipo[i];

                            // Items without an ID are ignored.
                            if (!string.IsNullOrEmpty(ipoi.ID))
                            {
                                // A repeated ID produces a compile error in the body. The check is
                                // case-sensitive, and an ID that was skipped earlier was never
                                // added, so it can still be accepted later.
                                if (lUniqueItems.Contains(ipoi.ID))
                                {
                                    sbBody.AppendLine(string.Format("{{error '{0}' show_compile}}", string.Format(Strings.VisuLightImageItemAlreadyUsed_Error, ipoi.ID)));
                                }
                                else
                                {
                                    if (isReferenced)
                                    {
                                        // Unreferenced items are skipped before they get an index,
                                        // so the indices stay dense.
                                        if (VisualObjectEventWatcher.GetVisualConstraintCheckerCache(mosVisuMan).GetRefCountFromImagePoolItem(mo, ipoi.ID.ToLowerInvariant()) == 0)
                                        {
                                            continue;
                                        }
                                    }
                                    IFileReference fref = Utilities.GetFileReferenceByItem(ipoi, ((IObject)ipo).MetaObject.ProjectHandle, ((IObject)ipo).MetaObject.ObjectGuid);
                                    if (fref != null)
                                    {
                                        IEnumerable<byte> pd = fref.GetPhysicalData();

                                        // Items whose file has no data are skipped and get no
                                        // index.
                                        if (pd != null && pd.Any())
                                        {
                                            lUniqueItems.Add(ipoi.ID);
                                            IEnumerable<byte> imageByteFormat;
											// Native formats are converted to raw pixel data in
											// the device's colour depth and byte order. Otherwise
											// the image file bytes are embedded unchanged.
											if (NativeImageFormat(mo))
											{
												// Without a device, the default ByteOrder is used.
												ByteOrder cbyteodere = default(ByteOrder);

												IDeviceIdentification useDevice = Utilities.GetParentDeviceIdentificationIncludingSimulation(mo.ProjectHandle, mo.ObjectGuid);
												if (useDevice != null)
												{
													VisualizationTargetsettings tsettings = new VisualizationTargetsettings(useDevice);
													cbyteodere = tsettings.ByteOrderDevice;
												}
												TargetVisualizationImageFormats imageFormat = new TargetVisualizationImageFormats(mo);
												int iColorDepth = imageFormat.ColorDepth;
												imageByteFormat = TargetVisuLightHelper.ConvertToBitmapSizes(ipo.GetImageFromID(ipoi.ID), iColorDepth, cbyteodere);
											}
                                            else
                                            {
                                                imageByteFormat = pd;
                                            }
                                            // The index is the new count minus one, so the first
                                            // item declares _udiImagePoolItem0Size and
                                            // _pImagePoolItem0.
                                            sbDecl.AppendLine(string.Format("_udiImagePoolItem{0}Size : UDINT := {1};", (lUniqueItems.Count - 1), Math.Max(0, imageByteFormat.Count())));
							                VarInfo virt1 = VarInfo.Create(@"_pImagePoolItem" + (lUniqueItems.Count - 1).ToString(), string.Format(@"POINTER TO STRING({0})", Math.Max(0, imageByteFormat.Count())));

                                            // Uses the base position stored by the most recent
                                            // GenerateCode call. If none has run, it is null and
                                            // the declaration gets no position.
                                            virt1.sourceposition = _basePos;

                                            GetByteArrayGeneration(lmHelp, imageByteFormat, virt1);

							                viList.AddVarInfo(virt1);

                                            sbBody.AppendLine(string.Format("BitmapTable[{0}].pBitmapData := _pImagePoolItem{0};", (lUniqueItems.Count - 1)));
                                            sbBody.AppendLine(string.Format("BitmapTable[{0}].udiBitmapSize := _udiImagePoolItem{0}Size;", (lUniqueItems.Count - 1)));
                                            // The table ID is the item ID as written, which is
                                            // what DrawBitmapByID looks up by name.
                                            sbBody.AppendLine(string.Format("BitmapTable[{0}].sBitmapID := '{1}';", (lUniqueItems.Count - 1), ipoi.ID));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                //text list objects are not allowed
                if (typeof(ITextListObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid != Guid.Empty)
                {
                    //if not in app or not in visumanager app
                    if (GetApplicationGuid(stub) == GetApplicationGuid(mosVisuMan))
                    {
                        sbBody.AppendLine(string.Format("{{error '{0}' show_compile}}", string.Format(Strings.VisuLightNoTextListAllowed_Error, stub.Name)));
                    }
                }
            }
            // The array upper bound is never below 0, so an empty pool still declares one entry
            // while the count is emitted as 0.
            sbDecl.AppendLine(string.Format("BitmapTable : ARRAY[0..{0}] OF TVL.BitmapEntry;", Math.Max(0, lUniqueItems.Count - 1)));
            sbBody.AppendLine("TVL.g_pBitmapTable := ADR(BitmapTable);");
            sbBody.AppendLine(string.Format("TVL.g_udiBitmapTableCount := {0};", lUniqueItems.Count));

            ISequenceStatement var255Content = lmHelp.Builder.CreateSequenceStatement(null);
            foreach (VarInfo vi3 in viList)
            {
                IExprementPosition nullpos;
                ISequenceStatement varDeclSeq = GetVariableDeclaration(lmHelp.Builder, vi3, out nullpos);
                var255Content.AddStatement(varDeclSeq);
            }

            // All pointer variables are returned as one static declaration list for Visu_Prg's
            // interface.
            return lmHelp.Builder.CreateVariableDeclarationListStatement(null, VarFlag.Static, var255Content);

		}
        /// <summary>
        /// Writes a header of width and height, 2 bytes each, and the pixel byte count, 4 bytes,
        /// all in device byte order, followed by the pixels row by row. A 10 by 2 image at 16 bits
        /// gives 8 header bytes plus 40 pixel bytes.
        /// </summary>
        public static IEnumerable<byte> ConvertToBitmapSizes(Image img, int iBits, ByteOrder byteorder)
        {
            Color currentPixel;
            Bitmap bmp = new Bitmap(img);
            List<byte> listOfColors = new List<byte>();

            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Alpha is dropped, and only red, green and blue reach the output.
                    currentPixel = bmp.GetPixel(x, y);

                    switch (iBits)
                    {
						// 24-bit pixels are written as blue, green, red, one byte each.
						case 24:
							listOfColors.Add(currentPixel.B);
							listOfColors.Add(currentPixel.G);
							listOfColors.Add(currentPixel.R);
							break;
                        case 16:
                            int muteR = currentPixel.R >> 3;
                            int muteG = currentPixel.G >> 2;
                            int muteB = currentPixel.B >> 3;
                            // RGB565: pure red (255, 0, 0) gives 31 << 11, which is 0xF800. The
                            // short cast keeps the bit pattern, and the two bytes follow the
                            // device order.
                            byte[] array = BitConverter.GetBytes((short)((muteR << 11) + (muteG << 5) + muteB));
                            AddToListDependingByteOrder(listOfColors, array, byteorder);
                            break;
                        case 15:
                            int muteR1 = currentPixel.R >> 3;
                            int muteG1 = currentPixel.G >> 3;
                            int muteB1 = currentPixel.B >> 3;

                            // RGB555 uses five bits per channel, so pure red gives 31 << 10, which
                            // is 0x7C00.
                            byte[] array1 = BitConverter.GetBytes((short)((muteR1 << 10) + (muteG1 << 5) + muteB1));
                            AddToListDependingByteOrder(listOfColors, array1, byteorder);
                            break;
                        case 8:
                            int muteR3 = currentPixel.R >> 5;
                            int muteG3 = currentPixel.G >> 5;
                            int muteB3 = currentPixel.B >> 6;

                            // RGB332: white gives 7 << 5 plus 7 << 2 plus 3, which is 255. Blue
                            // keeps only its two highest bits.
                            byte byteHelp = (byte)((muteR3 << 5) + (muteG3 << 2) + (muteB3));

                            listOfColors.Add(byteHelp);
                            break;
                    }
                }
            }

            List<byte> lWidthHeight = new List<byte>();
            // The dimensions are cast to short, so a size above 32767 wraps.
            byte[] iWidth = BitConverter.GetBytes((short)bmp.Width);
            byte[] iHeight = BitConverter.GetBytes((short)bmp.Height);
            byte[] iLength = BitConverter.GetBytes(listOfColors.Count);
            AddToListDependingByteOrder(lWidthHeight, iWidth, byteorder);
            AddToListDependingByteOrder(lWidthHeight, iHeight, byteorder);
            AddToListDependingByteOrder(lWidthHeight, iLength, byteorder);

            IEnumerable<byte> vlResult = lWidthHeight.Concat(listOfColors);

            return vlResult;

        }
        private static void AddToListDependingByteOrder(List<byte> listOfColors, byte[] bArray, ByteOrder byteorder)
        {
            // BitConverter produces host byte order, so the bytes are reversed when the device
            // order differs. The reversal happens in place on the caller's array.
            if ((byteorder == ByteOrder.LittleEndian) != BitConverter.IsLittleEndian)
            {
                Array.Reverse(bArray);
            }
            listOfColors.AddRange(bArray);
        }

        private static void GetByteArrayGeneration(LanguageModelHelper lmHelp, IEnumerable<byte> data, VarInfo vi)
        {

            // Each byte becomes one char from 0 to 255, so a string literal can carry binary data.
            // For example, bytes 0x41 and 0x42 become "AB".
            char[] chHelp = data.Select (bt => (char) bt).ToArray();

            // The literal is wrapped in a string concatenation operator expression and stored as
            // the initial value. GetVariableDeclaration then uses it in preference to any init
            // string.
            vi.InitValueExpr = lmHelp.Builder.CreateOperatorExpression(null, Operator.StringConcatenation, lmHelp.Builder.CreateLiteralExpression(null, new string(chHelp)));
        }

	
	}
}
