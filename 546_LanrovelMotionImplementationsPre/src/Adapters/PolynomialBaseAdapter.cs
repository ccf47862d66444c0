using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Contracts.Model.Functions;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// Adapts one polynomial function for the presenter. It implements several condition interfaces
    /// so that SegmentAdapter can cast a single component adapter to whichever start or end
    /// condition it needs.
    /// </summary>
    public class PolynomialBaseAdapter
		: DiscreteObjectAdapter,
            IPolynomialBaseAdapter,
            ICoefficientAdapter,
            IControlPointsAdapter,
            AccelerationStartAdapter,
            AccelerationEndAdapter,
            IAspectRatioAdapter2,
            IJerkEndConditionForAdapter
	{
		#region Private Members 

		/// <summary>
		/// polynomial function 
		/// </summary>
        private readonly IPolynomialFunction mPolynomialFunction;
        
		#endregion

		#region Construction 
		/// <summary>
		/// Constructor.
		/// </summary>
        /// <param name="polynomialFunction">polynomial function</param>
        /// <param name="hMeasureSystemObjectAdapter">the measure system for the horizontal axis of an OutputModel contains the current polynomial base.</param>
        /// <param name="vMeasureSystemObjectAdapter">the measure system for the vertical axis of an OutputModel contains the current polynomial base.</param>
        public PolynomialBaseAdapter(IPolynomialFunction polynomialFunction, MeasureSystemObjectAdapter hMeasureSystemObjectAdapter, MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
				: base(polynomialFunction, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
		{
			// Kept as the typed function so the polynomial members can be read directly without
			// casting what the base class holds.
			mPolynomialFunction = polynomialFunction;
		}
		#endregion

		#region Interface IPolynomialBaseAdapter

        /// <summary>
        /// Gets the coefficient values of this polynomial base.
        /// </summary>
        public ReadOnlyCollection<INumber> Coefficients
        {
            get 
            { 
                // The collection is read-only to callers, but its contents follow the function, so
                // a later read can show different coefficients.
                return mPolynomialFunction.Coefficients; 
            }
        }

        /// <summary>
        /// Gets the velocity start condition of the adapted polynomial base.
        /// </summary>
        public INumber VelocityStartCondition
        {
            get { return mPolynomialFunction.VelocityStartCondition; }
        }

        /// <summary>
        /// Gets the Read only state for velocity start condition.
        /// </summary>
        public bool IsVelocityStartConditionReadOnly
        {
            // The read-only flag is the inverse of the function's adjustable flag. Every
            // Is...ReadOnly property below follows the same rule.
            get { return mPolynomialFunction.IsVelocityStartConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the velocity end condition of the adapted polynomial base.
        /// </summary>
        public INumber VelocityEndCondition
        {
            get { return mPolynomialFunction.VelocityEndCondition; }
        }

        /// <summary>
        /// Gets the Read only state for velocity end condition.
        /// </summary>
        public bool IsVelocityEndConditionReadOnly
        {
            get { return mPolynomialFunction.IsVelocityEndConditionAdjustable == false; }
        }


        /// <summary>
        /// Gets the acceleration start condition of the adapted polynomial base.
        /// </summary>
        public INumber AccelerationStartCondition
        {
            get { return mPolynomialFunction.AccelerationStartCondition; }
        }

        /// <summary>
        /// Gets the Read only state for acceleration start condition.
        /// </summary>
        public bool IsAccelerationStartConditionReadOnly
        {
            // SegmentAdapter reads this through the AccelerationStartAdapter interface for the
            // left edge of a segment.
            get { return mPolynomialFunction.IsAccelerationStartConditionAdjustable == false; }

        }

        /// <summary>
        /// Gets the acceleration end condition of the adapted polynomial base.
        /// </summary>
        public INumber AccelerationEndCondition
        {
            get { return mPolynomialFunction.AccelerationEndCondition; }
        }

        /// <summary>
        /// Gets the Read only state for acceleration end condition.
        /// </summary>
        public bool IsAccelerationEndConditionReadOnly
        {
            // SegmentAdapter reads this through the AccelerationEndAdapter interface, for the
            // right edge of a segment or for the left edge of its right neighbour.
            get { return mPolynomialFunction.IsAccelerationEndConditionAdjustable == false; }

        }

        /// <summary>
        /// Gets the jerk start condition of the adapted polynomial base.
        /// </summary>
        public INumber JerkStartCondition
        {
            get { return mPolynomialFunction.JerkStartCondition; }
        }

        /// <summary>
        /// Gets the read only state for jerk start condition.
        /// </summary>
        public bool IsJerkStartConditionReadOnly
        {
            // SegmentAdapter reads this through IAspectRatioAdapter2 when deciding whether a jerk
            // edge value may be edited.
            get { return mPolynomialFunction.IsJerkStartConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the jerk end condition of the adapted polynomial base.
        /// </summary>
        public INumber JerkEndCondition
        {
            get { return mPolynomialFunction.JerkEndCondition; }
        }

        /// <summary>
        /// Gets the read only state for jerk end condition.
        /// </summary>
        public bool IsJerkEndConditionReadOnly
        {
            // SegmentAdapter reads this through IJerkEndConditionForAdapter when deciding whether
            // a jerk edge value may be edited.
            get { return mPolynomialFunction.IsJerkEndConditionAdjustable == false; }
        }



        /// <summary>
        /// Provides a human readable representation of an instance of this polynomial base.
        /// </summary>
        /// <returns>The string with the representation.</returns>
        public override string ToString()
        {
            // Delegates to the function, so the text shown matches what the model itself reports.
            return mPolynomialFunction.ToString(); 
        }

        /// <summary>
        /// Determines if the control point with the given index is the start or the end control point.
        /// </summary>
        /// <param name="controlPointIndex"></param>
        /// <returns>true if this is the start or the end point</returns>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // With exactly four control points every index counts as an edge, so this returns true
            // even for indices 1 and 2.
            if (ControlPoints.Count == 4) // cubic
            {
                return true;
            }

            if (ControlPoints.Count > 4) //  Higher polynomial 
            {
                // With more than four points, only the first and last index are edges. For
                // example, with 6 points, indices 1 to 4 return false.
                if (controlPointIndex > 0 && controlPointIndex < (ControlPoints.Count - 1))
                {
                    return false;
                }

                return true;
            }

            // Fewer than four points, or any index outside the range, is treated as an edge.
            return true;
        }

        /// <summary>
        /// To get the displacement control points. Displacement control points are all possible control points that
        /// determines the graph. They are mainly used to normalize the curve for the function value calculation.
        /// </summary>
        /// <param name="referencePosition">the start position for calculating the new position.</param>
        /// <param name="xDistance">distance to the reference position in X direction.</param>
        /// <param name="yDistance">distance to the reference position in Y direction.</param>
        /// <returns>to get a control point coordinate for the polynomial.</returns>
        public IPoint GetDisplacementControlPointLocation( IPoint referencePosition, INumber xDistance, INumber yDistance)
        {
            // The X coordinate is the reference X shifted by xDistance.
            var xPosition = referencePosition.X.Add(xDistance);

            // The curve's value (derivative order 0) at the shifted X is used as the base for Y,
            // so the point sits on the graph before the offset.
            var yPosition = mPolynomialFunction.Evaluate( 0, xPosition);

            // Example: if the function gives 3 at the new X and yDistance is 0.5, the point's Y is
            // 3.5.
            yPosition = yPosition.Add(yDistance);

            IPoint displacementPosition = new Point2D( xPosition, yPosition);

            return displacementPosition;
        }
		#endregion
	}
}
