/*
 * Builds a PlotAxisConfig and an AxisViewSettings from an axis's stored settings. CnvtAxisSettings
 * copies the label, description and font. It resolves the axis and grid colours, letting style
 * colours from optional newer settings interfaces replace the plain ones. It then builds the major
 * and minor scales through CreateAxisScaleConfig and attaches tick grow factors, shrink divisors
 * and a value formatter chosen by axis type and the microseconds flag. CreateViewSettings copies
 * only the mode and value limits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualStyles;
using System.Drawing;

using _3S.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
	// The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
	using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

	internal static partial class CnfH
	{
		public static PlotAxisConfig CnvtAxisSettings(
			IAxisSettings ac,
			PlotAxisConfig.EType type,
			object tag,
			bool bMicroSeconds,
            IVisualizationStyle visualizationStyle,
            ICollection<IVisualizationStyleEntry> styleColors
		) {
            // Hard cast: ac must implement IAxisSettings2 or an InvalidCastException is thrown,
            // while IAxisSettings3 and IAxisSettings4 below are optional.
            IAxisSettings2 ac2 = (IAxisSettings2)ac;

			PlotAxisConfig res = new PlotAxisConfig(type) {
				bDrawDescription = ac.DrawDescription,
				bLabelMajorTickMarks = true,
				colLabel = ac.Color,
                // Fixed distance
				dTickMarkBaseDistance = 1.0,
                dTickMarkFixedDistance = ac2.TickMarkFixedDistance,
                iTickMarkFixedSubdivisions = ac2.TickMarkFixedSubdivisions,
				stDescription = ac.Description,
			};

            // Font style flags come only from IFontDesc2; any other font gets no flags (0).
            FontStyleFlags fontFlags = 0;
            IFontDesc2 ifd2 = ac.Font as IFontDesc2;
            if (ifd2 != null)
            {
                 fontFlags = (FontStyleFlags)(ushort)ifd2.Flags;
            }
            res.fntLabel = new FontConfig(ac.Font.Name, ac.Font.Size, fontFlags);

            Color gridColor = ac.GridColor;
            IAxisSettings3 ac3 = ac as IAxisSettings3;
            // A non-null style colour replaces GridColor, and the plain ARGB value is still passed
            // to DeriveEffectiveStyleColor along with it.
            if (ac3 != null && ac3.GridStyleColor != null)
            {
                gridColor = Utils.DeriveEffectiveStyleColor(visualizationStyle, styleColors, ac3.GridStyleColor, ac.GridColor.ToArgb());
            }

            Color axiscolor = ac.Color;
            IAxisSettings4 ac4 = ac as IAxisSettings4;
            if (ac4 != null && ac4.AxisStyleColor != null)
            {
                axiscolor = Utils.DeriveEffectiveStyleColor(visualizationStyle, styleColors, ac4.AxisStyleColor, ac.Color.ToArgb());
            }

            res.sclMajor = CreateAxisScaleConfig(
                axiscolor,
                8.0, ac.DrawGrid, gridColor
            );

			// The minor grid colour is derived from the resolved gridColor, so a style colour also
			// changes the minor grid. Both scales share the axis pen colour and the DrawGrid flag,
			// and differ only in tick length (8.0 major, 5.0 minor).
			res.sclMinor = CreateAxisScaleConfig(
				axiscolor,
				5.0, ac.DrawGrid, APEnvironment.TraceConfigurationUtilities.ChangeLuminance(gridColor, 3.0)
			);

			res.eTickMarkGrowFactors = GetDefaultTickGrowFactors(type, bMicroSeconds);
			res.eTickMarkShrinkDivisors = GetDefaultTickShrinkDivisors();

			res.tValueToStr = GetValueToStr(type, bMicroSeconds);

			res.tag = tag;
			return res;
		}

		static AxisScaleConfig CreateAxisScaleConfig(Color col, double dTickMarkLength, bool bGrid, Color colGrid)
		{
			return new AxisScaleConfig() {
				pen = new PenConfig(col, EDashing.None),
				dTickMarkLength = dTickMarkLength,
				bGrid = bGrid,
				penGrid = new PenConfig(colGrid, EDashing.Small),
			};
		}


		static IEnumerable<uint> GetDefaultTickGrowFactors(PlotAxisConfig.EType type, bool bMicroSeconds)
		{
			// create the appropriate tick scale enumerator for the type

			switch (type) {
				case PlotAxisConfig.EType.Time: {
					IEnumerable<uint> s_fsm   = Fun.Tuple <uint> ( 5,  2,  5,  2,  5, 2 ); // *5 *2 *5 *2 *5 *2
					IEnumerable<uint> s_fmsl  = Fun.Tuple <uint> (10,  3,  2, 10,  3, 2 ); // *10 *3 *2 *10 *3 *2
					IEnumerable<uint> s_fssl  = Fun.Tuple <uint> ( 6,  2,  2            ); // *6 *2 *2

					// The groups' steps multiply out to 5·2·5·2·5·2 = 1000, 10·3·2·10·3·2 = 3600
					// and 6·2·2 = 24. With microseconds, s_fsm appears twice, giving a further
					// factor of 1000 ahead of the same tail, which ends in repeating 5, 2 steps.
					if (bMicroSeconds) {
						return Fun.Join <uint> ( s_fsm, s_fsm, s_fmsl, s_fssl, FPlot.Util.CyclicEnum(new uint[] { 5, 2 }) );
					} else {
						return Fun.Join <uint> ( s_fsm,        s_fmsl, s_fssl, FPlot.Util.CyclicEnum(new uint[] { 5, 2 }) );
					}
				}
				
				case PlotAxisConfig.EType.Val: {
					return FPlot.Util.CyclicEnum(new uint[] { 2, 5 });
				}
				
				// Any type other than Time or Val fails only in debug builds; release builds get
				// null grow factors.
				default: Debug.Fail("Internal error"); return null;
			}
		}

		static IEnumerable<uint> GetDefaultTickShrinkDivisors()
		{
			return FPlot.Util.CyclicEnum(new uint[] { 2, 5 });
		}

		public static AxisViewSettings CreateViewSettings(IAxisSettings ac)
		{
			return new AxisViewSettings(ac.Mode, ac.MinVal, ac.MaxVal, ac.Range);
		}
	}
}
