using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart
{
    /// <summary>Class holding all XYChart-specific descriptions for the axes</summary>
    public class XYChartAxis
    {
        /// <summary>Getter and Setter access methods for the level 1 axes struct</summary>
        public IXYChartVisuStructAxis StruAxis
        {
            get
            {
                return _struAxis;
            }
            set
            {
                _struAxis = value;
            }
        }

        /// <summary>Helper member for the variables font</summary>
        public IXYChartFont Font { get => _font; set => _font = value; }

        /// <summary>Add a new level line into the axes</summary>
        public void AddLvl(IXYChartVisuStructLevelLine lvLine)
        {
            _lvLine.Add(lvLine);
        }

        /// <summary>Add a new level line font into the axes</summary>
        public void AddLvlFont(IXYChartFont lvLineFont)
        {
            _lvLineFont.Add(lvLineFont);
        }

        /// <summary>Get a line level structure</summary>
        public IXYChartVisuStructLevelLine GetLineLevelStruct(int iWhich)
        {
            IXYChartVisuStructLevelLine pLAxis = null;
            // An index outside the stored range gives null instead of an exception, including when
            // no level line has been added.
            if ((iWhich >= 0) && (iWhich < _lvLine.Count))
            {
                // The cast is needed because ArrayList stores object; AddLvl only adds this type,
                // so it succeeds.
                pLAxis = (IXYChartVisuStructLevelLine)_lvLine[iWhich];
            }

            return pLAxis;
        }

        /// <summary>Get a line level font</summary>
        public IXYChartFont GetLineLevelFont(int iWhich)
        {
            IXYChartFont pLAFont = null;
            // Level line fonts are kept in a separate list, so the same index matches a line and
            // its font only when AddLvl and AddLvlFont were called in the same order.
            if ((iWhich >= 0) && (iWhich < _lvLineFont.Count))
            {
                // An out-of-range index returns null, just as GetLineLevelStruct does.
                pLAFont = (IXYChartFont)_lvLineFont[iWhich];
            }

            return pLAFont;
        }

        /// <summary>Store all axis level properties as classes</summary>
        private System.Collections.ArrayList _lvLine = new ArrayList();

        /// <summary>Store all font relations as classes as well</summary>
        private System.Collections.ArrayList _lvLineFont = new ArrayList();

        private IXYChartVisuStructAxis _struAxis;

        private IXYChartFont _font;
    }
}
