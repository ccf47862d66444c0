/*
 * Sorts chart property objects by NodeIndex for IComparer-based sorts. The constructor flag picks
 * whether both arguments are treated as curve properties or as axis properties. Pairs that are not
 * both of the chosen kind compare as equal.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    #region CompareNodes

    public class CompareNodes : IComparer
    {
        /// <summary>
        /// True compares IXYChartPropertiesCurve objects; false compares IXYChartPropertiesAxis
        /// objects.
        /// </summary>
        private bool _curve;

        public CompareNodes(bool curve)
        {
            _curve = curve;
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            // zwei Kurven-Porperties?
            if (_curve == true)
            {
                // The sign comes from the NodeIndex difference: indices 5 and 2 give 3, so the
                // node with index 2 sorts first.
                if ((x is IXYChartPropertiesCurve) && (y is IXYChartPropertiesCurve))
                    return (((IXYChartPropertiesCurve)x).NodeIndex - ((IXYChartPropertiesCurve)y).NodeIndex);
            }
            else
            {
                if ((x is IXYChartPropertiesAxis) && (y is IXYChartPropertiesAxis))
                    return (((IXYChartPropertiesAxis)x).NodeIndex - ((IXYChartPropertiesAxis)y).NodeIndex);
            }
            // keine wirklichen Properties
            return 0;
        }

        #endregion
    }

    #endregion
}
