/*
 * Models a normalized motion curve on [0,1] as a piecewise linear interpolation through control
 * points, and estimates its higher derivatives numerically. Assigning Points sets the grid size to
 * the point count and resamples the curve onto an evenly spaced grid. Assigning NumberFactory does
 * the same with three default points. Evaluate reads the control points for degree 0. For degrees
 * 1 to 3 it takes finite differences over the resampled grid, unless the grid entries carry their
 * own derivative annotations. The condition properties and Minimum/Maximum are each computed
 * through Evaluate or the control points, and the condition setters ignore assigned values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;


namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions
{
    /// <summary>
    /// Points must be assigned, usually through NumberFactory, before Evaluate or any condition
    /// property is read, because the control points and the grid start out null.
    /// </summary>
    public class NormedInterpolationFunction : INormedInterpolationFunction, INormedFunction, IBoundedFunction, IAccelerationConditions, IEndCondition, IExtremumPointLister, AccelerationStartConditionFunction, IAccelerationConditions2, IJerkConditions, IDegreeBounds, IConditionAdjustability
    {
        /// <summary>
        /// Number of intervals in the resampled grid. The Points setter overwrites this initial
        /// value with the control point count, so the three default points give a grid at x = 0,
        /// 1/3, 2/3 and 1.
        /// </summary>
        private int steps = 23;
        private INumberSet numberFactory;
        /// <summary>
        /// Control points, read in order. Degree-0 evaluation closes its interval at the first
        /// point whose X is not below the argument, so the points are expected in ascending X.
        /// </summary>
        private ReadOnlyCollection<ExtremumPoint> pointsReadOnly;
        /// <summary>
        /// The interpolated curve sampled at i/steps for i = 0 to steps. It holds steps + 1
        /// entries, so round(point * steps) is a valid index for any point in [0,1].
        /// </summary>
        private ReadOnlyCollection<ExtremumPoint> polynomReadOnly;

        public INumberSet NumberFactory
        {
            get
            {
                return numberFactory;
            }
            set
            {
                numberFactory = value;
                // A non-null factory installs the straight line (0,0), (1/3,1/3), (1,1) through
                // Points, which also rebuilds the grid. A null factory passes null to Points,
                // whose setter throws ArgumentNullException after this field has already been
                // cleared.
                if (numberFactory != null)
                {
                    INumber zero = numberFactory.CreateNumber(NumberKind.Zero);
                    INumber one = numberFactory.CreateNumber(NumberKind.One);
                    INumber third = one.Div(3);
                    var defaultPoints = new List<ExtremumPoint>()
                    {
                        new ExtremumPoint2(zero, zero),
                        new ExtremumPoint2(third, third),
                        new ExtremumPoint2(one, one)
                    };
                    Points = new ReadOnlyCollection<ExtremumPoint>(defaultPoints);
                    return;
                }
                Points = null;
            }
        }

        /// <summary>
        /// Returns the curve value or a numeric derivative at point, which must lie in [0,1].
        /// Degree 2 yields a third difference and degree 3 a second difference, so the jerk
        /// conditions call degree 2 and the acceleration conditions call degree 3. Any other degree
        /// returns zero, and so does degree 0 when no interval is found.
        /// </summary>
        public INumber Evaluate(byte degree, INumber point)
        {
            if (point.IsLessThan(0) || point.IsGreaterThan(1))
            {
                throw new ArgumentOutOfRangeException(nameof(point), point, nameof(point) + " not in defined Boundaries");
            }

            if (degree == 0)
            {
                using (var pts = Points.GetEnumerator())
                {
                    if (pts.MoveNext())
                    {
                        ExtremumPoint last = pts.Current;
                        // Walks consecutive pairs: last advances while point lies beyond p.X, and
                        // the first p at or past point closes the interval. With the default
                        // points and point 0.5, last moves to (1/3,1/3), then p = (1,1) gives
                        // slope 1 and (0.5 - 1/3) * 1 + 1/3 = 0.5. A single point, or a point
                        // beyond the last X, returns nothing here.
                        while (pts.MoveNext())
                        {
                            ExtremumPoint p = pts.Current;
                            if (p != null && point.IsGreaterThan(p.X))
                                last = p;
                            else
                            {
                                INumber linear = p.Y.Sub(last.Y).Div(p.X.Sub(last.X));
                                return point.Sub(last.X).Mul(linear).Add(last.Y);
                            }
                        }
                    }
                }
            }
            if (degree == 1)
            {
                // Maps point to the nearest grid index; low is the previous sample, so this is a
                // backward difference. At the left edge it switches to the forward pair 0 and 1.
                // With steps 3 and point 0.6, 1.8 rounds to 2, so grid entries 1 and 2 are used.
                var index = MathHelper.Round(point.Mul(steps)).ToInt32();
                var low = index - 1;

                if ((low < 0) || (index < 0))
                {
                    index = 1;
                    low = 0;
                }
                ExtremumPoint lowPoint = polynomReadOnly[low];

                ExtremumPoint highPoint = polynomReadOnly[index];

                
                INumber scalingFactor = NumberFactory.CreateNumber(NumberKind.One).Div(steps);
                
                // When both grid entries carry a first-order annotation V, the result interpolates
                // V linearly between them at point instead of differencing Y.
                IDifferentiable2Order low2 = lowPoint as IDifferentiable2Order;
                if (low2 != null)
                {
                    IDifferentiable2Order high2 = highPoint as IDifferentiable2Order;
                    if (high2 != null)
                    {
                        INumber slope = high2.V.Sub(low2.V).Div(((ExtremumPoint)high2).X.Sub(((ExtremumPoint)low2).X));

                        return point.Sub(((ExtremumPoint)low2).X).Mul(slope).Add(low2.V);
                    }

                }
                // Plain difference quotient, ΔY divided by 1/steps. On the default grid, entries 1
                // and 2 hold Y = 1/3 and 2/3, giving (1/3) / (1/3) = 1.
                INumber number = highPoint.Y.Sub(lowPoint.Y).Div(scalingFactor);
                return number;
            }
            // Finite difference over samples six grid steps apart, so h = 6/steps. The numerator
            // combines four samples with weights 1, -3, 3, -1 and is divided by h cubed.
            if (degree == 2)
            {
                // upper and lower lie six grid steps on either side of index, and lowest lies
                // twelve steps below it.
                var index = MathHelper.Round(point.Mul(steps)).ToInt32();
                var upper = index + 6;
                var lower = index - 6;
                var lowest = index - 6 - 6;

                // Any negative index swaps in a fixed index set. The next check then replaces any
                // index above steps with a set counted back from steps, and that set wins if both
                // checks apply.
                if ((lowest < 0) || (lower < 0) || (index < 0) || (upper < 0))
                {
                    upper = 22;
                    index = 4;
                    lower = 6;
                    lowest = 0;
                }
                if ((lowest > steps) || (lower > steps) || (index > steps) || (upper > steps))
                {
                    upper = steps;
                    index = steps - 6;
                    lower = steps - 4;
                    lowest = steps - 22;
                }
                ExtremumPoint index0 = polynomReadOnly[lowest];
                ExtremumPoint index1 = polynomReadOnly[lower];
                ExtremumPoint lowPoint = polynomReadOnly[index];
                ExtremumPoint highPoint = polynomReadOnly[upper];
                
                INumber scalingFactor = NumberFactory.CreateNumber(NumberKind.One).Div(steps).Mul(6);

                // With fourth-order annotated grid entries, the annotation A is interpolated
                // linearly at point between index and index + 6.
                IDifferentiable4Order low2 = lowPoint as IDifferentiable4Order;
                if (low2 != null)
                {
                    IDifferentiable4Order high2 = highPoint as IDifferentiable4Order;
                    if (high2 != null)
                    {
                        INumber slope = ((IAnnotatedPoint)high2).A.Sub(((IAnnotatedPoint)low2).A).Div(((ExtremumPoint)high2).X.Sub(((ExtremumPoint)low2).X));

                        return point.Sub(((ExtremumPoint)low2).X).Mul(slope).Add(((IAnnotatedPoint)low2).A);
                    }

                }
                // Otherwise, if both entries are only annotated, the slope of A between them is
                // returned, which is one difference order above A.
                IAnnotatedPoint lowAnnotated = lowPoint as IAnnotatedPoint;
                if (lowAnnotated != null)
                {
                    IAnnotatedPoint highAnnotated = highPoint as IAnnotatedPoint;
                    if (highAnnotated != null)
                    {
                        INumber distance = ((ExtremumPoint)highAnnotated).X.Sub(((ExtremumPoint)lowAnnotated).X);
                        return highAnnotated.A.Sub(lowAnnotated.A).Div(distance);
                    }
                }

                return highPoint.Y.Sub(lowPoint.Y.Mul(3)).Add(index1.Y.Mul(3)).Sub(index0.Y).Div(scalingFactor.Mul(scalingFactor).Mul(scalingFactor));
            }
            // Uses samples 0, 3 and 6 grid steps back with weights 1, -2, 1, divided by h squared,
            // where h = 10/steps. Points before six grid steps fall back to indices 0, 3 and 6.
            if (degree == 3)
            {
                // index is the newest sample, and high and low are three and six steps back, so
                // this is a backward difference.
                var index = MathHelper.Round(point.Mul(steps)).ToInt32();
                var high = index - 3;
                var low = index - 6;

                if ((low < 0) || (high < 0) || (index < 0))
                {
                    index = 6;
                    high = 3;
                    low = 0;
                }
                ExtremumPoint lowPoint = polynomReadOnly[low];

                ExtremumPoint midPoint = polynomReadOnly[high];

                ExtremumPoint highPoint = polynomReadOnly[index];

                INumber scalingFactor = NumberFactory.CreateNumber(NumberKind.One).Div(steps).Mul(10);

                // If the middle and newest entries are annotated, A is interpolated linearly
                // between them at point rather than differencing Y.
                IAnnotatedPoint low2 = midPoint as IAnnotatedPoint;
                if (low2 != null)
                {
                    IAnnotatedPoint high2 = highPoint as IAnnotatedPoint;
                    if (high2 != null)
                    {
                        INumber slope = high2.A.Sub(low2.A).Div(((ExtremumPoint)high2).X.Sub(((ExtremumPoint)low2).X));

                        return point.Sub(((ExtremumPoint)low2).X).Mul(slope).Add(low2.A);
                    }

                }

                return highPoint.Y.Sub(midPoint.Y.Mul(2)).Add(lowPoint.Y).Div(scalingFactor.Mul(scalingFactor));
            }
            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        public byte MaximumDegree => 2;
        /// <summary>
        /// Degree 0 takes the smallest control-point Y, which is the exact minimum of a piecewise
        /// linear curve because its extremes sit at vertices. Degrees 1 to 4 only sample Evaluate
        /// at the control-point X values, and degree 4 yields zero there.
        /// </summary>
        public INumber Minimum(byte degree)
        {
            if (degree == 0)
            {
                INumber min = Points[0].Y;
                foreach (ExtremumPoint p in Points)
                {
                    min = MathHelper.Min(min, p.Y);
                }
                return min;
            }
            else if (degree <= 4)
            {
                INumber min = Evaluate(degree, Points[0].X);
                foreach (ExtremumPoint p in Points)
                {
                    min = MathHelper.Min(min, Evaluate(degree, p.X));
                }
                return min;
            }

            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <summary>
        /// Mirrors Minimum with MathHelper.Max, over the same vertex Y values or control-point
        /// samples.
        /// </summary>
        public INumber Maximum(byte degree)
        {
            if (degree == 0)
            {
                INumber max = Points[0].Y;
                foreach (ExtremumPoint p in Points)
                {
                    max = MathHelper.Max(max, p.Y);
                }

                return max;
            }
            else if (degree <= 4)
            {
                INumber max = Evaluate(degree, Points[0].X);
                foreach (ExtremumPoint p in Points)
                {
                    max = MathHelper.Max(max, Evaluate(degree, p.X));
                }

                return max;
            }
            return NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <summary>
        /// No extremum points are reported for any degree; both methods return empty arrays.
        /// </summary>
        public ExtremumPoint[] GetAllMinimumPoints(byte degree)
        {
            return new ExtremumPoint[0];
        }

        public ExtremumPoint[] GetAllMaximumPoints(byte degree)
        {
            return new ExtremumPoint[0];
        }

        /// <summary>
        /// The copy shares the number factory, and that assignment resets the copy to the three
        /// default points. Custom Points set on this instance are therefore not carried over.
        /// </summary>
        public INormedFunction Clone()
        {
            return new NormedInterpolationFunction() { NumberFactory = NumberFactory };
        }

        public bool IsVelocityStartConditionAdjustable => false;

        /// <summary>
        /// Slope of the first segment, or zero when fewer than two points exist. The setter
        /// discards the value, matching the false adjustability flag.
        /// </summary>
        public INumber VelocityStartCondition 
        { 
            get 
            {
                using (var points = Points.GetEnumerator())
                {
                    if (!points.MoveNext())
                    {
                        return NumberFactory.CreateNumber(NumberKind.Zero);
                    }
                    var p1 = points.Current;
                    if (!points.MoveNext())
                    {
                        return NumberFactory.CreateNumber(NumberKind.Zero);
                    }
                    var p2 = points.Current;
                    return p2.Y.Sub(p1.Y).Div(p2.X.Sub(p1.X));
                }         
            } 
            set 
            {
            }
        }

        public bool IsVelocityEndConditionAdjustable => false;

        public INumber VelocityEndCondition 
        { 
            get
            {
                // Slope from the third-last to the last point, spanning two segments; with the
                // default points this is (1 - 0) / (1 - 0) = 1. Fewer than three points make the
                // index negative, and the indexer throws ArgumentOutOfRangeException.
                var p1 = Points[Points.Count - 3];
                var p2 = Points[Points.Count - 1];
                return p2.Y.Sub(p1.Y).Div(p2.X.Sub(p1.X));
            }

            set 
            { 
            }
        }

        public bool IsAccelerationStartConditionAdjustable => false;

        public INumber AccelerationStartCondition
        {
            get
            {
                // Acceleration at the left edge is degree 3 of Evaluate, where the index fallback
                // applies.
                return Evaluate(3, NumberFactory.CreateNumber(NumberKind.Zero));
            }
            set
            {
            }
        }

        public bool IsAccelerationEndConditionAdjustable => false;

        public INumber AccelerationEndCondition
        {
            get
            {
                // Acceleration at x = 1 uses the three newest grid samples ending at index steps.
                return Evaluate(3, NumberFactory.CreateNumber(NumberKind.One));
            }
            set
            {
            }
        }

        public bool IsJerkStartConditionAdjustable => false;

        public INumber JerkStartCondition
        {
            get
            {
                // Jerk at each end comes from Evaluate degree 2, the third difference.
                return Evaluate(2, NumberFactory.CreateNumber(NumberKind.Zero));
            }
            set
            {
            }
        }

        public bool IsJerkEndConditionAdjustable => false;

        public INumber JerkEndCondition
        {
            get
            {
                return Evaluate(2, NumberFactory.CreateNumber(NumberKind.One));
            }
            set
            {
            }
        }

        /// <summary>
        /// Samples the degree-0 curve at i/steps for i from 0 to steps - 1, then appends x = 1
        /// built from One rather than steps/steps. It reads both Points and steps, so the Points
        /// setter must store both before calling it.
        /// </summary>
        private IList<ExtremumPoint> Generate_Reference_Polynom()
        {
            var points = new List<ExtremumPoint>();
            for (int i = 0; i < steps; i++)
            {
                var xCoordinate = NumberFactory.CreateNumber(i).Div(steps);
                var yCoordinate = Evaluate(0, xCoordinate);

                var polyPoint = new ExtremumPoint2(xCoordinate, yCoordinate);
                points.Add(polyPoint);
            }
            var xFinal = NumberFactory.CreateNumber(NumberKind.One);
            var yFinal = Evaluate(0, xFinal);
            var polyFinale = new ExtremumPoint2(xFinal, yFinal);
            points.Add(polyFinale);
            
            return points;
        }

        public ReadOnlyCollection<ExtremumPoint> Points
        {
            get
            {
                return pointsReadOnly;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Points));

                }
                else if (value.Count == 0)
                {
                    throw new ArgumentException(nameof(Points), nameof(Points));
                }
                else
                {
                    pointsReadOnly = value;
                    // steps follows the control point count, so a denser set of points also gives
                    // a finer grid for the derivative estimates.
                    steps = pointsReadOnly.Count;
                    // The grid is rebuilt last because generating it evaluates the new points with
                    // the new steps.
                    polynomReadOnly = new ReadOnlyCollection<ExtremumPoint>(Generate_Reference_Polynom());
                }
            }
        }
    }
}
