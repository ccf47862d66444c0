// The hash table helpers of the old trace configuration, which the trace object's legacy
// conversion (Legacy.cs) names in this namespace; no part declares them. The keys are those of the
// plotting component (383), which reads and writes such tables: plot 0, axis system 0, the time
// axis as its X axis and the common Y axis as its Y axis.
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia._PlotLib;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.TraceConfigInterface
{
    /// <summary>The keys of one axis (the X or the Y axis of the axis system) in a plotting table.</summary>
    internal class AxisHashKeys
    {
        public string ForceFrontiers;
        public string VirtualFrontierMin;
        public string VirtualFrontierMax;
        public string AxisPosition;
        public string AxisDirection;
        public string PenColor;
        public string LegendText;
        public string LegendStyle;
        public string LegendFontSize;
        public string LegendFontName;
        public string NumSubDivisions;

        // The subdivision keys are followed by the subdivision's index.
        public string SubDivisionColor;
        public string SubDivisionSize;
        public string SubDivisionFontName;
        public string SubDivisionFontSize;
        public string SubDivisionGridPaint;
        public string SubDivisionGridColor;
    }

    /// <summary>Reads and writes the values of a plotting table.</summary>
    internal static class HH
    {
        private const string AXIS = " 0 0";

        public static AxisHashKeys GetAxisHashKeys(bool bIsTimeAxis)
        {
            string stXY = bIsTimeAxis ? "X" : "Y";
            return new AxisHashKeys
            {
                ForceFrontiers = "Axis AutoScale" + AXIS,
                VirtualFrontierMin = (bIsTimeAxis ? "Axis VirutalFrontier Left" : "Axis VirutalFrontier Top") + AXIS,
                VirtualFrontierMax = (bIsTimeAxis ? "Axis VirutalFrontier Right" : "Axis VirutalFrontier Bottom") + AXIS,
                AxisPosition = "Axis AxisPosition " + stXY + AXIS,
                AxisDirection = "Axis AxisDirection " + stXY + AXIS,
                PenColor = "Axis Pen Color" + AXIS,
                LegendText = "Axis Legend" + stXY + " Text" + AXIS,
                LegendStyle = "Axis Legend" + stXY + " Style" + AXIS,
                LegendFontSize = "Axis Legend" + stXY + " Font Size" + AXIS,
                LegendFontName = "Axis Legend" + stXY + " Font Name" + AXIS,
                NumSubDivisions = "Axis " + stXY + " SubDivision Number" + AXIS,
                SubDivisionColor = "Axis SubDivision Pen Color" + AXIS + " ",
                SubDivisionSize = "Axis SubDivision Size" + AXIS + " ",
                SubDivisionFontName = "Axis SubDivision Label Font Name" + AXIS + " ",
                SubDivisionFontSize = "Axis SubDivision Label Font Size" + AXIS + " ",
                SubDivisionGridPaint = "Axis Grid Paint" + AXIS + " ",
                SubDivisionGridColor = "Axis SubDivision Grid Pen Color" + AXIS + " "
            };
        }

        /// <summary>The plotting component numbers the X axis' subdivisions 1, 3, ... and the Y axis' 0, 2, ...</summary>
        public static int GetMinorScaleIndex(bool bIsTimeAxis)
        {
            return bIsTimeAxis ? 1 : 0;
        }

        public static int GetMajorScaleIndex(bool bIsTimeAxis)
        {
            return bIsTimeAxis ? 3 : 2;
        }

        /// <summary>One flag of the plotting component for the modes of both axes.</summary>
        public static int MakeFrontierModeFlag(EAxisScaleMode timeMode, EAxisScaleMode yMode)
        {
            int nFlag = PlotLib.PLFF_CLOSE;
            if (timeMode == EAxisScaleMode.Automatic)
                nFlag |= PlotLib.PLFF_XAUTO;
            else if (timeMode == EAxisScaleMode.FixedSize)
                nFlag |= PlotLib.PLFF_XOFFSET;
            if (yMode == EAxisScaleMode.Automatic)
                nFlag |= PlotLib.PLFF_YAUTO;
            else if (yMode == EAxisScaleMode.FixedSize)
                nFlag |= PlotLib.PLFF_YOFFSET;
            return nFlag;
        }

        public static EAxisScaleMode GetFronierModeX(int nFlag)
        {
            return GetFrontierMode(nFlag, PlotLib.PLFF_XAUTO, PlotLib.PLFF_XOFFSET);
        }

        public static EAxisScaleMode GetFronierModeY(int nFlag)
        {
            return GetFrontierMode(nFlag, PlotLib.PLFF_YAUTO, PlotLib.PLFF_YOFFSET);
        }

        /// <summary>An open axis system scales both axes automatically.</summary>
        private static EAxisScaleMode GetFrontierMode(int nFlag, int nAuto, int nOffset)
        {
            if ((nFlag & (PlotLib.PLFF_OPEN | nAuto)) != 0)
                return EAxisScaleMode.Automatic;
            if ((nFlag & nOffset) != 0)
                return EAxisScaleMode.FixedSize;
            return EAxisScaleMode.Manual;
        }

        public static int GetOpt(Hashtable ht, string stKey, int nDefault)
        {
            return ht.Contains(stKey) ? (int)ht[stKey] : nDefault;
        }

        /// <summary>Colours are stored as ARGB numbers.</summary>
        public static Color GetCol(Hashtable ht, string stKey)
        {
            return Color.FromArgb((int)ht[stKey]);
        }

        public static Color GetColOpt(Hashtable ht, string stKey, Color colDefault)
        {
            return ht.Contains(stKey) ? GetCol(ht, stKey) : colDefault;
        }
    }
}
