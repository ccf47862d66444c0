/*
 * Supplies shared helpers for the XY chart editing code: localized display names and icons for
 * chart enum values, conversions between stored enums and their display counterparts, a cycling
 * color palette, style color and font lookups with fallbacks, a single-line text editor factory,
 * name validation, and constant evaluation of variable expressions. All lookup tables are built
 * once in the static constructor, and every lookup method only reads them afterwards. Constant
 * evaluation flows from GetConstValue into EvaluateExpression, which asks
 * DetermineLanguageModelContext for an evaluation scope before running the evaluator. Lookup
 * misses never throw: names and icons come back null, and enum conversions fall back to a "no
 * background" or "none" value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Stateless apart from the static tables, so every method can be called from anywhere once the
    /// type initializer has run.
    /// </summary>
    internal static class Common
    {
        private static ErrorProvider _errorProvider;


        /// <summary>
        /// Pairs a stored axis background value with the value shown in the property editor, so one
        /// array row drives both conversion directions.
        /// </summary>
        private struct S_EXYBgAxType
        {
            public EXYAxisBackgroundType eBg;
            public EXYAxisBackgroundTypeDisplay eBgDisp;
        }

        /// <summary>
        /// Same pairing as the axis variant, but for the chart background, whose enums also include
        /// FromStyle.
        /// </summary>
        private struct S_EXYBgType
        {
            public EXYBackgroundType eBg;
            public EXYBackgroundTypeDisplay eBgDisp;
        }

        /// <summary>
        /// Pairs a stored curve filling value with its display value; the stored None corresponds
        /// to the display NoBackground.
        /// </summary>
        private struct S_EXYCvFillType
        {
            public EXYCurveFillingType eCv;
            public EXYCurveFillingTypeDisplay eCvDisp;
        }

        /// <summary>
        /// Five rows scanned linearly by the chart background conversions; a value that is absent
        /// from this table converts to NoBackground in either direction. This initializer runs
        /// before the static constructor body, so the table is ready by the time any method can
        /// run.
        /// </summary>
        private static S_EXYBgType[] s_BgType = 
        {
            new S_EXYBgType { eBg = EXYBackgroundType.NoBackground     , eBgDisp = EXYBackgroundTypeDisplay.NoBackground} ,
            new S_EXYBgType { eBg = EXYBackgroundType.DrawBackground     , eBgDisp = EXYBackgroundTypeDisplay.DrawBackground   },
            new S_EXYBgType { eBg = EXYBackgroundType.Gradient , eBgDisp = EXYBackgroundTypeDisplay.Gradient        },
            new S_EXYBgType { eBg = EXYBackgroundType.Image    , eBgDisp = EXYBackgroundTypeDisplay.Image           },
            new S_EXYBgType { eBg = EXYBackgroundType.FromStyle, eBgDisp = EXYBackgroundTypeDisplay.FromStyle        }
        };

        /// <summary>
        /// Four rows with no FromStyle row, so the axis conversions map any unlisted value to
        /// NoBackground.
        /// </summary>
        private static S_EXYBgAxType[] s_BgAxType = 
        {
            new S_EXYBgAxType { eBg = EXYAxisBackgroundType.NoBackground     , eBgDisp = EXYAxisBackgroundTypeDisplay.NoBackground} ,
            new S_EXYBgAxType { eBg = EXYAxisBackgroundType.DrawBackground     , eBgDisp = EXYAxisBackgroundTypeDisplay.DrawBackground   },
            new S_EXYBgAxType { eBg = EXYAxisBackgroundType.Gradient , eBgDisp = EXYAxisBackgroundTypeDisplay.Gradient        },
            new S_EXYBgAxType { eBg = EXYAxisBackgroundType.Image    , eBgDisp = EXYAxisBackgroundTypeDisplay.Image           },
        };

        /// <summary>
        /// Three rows; an unlisted stored value converts to NoBackground for display, and an
        /// unlisted display value converts back to None.
        /// </summary>
        private static S_EXYCvFillType[] s_CvFillType = 
        {
            new S_EXYCvFillType{ eCv = EXYCurveFillingType.None    , eCvDisp = EXYCurveFillingTypeDisplay.NoBackground} ,
            new S_EXYCvFillType{ eCv = EXYCurveFillingType.Draw    , eCvDisp = EXYCurveFillingTypeDisplay.DrawBackground} ,
            new S_EXYCvFillType{ eCv = EXYCurveFillingType.Gradient, eCvDisp = EXYCurveFillingTypeDisplay.Gradient}
        };

        /// <summary>
        /// Builds the palette and every name and icon dictionary exactly once, on first use of the
        /// class. The Resources strings are read here and stored, so the localized texts reflect
        /// the culture active at that moment and do not follow later culture changes.
        /// </summary>
        static Common()
        {
            // Palette read in order by GetUniqueColor, which starts at Blue for index 0 and wraps
            // back to the start after the last entry.
            s_colorTable = new Color[]{
                Color.Blue ,
                Color.Green ,
                Color.Brown ,
                Color.Gray ,
                Color.SkyBlue ,
                Color.Tomato ,
                Color.Yellow ,
                Color.LawnGreen ,
                Color.Cyan ,
                Color.Gold ,
                Color.Violet ,
                Color.Olive ,
                Color.CadetBlue ,
                Color.Fuchsia ,
                Color.Orange ,
                Color.Lime ,
                Color.DarkKhaki ,
                Color.DeepSkyBlue ,
                Color.MediumSpringGreen ,
                Color.HotPink ,
                Color.LightCoral ,
                Color.Red ,
                Color.Maroon ,
                Color.Moccasin ,
                Color.MediumTurquoise ,
                Color.LemonChiffon ,
                Color.SeaShell ,
                Color.Firebrick ,
                Color.IndianRed ,
                Color.Snow ,
                Color.RosyBrown ,
                Color.Khaki ,
                Color.LightSeaGreen ,
                Color.MistyRose ,
                Color.SteelBlue ,
                Color.Salmon ,
                Color.MidnightBlue ,
                Color.OrangeRed ,
                Color.LightSalmon ,
                Color.MintCream ,
                Color.Sienna ,
                Color.Peru ,
                Color.Linen ,
                Color.DarkSlateBlue ,
                Color.Bisque ,
                Color.DarkOrchid ,
                Color.GreenYellow ,
                Color.MediumAquamarine ,
                Color.BurlyWood ,
                Color.DarkSeaGreen ,
                Color.AntiqueWhite ,
                Color.MediumSlateBlue ,
                Color.DarkOrange ,
                Color.DarkViolet ,
                Color.DarkSalmon ,
                Color.NavajoWhite ,
                Color.Pink ,
                Color.LimeGreen ,
                Color.Aquamarine ,
                Color.DarkSlateGray ,
                Color.Purple ,
                Color.LightGreen ,
                Color.SandyBrown ,
                Color.LightSteelBlue ,
                Color.Turquoise ,
                Color.OldLace ,
                Color.DarkGoldenrod ,
                Color.PowderBlue ,
                Color.MediumOrchid ,
                Color.SpringGreen ,
                Color.Cornsilk ,
                Color.PeachPuff ,
                Color.DarkTurquoise ,
                Color.PaleGoldenrod ,
                Color.SlateBlue ,
                Color.Chocolate ,
                Color.Beige ,
                Color.Coral ,
                Color.ForestGreen ,
                Color.RoyalBlue ,
                Color.YellowGreen ,
                Color.DarkOliveGreen ,
                Color.Chartreuse ,
                Color.PaleGreen ,
                Color.Goldenrod ,
                Color.BlanchedAlmond ,
                Color.Honeydew ,
                Color.SeaGreen ,
                Color.AliceBlue ,
                Color.Black ,
                Color.MediumSeaGreen ,
                Color.Teal ,
                Color.Aqua ,
                Color.SaddleBrown ,
                Color.DarkGreen ,
                Color.PaleTurquoise ,
                Color.LightCyan ,
                Color.LightSkyBlue ,
                Color.MediumVioletRed ,
                Color.Crimson ,
                Color.SteelBlue ,
                Color.OliveDrab ,
                Color.DodgerBlue ,
                Color.SlateGray ,
                Color.DeepPink ,
                Color.CornflowerBlue ,
                Color.Navy ,
                Color.MediumBlue ,
                Color.Lavender ,
                Color.MediumPurple ,
                Color.Plum,
                Color.BlueViolet,
                Color.Indigo,
                Color.Thistle,
                Color.Orchid,
                Color.LavenderBlush,
                Color.PaleVioletRed
            };

            _errorProvider = new ErrorProvider();

            // The name and icon dictionaries are kept as separate pairs keyed by the same enum.
            // Adding an enum value therefore needs an entry in both dictionaries, or
            // GetLocalizedName or GetIcon returns null for it.
            tCursorTypeNames = new Dictionary<ECursorTypes, string>()
            {
                { ECursorTypes.None, Resources.CursorTypeNone },
                { ECursorTypes.Vertical, Resources.CursorTypeVertical },
                { ECursorTypes.Cross_big, Resources.CursorTypeCrossBig },
                { ECursorTypes.Cross_small, Resources.CursorTypeCrossSmall },
                { ECursorTypes.Interceptor, Resources.CursorTypeInterceptor },
            };

            // Values are full manifest resource names of embedded icons; GetIcon passes them
            // unchanged to the resource manager.
            tCursorTypeIconNames = new Dictionary<ECursorTypes, string>()
            {
                { ECursorTypes.None      , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.None.ico" },
                { ECursorTypes.Vertical    , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.CursorVertical.ico" },
                { ECursorTypes.Cross_big    , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.CursorCrossBig.ico" },
                { ECursorTypes.Cross_small  , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.CursorCrossSmall.ico" },
                { ECursorTypes.Interceptor     , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.CursorInterceptor.ico" }
            };

            // Keys include horizontal-only and vertical-only variants (HLarge, VNarrow and so on)
            // next to the full and dot grids.
            tGridTypeNames = new Dictionary<PELTELOR.ElreVia.VisualElem.EGridTypes, string>()
            {
                { EGridTypes.None        , Resources.GridTypeNone },
                { EGridTypes.Large       , Resources.GridTypeLarge },
                { EGridTypes.Narrow      , Resources.GridTypeNarrow  },
                { EGridTypes.Dot_large    , Resources.GridTypeDotLarge  },
                { EGridTypes.Dot_narrow   , Resources.GridTypeDotNarrow  },
                { EGridTypes.HLarge      , Resources.GridTypeHLarge  },
                { EGridTypes.HNarrow     , Resources.GridTypeHNarrow  },
                { EGridTypes.VLarge      , Resources.GridTypeVLarge  },
                { EGridTypes.VNarrow     , Resources.GridTypeVNarrow  },
            };

            tGridTypeIconNames = new Dictionary<PELTELOR.ElreVia.VisualElem.EGridTypes, string>()
            {
                { EGridTypes.None        , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.None.ico" },
                { EGridTypes.Large       , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridLineLarge.ico" },
                { EGridTypes.Narrow      , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridLineNarrow.ico" },
                { EGridTypes.Dot_large    , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridDotLarge.ico" },
                { EGridTypes.Dot_narrow   , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridDotNarrow.ico" },
                { EGridTypes.HLarge      , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridHLineLarge.ico" },
                { EGridTypes.HNarrow     , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridHLineNarrow.ico" },
                { EGridTypes.VLarge      , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridVLineLarge.ico" },
                { EGridTypes.VNarrow     , @"PELTELOR.ElreVia.VisualElem.XYChart.Resources.GridVLineNarrow.ico" },
            };

            tLineTypeNames = new Dictionary<EXYCurveLineType, string>()
            {
                { EXYCurveLineType.None     , Resources.LineTypeNone },
                { EXYCurveLineType.Line     , Resources.LineTypeLine },
                { EXYCurveLineType.StepL    , Resources.LineTypeStepL },
                { EXYCurveLineType.StepH    , Resources.LineTypeStepH },
            };

            // These icon names live under the VisualElem.Resources namespace, not
            // XYChart.Resources like the cursor and grid icons, so the embedded files must be
            // placed to match.
            tLineTypeIconNames = new Dictionary<EXYCurveLineType, string>()
            {
                { EXYCurveLineType.None     , @"PELTELOR.ElreVia.VisualElem.Resources.None.ico" },
                { EXYCurveLineType.Line     , @"PELTELOR.ElreVia.VisualElem.Resources.LineLine.ico" },
                { EXYCurveLineType.StepL    , @"PELTELOR.ElreVia.VisualElem.Resources.LineStep.ico" },
                { EXYCurveLineType.StepH    , @"PELTELOR.ElreVia.VisualElem.Resources.LineStepH.ico" },
            };

            // The None point type appears last here. Dictionary order has no effect on lookups.
            tLineDotTypeNames = new Dictionary<EXYPointType, string>()
            {
                { EXYPointType.Cross    , Resources.PointTypeCross },
                { EXYPointType.Dot      , Resources.PointTypeDot },
                { EXYPointType.SmallO   , Resources.PointTypeCircleSmall },
                { EXYPointType.BigO     , Resources.PointTypeCircleBig },
                { EXYPointType.None     , Resources.PointTypeNone },
            };

            tLineDotTypeIconNames = new Dictionary<EXYPointType, string>()
            {
                { EXYPointType.Cross    , @"PELTELOR.ElreVia.VisualElem.Resources.PointCross.ico" },
                { EXYPointType.Dot      , @"PELTELOR.ElreVia.VisualElem.Resources.PointDot.ico" },
                { EXYPointType.SmallO   , @"PELTELOR.ElreVia.VisualElem.Resources.PointSmallCircle.ico" },
                { EXYPointType.BigO     , @"PELTELOR.ElreVia.VisualElem.Resources.PointBigCircle.ico" },
                { EXYPointType.None     , @"PELTELOR.ElreVia.VisualElem.Resources.None.ico" },
            };

            tUpdateType = new Dictionary<EXYUpdateType, string>()
            {
                { EXYUpdateType.Variable  , Resources.GenericText_Variable },
                { EXYUpdateType.Automatic , Resources.GenericText_Automatic },
            };

            // Keyed by the display enum, so a stored EXYBackgroundType must first go through
            // BgType_to_BgTypeDisplay before its name can be looked up.
            tBgTypeDisplay = new Dictionary<EXYBackgroundTypeDisplay, string>
            {
                { EXYBackgroundTypeDisplay.NoBackground , Resources.BgType_No },
                { EXYBackgroundTypeDisplay.DrawBackground, Resources.GenericText_Draw },
                { EXYBackgroundTypeDisplay.Gradient , Resources.GenericText_Gradient },
                { EXYBackgroundTypeDisplay.Image, Resources.BgType_Image },
                { EXYBackgroundTypeDisplay.FromStyle , Resources.BgType_FromStyle },
            };

            tImageStyle = new Dictionary<EXYBackgroundImageStyle, string>
            {
                { EXYBackgroundImageStyle.Anisotropic , Resources.ImgType_Anisotropic },
                { EXYBackgroundImageStyle.Fixed , Resources.ImgType_Fixed},
                { EXYBackgroundImageStyle.Isotropic , Resources.ImgType_Isotropic},
            };

            tGradientLookType = new Dictionary<GradientLookType, string>
            {
                { GradientLookType.axial , Resources.GradientType_Axial },
                { GradientLookType.linear , Resources.GradientType_Linear },
                { GradientLookType.radial , Resources.GradientType_Radial },
            };

            tZeroLineType = new Dictionary<EZeroLineTypes, string>
            {
                { EZeroLineTypes.No , Resources.ZeroLine_No },
                { EZeroLineTypes.X , Resources.ZeroLine_X },
                { EZeroLineTypes.Y , Resources.ZeroLine_Y },
                { EZeroLineTypes.Both , Resources.ZeroLine_Both },
            };

            tChartType = new Dictionary<EXYCurveChartType, string>
            {
                { EXYCurveChartType.Line , Resources.ChartType_Line },
                { EXYCurveChartType.Bar , Resources.ChartType_Bar },
                { EXYCurveChartType.Area , Resources.ChartType_Area },
            };

            tChartBarType = new Dictionary<EXYChartBarType, string>
            {
                { EXYChartBarType.Fixed , Resources.ChartType_BarFixed },
                { EXYChartBarType.Variable , Resources.ChartType_BarVariable },
            };

            // Draw and Gradient reuse the generic texts shared with the background tables, so
            // renaming those resources changes every one of these lists.
            tCvFillTypeDisplay = new Dictionary<EXYCurveFillingTypeDisplay, string>
            {
                { EXYCurveFillingTypeDisplay.NoBackground , Resources.CvFillingType_No },
                { EXYCurveFillingTypeDisplay.DrawBackground, Resources.GenericText_Draw },
                { EXYCurveFillingTypeDisplay.Gradient , Resources.GenericText_Gradient },
            };

            tAxisPosition = new Dictionary<EXYAxisPosition, string>
            {
                { EXYAxisPosition.Axis_X , Resources.AxisPos_x },
                { EXYAxisPosition.Axis_Left , Resources.AxisPos_Left },
                { EXYAxisPosition.Axis_Right , Resources.AxisPos_Right },
            };
           
            // Has no FromStyle entry, matching s_BgAxType.
            tBgAxTypeDisplay = new Dictionary<EXYAxisBackgroundTypeDisplay, string>
            {
                { EXYAxisBackgroundTypeDisplay.NoBackground , Resources.BgType_No },
                { EXYAxisBackgroundTypeDisplay.DrawBackground, Resources.GenericText_Draw },
                { EXYAxisBackgroundTypeDisplay.Gradient , Resources.GenericText_Gradient },
                { EXYAxisBackgroundTypeDisplay.Image, Resources.BgType_Image },
            };

            tLabelRotation = new Dictionary<EAxLabelRotation, string>
            {
                { EAxLabelRotation.Rot_0 , Resources.LabelRotation_0 },
                { EAxLabelRotation.Rot_90 , Resources.LabelRotation_90 },
                { EAxLabelRotation.Rot_270 , Resources.LabelRotation_270 },
            };

            tLvLLabelPosition = new Dictionary<EXYLvLLabelPosition, string>
            {
                { EXYLvLLabelPosition.Inline , Resources.LabelPosition_Inline },
                { EXYLvLLabelPosition.Above , Resources.LabelPosition_Above },
                { EXYLvLLabelPosition.Below , Resources.LabelPosition_Below },
                { EXYLvLLabelPosition.Left , Resources.LabelPosition_Left },
                { EXYLvLLabelPosition.Right , Resources.LabelPosition_Right },
            };
        }

        /// <summary>
        /// Every GetLocalizedName overload follows the same scheme: TryGetValue leaves sName null
        /// on a miss, so an enum value without a dictionary entry, for example a cast integer,
        /// yields null instead of throwing. Callers must handle null.
        /// </summary>
        internal static string GetLocalizedName(EXYLvLLabelPosition type)
        {
            string sName = null;
            tLvLLabelPosition.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EAxLabelRotation type)
        {
            string sName = null;
            tLabelRotation.TryGetValue(type, out sName);
            return sName;
        }

        /// <summary>
        /// Takes the display form, so an axis background stored as EXYAxisBackgroundType has to be
        /// converted with BgType_to_BgTypeDisplay first.
        /// </summary>
        internal static string GetLocalizedName(EXYAxisBackgroundTypeDisplay type)
        {
            string sName = null;
            tBgAxTypeDisplay.TryGetValue(type, out sName);
            return sName;
        }

        /// <summary>
        /// Takes the display form; a stored EXYCurveFillingType has to be converted with
        /// CvType_to_CvTypeDisplay first.
        /// </summary>
        internal static string GetLocalizedName(EXYCurveFillingTypeDisplay type)
        {
            string sName = null;
            tCvFillTypeDisplay.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EXYAxisPosition type)
        {
            string sName = null;
            tAxisPosition.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EXYChartBarType type)
        {
            string sName = null;
            tChartBarType.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EXYCurveChartType type)
        {
            string sName = null;
            tChartType.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EZeroLineTypes type)
        {
            string sName = null;
            tZeroLineType.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(GradientLookType type)
        {
            string sName = null;
            tGradientLookType.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EXYBackgroundImageStyle type)
        {
            string sName = null;
            tImageStyle.TryGetValue(type, out sName);
            return sName;
        }

        /// <summary>
        /// Covers all five display values, including FromStyle, which the axis variant lacks.
        /// </summary>
        internal static string GetLocalizedName(EXYBackgroundTypeDisplay type)
        {
            string sName = null;
            tBgTypeDisplay.TryGetValue(type, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EXYUpdateType type)
        {
            string sName = null;
            tUpdateType.TryGetValue(type, out sName);
            return sName;
        }

        /// <summary>
        /// Translates the ECursorTypes type into a localized string
        /// </summary>
        /// <param name="cursorType">ECursorTypes type</param>
        /// <returns>Localized string</returns>
        internal static string GetLocalizedName(ECursorTypes cursorType)
        {
            // Null on a miss, like the other overloads.
            string sName = null;
            tCursorTypeNames.TryGetValue(cursorType, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EGridTypes gridType)
        {
            string sName = null;
            tGridTypeNames.TryGetValue(gridType, out sName);
            return sName;
        }

        internal static string GetLocalizedName(EXYCurveLineType lineType)
        {
            string sName = null;
            tLineTypeNames.TryGetValue(lineType, out sName);
            return sName;
        }

        /// <summary>
        /// Looks up the point marker names in tLineDotTypeNames, which covers all five point types,
        /// including None.
        /// </summary>
        internal static string GetLocalizedName(EXYPointType pointType)
        {
            string sName = null;
            tLineDotTypeNames.TryGetValue(pointType, out sName);
            return sName;
        }


        /// <summary>
        /// Translates the ECursorTypes type into an apropriate Icon
        /// </summary>
        /// <param name="cursorType">ECursorTypes type</param>
        /// <returns>Icon</returns>
        internal static Icon GetIcon(ECursorTypes cursorType)
        {
            // The icon stays null when no name is registered, and the resource manager is never
            // asked for an empty name.
            Icon icon = null;
            string iconName = null;
            tCursorTypeIconNames.TryGetValue(cursorType, out iconName);
            if (!string.IsNullOrEmpty(iconName))
            {
                // typeof(Common) is passed together with the full manifest name; both must agree
                // with how the icon is embedded, or the returned icon depends on the resource
                // manager's handling of unknown names.
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common),
                    iconName);
            }
            return icon;
        }

        internal static Icon GetIcon(EGridTypes gridType)
        {
            Icon icon = null;
            string iconName = null;
            tGridTypeIconNames.TryGetValue(gridType, out iconName);
            if (!string.IsNullOrEmpty(iconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common),
                    iconName);
            }
            return icon;
        }

        /// <summary>
        /// Same scheme as the cursor icon lookup, reading the line type icon table.
        /// </summary>
        internal static Icon GetIcon(EXYCurveLineType lineType)
        {
            Icon icon = null;
            string iconName = null;
            tLineTypeIconNames.TryGetValue(lineType, out iconName);
            if (!string.IsNullOrEmpty(iconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common),
                    iconName);
            }
            return icon;
        }

        /// <summary>
        /// The parameter is called lineType but is a point type; it reads the point icon table.
        /// </summary>
        internal static Icon GetIcon(EXYPointType lineType)
        {
            Icon icon = null;
            string iconName = null;
            tLineDotTypeIconNames.TryGetValue(lineType, out iconName);
            if (!string.IsNullOrEmpty(iconName))
            {
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common),
                    iconName);
            }
            return icon;
        }

        /// <summary>
        /// A name containing any character above 127 skips the pattern check and is accepted as is.
        /// Otherwise only ASCII letters, digits, underscore and hyphen may appear. Examples:
        /// "Curve_1" passes; "Curve 1" fails because of the space; "Curve é" passes, because é is
        /// above 127 and the space is never checked. name must not be null, since Any is called on
        /// it directly.
        /// </summary>
        internal static bool TestCurveName(string name)
        {
            if (!name.Any(c => c > 127))
            {
                // The pattern uses *, so an empty name also matches and returns true; any minimum
                // length must be checked by the caller.
                var regex = new Regex(CURVE_NODE_NAME_PATTERN);
                return regex.IsMatch(name);
            }
            return true;
        }

        /// <summary>
        /// Same rule as TestCurveName with its own pattern constant, which currently holds the same
        /// expression, so the two checks can diverge later without touching the callers.
        /// </summary>
        internal static bool TestAxisName(string name)
        {
            if (!name.Any(c => c > 127))
            {
                var regex = new Regex(AXIS_NODE_NAME_PATTERN);
                return regex.IsMatch(name);
            }
            return true;
        }

        /// <summary>
        /// Filled by the static constructor and read only through GetUniqueColor.
        /// </summary>
        private static Color[] s_colorTable;
        private const string CURVE_NODE_NAME_PATTERN = @"^[a-zA-Z0-9_-]*$";
        private const string AXIS_NODE_NAME_PATTERN = @"^[a-zA-Z0-9_-]*$";
        public const string CURVE_PREFX_NAME = "Curve";
        public const string AXIS_PREFX_NAME = "AxisY";
        public const string CURVE_AXIS_MIDDLE = "_";

        /// <summary>
        /// Cursor type to localized text, read by GetLocalizedName(ECursorTypes).
        /// </summary>
        private static Dictionary<ECursorTypes, string> tCursorTypeNames;

        /// <summary>
        /// Cursor type to embedded icon resource name, read by GetIcon(ECursorTypes).
        /// </summary>
        private static Dictionary<ECursorTypes, string> tCursorTypeIconNames;

        private static Dictionary<EGridTypes, string> tGridTypeNames;

        private static Dictionary<EGridTypes, string> tGridTypeIconNames;

        private static Dictionary<EXYCurveLineType, string> tLineTypeNames;

        private static Dictionary<EXYCurveLineType, string> tLineTypeIconNames;

        /// <summary>
        /// Point marker dictionaries; the field names say LineDot, but the keys are EXYPointType.
        /// </summary>
        private static Dictionary<EXYPointType, string> tLineDotTypeNames;

        private static Dictionary<EXYPointType, string> tLineDotTypeIconNames;

        private static Dictionary<EXYUpdateType, string> tUpdateType;

        private static Dictionary<EXYBackgroundTypeDisplay, string> tBgTypeDisplay;

        private static Dictionary<EXYAxisBackgroundTypeDisplay, string> tBgAxTypeDisplay;


        private static Dictionary<EXYCurveFillingTypeDisplay, string> tCvFillTypeDisplay;

        private static Dictionary<EXYBackgroundImageStyle, string> tImageStyle;

        private static Dictionary<GradientLookType, string> tGradientLookType;

        private static Dictionary<EZeroLineTypes, string> tZeroLineType;

        private static Dictionary<EXYCurveChartType, string> tChartType;

        private static Dictionary<EXYChartBarType, string> tChartBarType;

        private static Dictionary<EXYAxisPosition, string> tAxisPosition;

        private static Dictionary<EAxLabelRotation, string> tLabelRotation;

        private static Dictionary<EXYLvLLabelPosition, string> tLvLLabelPosition;


        /// <summary>
        /// Creates a Single line text editor
        /// </summary>
        /// <returns>Text editor</returns>
        internal static ISingleLineIECTextEditor10 CreateIECEditor(Panel panel, EventHandler textChanged, bool bEnableIntelliSense, IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
        {
            // The editor is created unconfigured; every setting below is applied before its
            // control joins the panel.
            ISingleLineIECTextEditor10 iecTextEditorIf = APEnvironment.CreateSingleLineIECTextEditor();

            // Enter, Tab and Escape are left to the surrounding dialog instead of being consumed
            // by the single-line editor.
            iecTextEditorIf.AcceptsEnter = false;
            iecTextEditorIf.AcceptsTab = false;
            iecTextEditorIf.AcceptsEscape = false;
            iecTextEditorIf.InputAssistantCategories = inputAssistantCategories;

            // The font and colors are copied from the panel before the panel's own BackColor is
            // changed below. Swapping that order would give the editor a white background.
            iecTextEditorIf.Font = panel.Font;
            iecTextEditorIf.BackColor = panel.BackColor;
            iecTextEditorIf.ForeColor = panel.ForeColor;
            iecTextEditorIf.Text = string.Empty;
            // The callback is registered only when IntelliSense is requested; otherwise it is
            // ignored, even if it is not null.
            if (bEnableIntelliSense)
            {
                iecTextEditorIf.SetIntelliSenseItemsCallback(callback);
            }

            // Docking fills the panel, and the one-pixel top padding set below leaves a thin strip
            // of the now-white panel above the editor.
            iecTextEditorIf.Control.Dock = DockStyle.Fill;
            // The handler is attached after Text is set to empty, so that initialization does not
            // raise textChanged.
            iecTextEditorIf.TextChanged += textChanged;

            panel.BackColor = Color.White;
            panel.DockPadding.Top = 1;

            panel.Controls.Add(iecTextEditorIf.Control);

            // The caller receives the editor interface and must use it to read and set the text;
            // the panel owns the hosted control.
            return iecTextEditorIf;
        }

        /// <summary>
        /// Converts an IEC duration literal; returns -1 if it cannot be converted
        /// </summary>
        /// <param name="IECduration">IEC duration literal</param>
        /// <returns>Duration, or -1 on error</returns>
        internal static long CheckDuration(string IECduration)
        {
            long iDuration;
            // A converter is fetched for each call, and no state is kept between calls.
            IConverterFromIEC pLiteral = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            try
            {
                // Any exception from parsing, such as malformed text, is swallowed and reported as
                // -1, so callers test for -1 rather than catching exceptions.
                iDuration = pLiteral.GetDuration(IECduration);
            }
            catch
            {
                iDuration = -1L;
            }

            return iDuration;
        }


        /// <summary>
        /// Returns a unique color. The index will be incremented.
        /// </summary>
        /// <param name="index">color index</param>
        /// <returns>Color</returns>
        internal static Color GetUniqueColor(ref int index)
        {
            // A negative index or one at or past the table end is reset to 0. Example: with index
            // equal to the table length, the method returns Blue and leaves index at 1; with index
            // 3 it returns Gray and leaves index at 4. Colors therefore repeat once the whole
            // palette has been handed out.
            if (index < 0 || index >= s_colorTable.Length)
            {
                index = 0;
            }
            return s_colorTable[index++];
        }

        /// <summary>
        /// Returns a unique color. Analog to method GetUniqueColor
        /// </summary>
        /// <param name="index">Color index</param>
        /// <returns>Returns a unique color</returns>
        internal static Color GetNewColorCurve(ref int index)
        {
            // Kept separate from the axis variant, but both share the same palette and cycling
            // rule; the caller's own counter decides which color comes next.
            return GetUniqueColor(ref index);
        }


        /// <summary>
        /// Returns a unique color. Analog to method GetUniqueColor
        /// </summary>
        /// <param name="index">Color index</param>
        /// <returns>Returns a unique color</returns>
        internal static Color GetNewColorAxis(ref int index)
        {
            return GetUniqueColor(ref index);
        }

        /// <summary>
        /// The packed value is laid out as 0xAARRGGBB. Example: 0xFF336699 gives A 255, R 51, G 102
        /// and B 153 through these four shifts.
        /// </summary>
        internal static int GetColorA(UInt32 color) { return (int)((color >> 24) & 0xff); }

        internal static int GetColorR(UInt32 color) { return (int)((color >> 16) & 0xff); }

        internal static int GetColorG(UInt32 color) { return (int)((color >> 8) & 0xff); }

        internal static int GetColorB(UInt32 color) { return (int)((color >> 0) & 0xff); }

        /// <summary>
        /// Returns Color.Empty when the style is null, the entry is missing, or the entry is not a
        /// color; callers use Color.Empty as the "not found" signal.
        /// </summary>
        internal static Color GetColorFromStyle(IVisualizationStyle visualizationStyle, string canonicalName)
        {
            IVisualizationStyleEntry entry = null;

            if (visualizationStyle != null)
                visualizationStyle.TryGetEntry(canonicalName, out entry);

            // The type check comes before the cast, so a font entry stored under the same
            // canonical name cannot cause an invalid cast here.
            if (entry != null &&
                entry.Type == VisualizationStyleEntryType.Color)
                return (Color)entry.Value;

            return Color.Empty;
        }

        internal static Color GetColorFromStyle(IVisualizationStyle visualizationStyle, INamedStyleColor styleColor)
        {
            // Prefers the style's current color for the canonical name and falls back to the color
            // stored in styleColor when the style does not provide one.
            Color styleColorValue = GetColorFromStyle(visualizationStyle, styleColor.CanonicalName);

            if (styleColorValue != Color.Empty)
                return styleColorValue;

            return styleColor.OriginalColor;
        }

        internal static NamedStyleColor GetDefColorFromStyleDefinition(IVisualizationStyle visualizationStyle, string canonicalName, UInt32 defaultColot)
        {
            // The style color wins; only when it is missing is the packed default decoded into
            // ARGB. The result always carries canonicalName, so it stays tied to the style entry.
            Color hColorStyle = GetColorFromStyle(visualizationStyle, canonicalName);
            if (hColorStyle == Color.Empty)
            {
                hColorStyle = Color.FromArgb(GetColorA(defaultColot), GetColorR(defaultColot), GetColorG(defaultColot), GetColorB(defaultColot));
            }

            NamedStyleColor hStyleColor = new NamedStyleColor(hColorStyle, canonicalName);

            return hStyleColor;
        }

        internal static NamedFontDescription GetFontFromStyle(IVisualizationStyle visualizationStyle, string canonicalName)
        {
            IVisualizationStyleFont visuSFont = null;
            IVisualizationStyleEntry entry = null;
            NamedFontDescription hNamedFont = null;

            // A missing style or entry leaves entry null, so the code falls through to an empty
            // font description.
            if (visualizationStyle != null)
                visualizationStyle.TryGetEntry(canonicalName, out entry);

            if (entry != null &&
                entry.Type == VisualizationStyleEntryType.Font)
            {
                visuSFont = (IVisualizationStyleFont)entry.Value;
                // The description copies the name, style and size from the style font, together
                // with the entry's localized key, so it can be matched back to the style later.
                hNamedFont = new NamedFontDescription(canonicalName, entry.LocalizedKey, visuSFont.Name, visuSFont.Style, visuSFont.Size);
            }
            else
            {
                // A default description is returned rather than null, so callers never need a null
                // check.
                hNamedFont = new NamedFontDescription();
            }
            return hNamedFont;
        }


        /// <summary>
        /// A linear scan over five rows; the first match wins, and no match yields NoBackground.
        /// </summary>
        internal static EXYBackgroundTypeDisplay BgType_to_BgTypeDisplay(EXYBackgroundType eBg)
        {
            EXYBackgroundTypeDisplay eBgDisp = EXYBackgroundTypeDisplay.NoBackground;

            for (int i = 0; i < s_BgType.Length; i++)
            {
                if (s_BgType[i].eBg == eBg)
                {
                    eBgDisp = s_BgType[i].eBgDisp;
                    break;
                }
            }
            return eBgDisp;
        }

        /// <summary>
        /// The reverse of the scan above over the same rows, so an unknown display value converts
        /// to NoBackground.
        /// </summary>
        internal static EXYBackgroundType BgTypeDisplay_to_BgType(EXYBackgroundTypeDisplay eBg)
        {
            EXYBackgroundType eBgDisp = EXYBackgroundType.NoBackground;

            for (int i = 0; i < s_BgType.Length; i++)
            {
                if (s_BgType[i].eBgDisp == eBg)
                {
                    eBgDisp = s_BgType[i].eBg;
                    break;
                }
            }
            return eBgDisp;
        }

        /// <summary>
        /// Axis overload that scans s_BgAxType; there is no FromStyle row, so only the four listed
        /// values convert, and anything else becomes NoBackground.
        /// </summary>
        internal static EXYAxisBackgroundTypeDisplay BgType_to_BgTypeDisplay(EXYAxisBackgroundType eBg)
        {
            EXYAxisBackgroundTypeDisplay eBgDisp = EXYAxisBackgroundTypeDisplay.NoBackground;

            for (int i = 0; i < s_BgAxType.Length; i++)
            {
                if (s_BgAxType[i].eBg == eBg)
                {
                    eBgDisp = s_BgAxType[i].eBgDisp;
                    break;
                }
            }
            return eBgDisp;
        }

        /// <summary>
        /// Reverse of the axis scan; an unmatched display value becomes NoBackground.
        /// </summary>
        internal static EXYAxisBackgroundType BgTypeDisplay_to_BgType(EXYAxisBackgroundTypeDisplay eBg)
        {
            EXYAxisBackgroundType eBgDisp = EXYAxisBackgroundType.NoBackground;

            for (int i = 0; i < s_BgAxType.Length; i++)
            {
                if (s_BgAxType[i].eBgDisp == eBg)
                {
                    eBgDisp = s_BgAxType[i].eBg;
                    break;
                }
            }
            return eBgDisp;
        }

        /// <summary>
        /// Scans s_CvFillType; for example, Gradient maps to the display Gradient, and an unlisted
        /// value maps to NoBackground.
        /// </summary>
        internal static EXYCurveFillingTypeDisplay CvType_to_CvTypeDisplay(EXYCurveFillingType eCv)
        {
            EXYCurveFillingTypeDisplay eCvDisp = EXYCurveFillingTypeDisplay.NoBackground;

            for (int i = 0; i < s_CvFillType.Length; i++)
            {
                if (s_CvFillType[i].eCv == eCv)
                {
                    eCvDisp = s_CvFillType[i].eCvDisp;
                    break;
                }
            }
            return eCvDisp;
        }

        /// <summary>
        /// Reverse of the filling conversion; an unmatched display value becomes None.
        /// </summary>
        internal static EXYCurveFillingType CvTypeDisplay_to_CvType(EXYCurveFillingTypeDisplay eCv)
        {
            EXYCurveFillingType eCvFill = EXYCurveFillingType.None;

            for (int i = 0; i < s_CvFillType.Length; i++)
            {
                if (s_CvFillType[i].eCvDisp == eCv)
                {
                    eCvFill = s_CvFillType[i].eCv;
                    break;
                }
            }
            return eCvFill;
        }

        /// <summary>
        /// Succeeds only if every step works: a non-empty name, a precompile context for the
        /// application, expression info for the name within the visualization, an expression that
        /// is not a plain literal and has a known type, and a successful integer evaluation. Any
        /// failure returns false with value 0. variableName must not be null, because Length is
        /// read directly.
        /// </summary>
        internal static bool GetConstValue(string variableName, Guid guidApplication, Guid guidVisualization, out int value)
        {
            bool lReturn = false;
            value = 0;
            ISignature owningSignature = null;

            if (variableName.Length > 0)
            {
                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
                if (pcc != null)
                {
                    IExpressionInfo ei = pcc.GetExpressionInfo(guidVisualization, variableName);
                    // Literal expressions are rejected here, so a name that resolves straight to a
                    // literal gives false, not its value.
                    if (ei != null && ei.Expression != null && ei.Expression.IsLiteral == false && ei.Type != null)
                    {
                        // The owning signature reported by the evaluation is discarded; only the
                        // integer and the success flag reach the caller.
                        if (EvaluateExpression(variableName, pcc, ei.Expression, guidApplication, out value, out owningSignature) == true)
                        {
                            lReturn = true;
                        }
                    }
                }
            }
            return lReturn;
        }

        /// <summary>
        /// Evaluates expr to an integer constant inside a scope chosen by
        /// DetermineLanguageModelContext. Only signed or unsigned long literal kinds are accepted;
        /// other kinds, a null result, a failed GetInt or any exception all return false with value
        /// 0.
        /// </summary>
        internal static bool EvaluateExpression(string variableName, IPreCompileContext pcc, IExpression expr, Guid guidApplication, out int value, out ISignature owningSignature)
        {
            bool lReturn = false;
            value = 0;
            owningSignature = null;

            try
            {
                if (expr != null)
                {
                    IEvaluationContext ctx = DetermineLanguageModelContext(variableName, pcc, guidApplication);
                    if (ctx != null)
                    {
                        // When the evaluator also implements IConstantEvaluator2, the overload
                        // that reports the owning signature is used; otherwise owningSignature
                        // stays null.
                        IConstantEvaluator eval = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(ctx);
                        IConstantEvaluator2 eval2 = eval as IConstantEvaluator2;
                        ILiteralValue iLiteralValue = null;
                        if (eval2 != null)
                            iLiteralValue = eval2.Evaluate(expr, out owningSignature);
                        else
                            iLiteralValue = eval.Evaluate(expr);

                        if (iLiteralValue != null)
                        {
                            if (iLiteralValue.KindOf == KindOfLiteral.SignedLong ||
                                iLiteralValue.KindOf == KindOfLiteral.UnsignedLong)
                            {
                                // GetInt can fail even for a long kind, for example when the value
                                // does not fit in an int; value is then reset to 0 so no partial
                                // result leaks out.
                                if (iLiteralValue.GetInt(out value) == false)
                                {
                                    value = 0;
                                }
                                else
                                {
                                    lReturn = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                value = 0;
            }

            return lReturn;
        }

        /// <summary>
        /// Starts with a context scoped to pcc.ApplicationGuid. When a variable name is given and
        /// its declaring signature is found, the context is rebuilt for that signature, so
        /// identifiers are resolved where the variable is declared. pcc must not be null.
        /// </summary>
        internal static IEvaluationContext DetermineLanguageModelContext(string variableName, IPreCompileContext pcc, Guid guidApplication)
        {
            IEvaluationContext ctx = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(guidApplication, pcc.ApplicationGuid);
            if (string.IsNullOrEmpty(variableName) == false)
            {
                Guid g = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(ctx, variableName);
                // Guid.Empty means no declaring signature was found, and the application-level
                // context is kept.
                if (g != Guid.Empty)
                {
                    ctx = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(guidApplication, g);
                }
            }
            return ctx;
        }


    }
}
