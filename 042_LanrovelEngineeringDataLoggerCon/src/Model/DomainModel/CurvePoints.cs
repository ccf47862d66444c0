namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;

    /// <summary>
    /// CurvePoints class.
    /// </summary>
    public class CurvePoints
    {
        /// <summary>
        /// Collection of curve points.
        /// </summary>
        private Collection<CurvePoint> curvePoints;

        /// <summary>
        /// Gets Maximum Value.
        /// </summary>
        private object maxCurveYValue;

        /// <summary>
        /// Gets Minimum Value.
        /// </summary>
        private object minCurveYValue;

        /// <summary>
        /// Instance of variable data type.
        /// </summary>
        private Type variableDataType;

        /// <summary>
        /// Gets or sets the collection of curve points.
        /// </summary>
        public Collection<CurvePoint> CurvePoint { get { return this.curvePoints; } set { this.curvePoints = value; } }

        /// <summary>
        /// Initializes a new instance of the CurvePoints class.
        /// </summary>
        /// <param name="varDataType">data type of varaible.</param>
        public CurvePoints(Type varDataType)
        {
            // The min and max start as null, which marks that no point has been added yet. The
            // first AddCurvePoint then seeds both from the same value.
            this.variableDataType = varDataType;
            this.curvePoints = new Collection<CurvePoint>();
            this.maxCurveYValue = null;
            this.minCurveYValue = null;
        }

        /// <summary>
        /// Gets number of curve point.
        /// </summary>
        public int Count { get { return this.curvePoints.Count; } }

        /// <summary>
        /// Gets the curve point at specific index.
        /// </summary>
        /// <param name="index">Index of the curve point.</param>
        /// <returns>Curve Point object.</returns>
        public CurvePoint this[int index]
        {
            get
            {
                // Only the upper bound is checked, so an index past the end returns null. A
                // negative index still reaches the collection and throws
                // ArgumentOutOfRangeException.
                if (index > this.curvePoints.Count - 1)
                {
                    return null;
                }

                return this.curvePoints[index];
            }
        }

        /// <summary>
        /// Gets value of MinimumCurveYValue.
        /// </summary>
        public object MinimumCurveYValue { get { return this.minCurveYValue; } }

        /// <summary>
        /// Gets value of MaximumCurveYValue.
        /// </summary>
        public object MaximumCurveYValue { get { return this.maxCurveYValue; } }

        /// <summary>
        /// Adds a new curve point to collection.
        /// </summary>
        /// <param name="curvePoint">Curve point.</param>
        public void AddCurvePoint(CurvePoint curvePoint)
        {
            this.curvePoints.Add(curvePoint);
            // Convert.ChangeType with the invariant culture throws when ValueY cannot be converted
            // to the data type, for example a null Y when the type is a value type. The point has
            // already been added by then, so the list keeps it even though the min and max were
            // not updated.
            object curveYValue = Convert.ChangeType(curvePoint.ValueY, this.variableDataType, CultureInfo.InvariantCulture);
            if (this.maxCurveYValue == null || this.minCurveYValue == null)
            {
                this.maxCurveYValue = curveYValue;
                this.minCurveYValue = curveYValue;
            }
            else
            {
                // The converted value must implement IComparable. The numeric types and string do;
                // any other type throws InvalidCastException here.
                IComparable comparableValue = (IComparable)curveYValue;
                // Only strict comparisons are used. An equal value changes neither bound. For
                // example, adding 3, 7 and then 5 gives a minimum of 3 and a maximum of 7.
                if (((IComparable)this.maxCurveYValue).CompareTo(comparableValue) < 0)
                {
                    this.maxCurveYValue = curveYValue;
                }

                if (((IComparable)this.minCurveYValue).CompareTo(comparableValue) > 0)
                {
                    this.minCurveYValue = curveYValue;
                }
            }
        }

        /// <summary>
        /// Clears all the curve point.
        /// </summary>
        public void Clear()
        {
            // The points are removed and MinimumCurveYValue and MaximumCurveYValue are reset, so
            // the next point seeds both again.
            this.curvePoints.Clear();
            this.maxCurveYValue = null;
            this.minCurveYValue = null;
        }
    }
}
