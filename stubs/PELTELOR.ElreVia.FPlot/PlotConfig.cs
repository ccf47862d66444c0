// Stand-in for the configuration types of the plot control library (PELTELOR.ElreVia.FPlot), which no part holds; only
// the members the trace appearance dialog (663: CnfH, FixedScaler, AppearanceSettingsDialog) uses. They hold the values.
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>A closed range of axis values.</summary>
    public struct Interval
    {
        public Interval(double dMin, double dMax)
        {
            Min = dMin;
            Max = dMax;
        }

        public double Min { get; }

        public double Max { get; }

        /// <summary>The unit range 0..1.</summary>
        public static Interval Identity()
        {
            return new Interval(0, 1);
        }
    }

    /// <summary>The font flags of an axis label (the trace fonts' bits).</summary>
    [System.Flags]
    public enum FontStyleFlags : uint
    {
        Regular = 0,
        Italic = 1,
        Bold = 2,
        Underline = 4,
        Strikeout = 8
    }

    public enum EDashing
    {
        None,
        Small
    }

    public sealed class FontConfig
    {
        public FontConfig(string stName, float fSize, FontStyleFlags flags)
        {
            Name = stName;
            Size = fSize;
            Flags = flags;
        }

        public string Name { get; }

        public float Size { get; }

        public FontStyleFlags Flags { get; }
    }

    public sealed class PenConfig
    {
        public PenConfig(Color color, EDashing dashing)
        {
            Color = color;
            Dashing = dashing;
        }

        public Color Color { get; }

        public EDashing Dashing { get; }
    }

    /// <summary>The look of an axis' major or minor scale: tick marks and grid lines.</summary>
    public sealed class AxisScaleConfig
    {
        public PenConfig pen;
        public double dTickMarkLength;
        public bool bGrid;
        public PenConfig penGrid;
    }

    /// <summary>Formats an axis value; the tick distance gives the precision.</summary>
    public delegate string ValueToStr(double dValue, double dTickDistance);

    public sealed class PlotAxisConfig
    {
        /// <summary>The axis kind: time (x) or value (y) axis.</summary>
        public enum EType
        {
            Time,
            Val,
            TimeAxis = Time,
            XMajor = Time,
            YMajor = Val
        }

        public PlotAxisConfig(EType type)
        {
            Type = type;
        }

        public EType Type { get; }

        public bool bDrawDescription;
        public bool bLabelMajorTickMarks;
        public Color colLabel;
        public double dTickMarkBaseDistance;
        public double dTickMarkFixedDistance;
        public int iTickMarkFixedSubdivisions;
        public string stDescription;
        public FontConfig fntLabel;
        public AxisScaleConfig sclMajor;
        public AxisScaleConfig sclMinor;
        public IEnumerable<uint> eTickMarkGrowFactors;
        public IEnumerable<uint> eTickMarkShrinkDivisors;
        public ValueToStr tValueToStr;
        public object tag;
    }

    public sealed class PlotDiagramConfig
    {
        public PlotDiagramConfig(Color colBackground, Color colPlotArea)
        {
            ColBackground = colBackground;
            ColPlotArea = colPlotArea;
        }

        public Color ColBackground { get; }

        public Color ColPlotArea { get; }
    }

    public static class Util
    {
        /// <summary>The items again and again, without end.</summary>
        public static IEnumerable<T> CyclicEnum<T>(T[] items)
        {
            while (items.Length > 0)
            {
                foreach (T item in items)
                    yield return item;
            }
        }
    }
}
