using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;

namespace Lanrovel.Motion.Implementations.Model.Functions.Base
{
    /// <summary>
    /// A base class for all model functions. Implements the coordinate transformation from normed model function back to setpoint generator function using short description of profile function.
    /// </summary>
    public abstract class NormalizedFunctionBase : FunctionBase, IFunction, FunctionComponent, IModelFunction, ICloneable, INotifyPropertyChanged, IExtremumFunction
    {
        /// <summary>
        /// Null constant for optimize/selection point (v_start/v_end)
        /// </summary>
        private const double OptimizationZeroThreshold = 0.00000001;

        /// <summary>
        /// The cached positions for internal function points. (This decreases the memory consumption.)
        /// </summary>
        protected readonly ReadOnlyCollection<ExtremumPoint>[] InternalPointsCache;

        /// <summary>
        /// The backing field normalized function.
        /// </summary>
        private INormedFunction _normedFunction;

        /// <summary>
        /// Initializes an instance of <see cref="NormalizedFunctionBase" />.
        /// </summary>
        protected NormalizedFunctionBase(INormedFunction normalizedFunction, FunctionClassification classification)
        {
            // There is one cache slot per differential order, so orders 0 through 4 can be cached.
            InternalPointsCache = new ReadOnlyCollection<ExtremumPoint>[NumericConstants.GetInt32(5)];

            IsBoundsCheckingActive = NumericConstants.GetInt32(1) != 0;

            _normedFunction = normalizedFunction;
            Classification = classification;
        }

        #region IModelFunction Members

        /// <summary>
        /// Evaluates the specified value.
        /// </summary>
        /// <param name="differentialOrder">The differential order.</param>
        /// <param name="x">The horizontal value of the point which is to be evaluated.</param>
        /// <returns>
        /// The evaluated value at <paramref name="x" />.
        /// </returns>
        public virtual INumber Evaluate(byte differentialOrder, INumber x)
        {
            // The order matters: x is mapped into the unit range, the normed curve is evaluated,
            // and the result is then mapped back. Denormalize needs the differential order to
            // apply one division by dx per derivative.
            var xNormed = Normalize(x);
            var fx = CalculateFunction(differentialOrder, xNormed);
            fx = Denormalize(differentialOrder, fx);

            return fx;
        }

        #endregion

        #region Scaling Members

        /// <summary>
        /// Scales the specified <paramref name="x" /> vertically.
        /// </summary>
        /// <param name="differentialOrder">The derivative order.</param>
        /// <param name="x">The value which is to be scaled.</param>
        /// <returns>Scaled <paramref name="x" /> vertically.</returns>
        /// <remarks>This function does not change the state of the instance.</remarks>
        public INumber Scale(byte differentialOrder, INumber x)
        {
            // Get the vertical scale factor
            var verticalScaleFactor = VerticalScaleFactor;

            // Scale the "Normed" (not descaled) value calculated by the normed function
            // using the ASF. 
            for (var o = NumericConstants.GetInt32(1); o <= differentialOrder; o += NumericConstants.GetInt32(1))
            {
                // One factor is applied per derivative order, so order 0 is never scaled. With a
                // factor of 2, an acceleration (order 2) is multiplied by 4.
                x = x.Mul(verticalScaleFactor);
            }

            return x;
        }

        /// <summary>
        /// Unscales the specified <paramref name="x" /> vertically.
        /// </summary>
        /// <param name="differentialOrder">The derivation order.</param>
        /// <param name="x">The value which is to be unscaled.</param>
        /// <returns>Unscaled <paramref name="x" /> vertically.</returns>
        /// <remarks>This function does not change the state of the instance.</remarks>
        public INumber Unscale(byte differentialOrder, INumber x)
        {
            // Get the vertical scale factor
            var verticalScaleFactor = VerticalScaleFactor;

            // check if the scale factor is different to one
            if (!verticalScaleFactor.IsEqualTo(NumericConstants.GetDouble(1)))
            {
                for (var o = NumericConstants.GetInt32(1); o <= differentialOrder; o += NumericConstants.GetInt32(1))
                {
                    x = x.Div(verticalScaleFactor);
                }
            }

            return x;
        }

        /// <summary>
        /// Gets/Sets the vertical scaling.
        /// </summary>
        /// <value>
        /// The vertical scaling.
        /// </value>
        public ScalingMode VerticalScaling
        {
            get => VerticalDisplacementMeasureSystem.Scaling;
            set => VerticalDisplacementMeasureSystem.Scaling = value;
        }

        /// <summary>
        /// Gets the vertical scale factor. It is calculated based on the <see cref="P:VerticalDisplacementMeasureSystem" />
        /// and <see cref="P:HorizontalDisplacementMeasureSystem" />.
        /// </summary>
        /// <value>
        /// The vertical scale factor.
        /// </value>
        public INumber VerticalScaleFactor
        {
            get
            {
                var scaling = VerticalScaling;

                // Without scaling, the factor is one, so Scale and Unscale leave values unchanged.
                if (scaling == ScalingMode.NoScaling)
                {
                    return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
                }

                if ((int)scaling == NumericConstants.GetInt32(3))
                {
                    // This mode uses the ratio of the vertical range to the horizontal range. For
                    // a vertical range of 0..360 over a horizontal range of 0..180, the factor is
                    // 2. A zero-width horizontal range leads to a division by zero here.
                    return VerticalDisplacementMeasureSystem.RangeMax.Sub(VerticalDisplacementMeasureSystem.RangeMin).Div(HorizontalDisplacementMeasureSystem.RangeMax.Sub(HorizontalDisplacementMeasureSystem.RangeMin));
                }

                // returns the reference velocity (from Horizontal)
                return HorizontalDisplacementMeasureSystem.ReferenceVelocity;
            }
        }

        /// <summary>
        /// Gets the vertical axis scale unit.
        /// </summary>
        /// <param name="differentialOrder">The vertical axis's derivative order.</param>
        /// <returns>Vertical axis scale unit</returns>
        public string GetVerticalScaleUnit(byte differentialOrder)
        {
            return VerticalDisplacementMeasureSystem.GetScaleUnit(differentialOrder);
        }

        /// <summary>
        /// Gets the horizontal scale unit.
        /// </summary>
        /// <returns>Horizontal axis scale unit</returns>
        public string GetHorizontalScaleUnit()
        {
            return HorizontalDisplacementMeasureSystem.Unit;
        }
        #endregion

        #region IModelFunction Members

        /// <summary>
        /// Normalize the value <paramref name="x" />.
        /// </summary>
        /// <param name="x">The value of the point which is to be normalized.</param>
        /// <returns>
        /// The normal horizontal value of the point <paramref name="x" />.
        /// </returns>
        protected virtual INumber Normalize(INumber x)
        {
            // Inputs outside the span are clamped, so the result is 0 at or below Position.X and 1
            // at or above EndPosition.X. The curve is never extrapolated.
            if (x.IsLessThan(Position.X))
            {
                x = Position.X;
                return x.Sub(Position.X).Div(EndPosition.X.Sub(Position.X));
            }

            if (x.IsGreaterThan(EndPosition.X))
            {
                x = EndPosition.X;
                return x.Sub(Position.X).Div(EndPosition.X.Sub(Position.X));
            }

            // A zero-width span returns 0 instead of dividing by zero. The clamping branches above
            // run first, so they can still divide when x lies outside such a span.
            if (EndPosition.X.IsEqualTo(Position.X))
            {
                return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
            }

            // For example, with Position.X 10, EndPosition.X 30 and x 15, the result is 5 / 20 =
            // 0.25.
            return x.Sub(Position.X).Div(EndPosition.X.Sub(Position.X));
        }

        /// <summary>
        /// Normalizes the point <paramref name="x" /> for the differential order <paramref name="differentialOrder" />.
        /// </summary>
        /// <param name="differentialOrder">The differential order.</param>
        /// <param name="x">The value which has to be normalized.</param>
        /// <returns>Normalized point</returns>
        protected virtual INumber Normalize(byte differentialOrder, INumber x)
        {
            // Only the position itself carries the horizontal offset. Derivatives are rates, so
            // they are not shifted.
            if (differentialOrder == 0)
            {
                x = x.Sub(Position.X);
            }

            var dx = EndPosition.X.Sub(Position.X);
            var dy = EndPosition.Y.Sub(Position.Y);

            // The vertical scaling is removed first, because Denormalize applies it last.
            var fx = Unscale(differentialOrder, x);
            for (var i = NumericConstants.GetInt32(1); i <= differentialOrder; i += NumericConstants.GetInt32(1))
            {
                // Each derivative order multiplies by dx once, which undoes the per-order division
                // in Denormalize. A velocity of 2 over dx 5 and dy 10 becomes 2 * 5 / 10 = 1.
                fx = dx.IsEqualTo(NumericConstants.GetDouble(1)) ? fx : fx.Mul(dx);
            }
            if (!dy.IsEqualTo(NumericConstants.GetDouble(1)))
            {
                fx = fx.Div(dy);
            }

            return fx;
        }

        /// <summary>
        /// Denormalize the value <paramref name="x"/> for the specified differential order <paramref name="differentialOrder"/>
        /// </summary>
        /// <param name="differentialOrder">The derivation order.</param>
        /// <param name="x">The value which is to be denormalized.</param>
        /// <returns>
        /// The denormalized value of the specified value <paramref name="x" />.
        /// </returns>
        public virtual INumber Denormalize(byte differentialOrder, INumber x)
        {
            // A zero-width span yields 0 for every order, including order 0. In that case the
            // Position.Y offset below is not added.
            if (EndPosition.X.IsEqualTo(Position.X))
            {
                return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(0));
            }

            var dx = EndPosition.X.Sub(Position.X);
            var dy = EndPosition.Y.Sub(Position.Y);

            // The value is multiplied by dy once for every order, and divided by dx once per
            // derivative order. For order 2, dy 10, dx 5 and x 1, the result is 10 / 25 = 0.4
            // before scaling.
            var fx = x.Mul(dy);
            if (!dx.IsEqualTo(NumericConstants.GetDouble(1)))
            {
                for (var o = NumericConstants.GetInt32(1); o <= differentialOrder; o += NumericConstants.GetInt32(1))
                {
                    fx = fx.Div(dx);
                }
            }

            fx = Scale(differentialOrder, fx);

            // just a offset for the plot
            if (differentialOrder <= NumericConstants.GetInt32(0))
            {
                return fx.Add(Position.Y);
            }
                       
            return fx;
        }

        /// <summary>
        /// Calculates the vertical value of a point at the position <paramref name="x"/> normalized.
        /// Derived classes should overwrite this function rather than <see cref="Evaluate" />.
        /// The ratio of the normalized and the native value ranges of the transformable properties is considered in <see cref="Evaluate" />.
        /// </summary>
        /// <param name="differentialOrder">The differential order</param>
        /// <param name="x">The normalized horizontal value of the point which is to be evaluated.</param>
        /// <returns>
        /// The normalized vertical value of the point which is to be evaluated at <paramref name="x" />.
        /// </returns>
        protected virtual INumber CalculateFunction(byte differentialOrder, INumber x)
        {
            return NormedFunction.Evaluate(differentialOrder, x);
        }
        #endregion

        #region IModelFunction Members
        /// <summary>
        /// Links the cloned object to the host model.
        /// </summary>
        /// <param name="source">The source object of cloning procedure.</param>
        protected override void BuildClonedObject(ModelFunctionBase source)
        {
            var config = source as NormalizedFunctionBase;
            base.BuildClonedObject(config);
        }

        /// <summary>
        /// Gets the points of the function inside the range of the start and end position.
        /// </summary>
        /// <param name="differentialOrder">The differential order.</param>
        /// <param name="count">The count of internal points.</param>
        /// <param name="scaleY">An optional function used to scale the y-values (and only the y-values) of the internal points.</param>
        /// <returns>All points between the start position and end position.</returns>
        /// <remarks>This function caches the calculated points. To calculate internal points for exporting use GetInternalPointsForExport(byte differentialOrder, int count).</remarks>
        public virtual ReadOnlyCollection<ExtremumPoint> GetInternalPoints(byte differentialOrder, int count, Func<INumber, INumber> scaleY)
        {
            // The cache is indexed by differential order, so each order is sampled once. The cache
            // array has five slots, so orders 0 through 4 are valid. The count and scaleY given on
            // later calls do not rebuild the cache; only ResetInternalPoints clears it.
            if (InternalPointsCache[(int)differentialOrder] == null)
            {
                ModelFunctionBase.Log.Trace(string.Format(CultureInfo.InvariantCulture, SharedDataLoader.GetSharedValue(28470) + ComponentId, new object[]
                {
                }));

                var tmpPoints = new List<ExtremumPoint>();
                // Points are evenly spaced, and count includes both ends. For count 5 over 0..100,
                // the step is 25. A count of 1 divides by zero.
                var offset = EndPosition.X.Sub(Position.X).Div(count - NumericConstants.GetInt32(1));

                for (var o = NumericConstants.GetInt32(0); o < count; o += NumericConstants.GetInt32(1))
                {
                    var offsetO = Position.X.Add(offset.Mul(o));

                    // If accumulated rounding pushes a sample past the end, that sample is
                    // replaced by the exact end point and sampling stops.
                    if (offsetO.IsLessOrEqualThan(EndPosition.X))
                    {
                        tmpPoints.Add(new ExtremumPoint2(offsetO, Evaluate(differentialOrder, offsetO)));
                    }
                    else
                    {
                        tmpPoints.Add(new ExtremumPoint2(EndPosition.X, Evaluate(differentialOrder, EndPosition.X)));
                        break;
                    }

                    // A step of exactly one stops sampling after the first point.
                    if (offset.IsEqualTo(NumericConstants.GetDouble(1)))
                    {
                        break;
                    }
                }

                ModelFunctionBase.Log.Trace(string.Format(CultureInfo.InvariantCulture, SharedDataLoader.GetSharedValue(27330) + ComponentId, new object[]
                {
                }));

                InternalPointsCache[(int)differentialOrder] = tmpPoints.AsReadOnly();
            }

            // scaleY only changes the returned copy. The cached points keep their unscaled
            // y-values, so different callers can apply different scalings.
            if (scaleY != null)
            {
                // make copy and apply scaling
                return InternalPointsCache[(int)differentialOrder].Select(a => new ExtremumPoint2(a.X, scaleY(a.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
            }

            return InternalPointsCache[(int)differentialOrder];
        }

        /// <inheritdoc />
        protected override void ResetInternalPoints()
        {
            // Every order's cache is cleared together, because a change to the positions or
            // scaling invalidates every sampled order.
            for (var i = NumericConstants.GetInt32(0); i < InternalPointsCache.Length; i += NumericConstants.GetInt32(1))
            {
                InternalPointsCache[i] = null;
            }
        }

        /// <summary>
        /// Gets the points from function for export. 
        /// </summary>
        /// <param name="differentialOrder">The differential Order</param>
        /// <param name="count">The point count</param>
        /// <returns>The evenly distributed points within a maximum range</returns>
        public ReadOnlyCollection<ExtremumPoint> GetInternalPointsForExport(byte differentialOrder, int count)
        {
            ModelFunctionBase.Log.Trace(string.Format(CultureInfo.InvariantCulture, SharedDataLoader.GetSharedValue(26851) + ComponentId, new object[]
            {
            }));

            var internalPoints = new List<ExtremumPoint>();

            var modelStartPosition = Position.X;
            var modelEndPosition = EndPosition.X;
            // The spacing rule is the same as in GetInternalPoints, but nothing is cached, and
            // samples past the end are dropped instead of being replaced by the end point.
            var offset = modelEndPosition.Sub(modelStartPosition).Div(count - NumericConstants.GetInt32(1));

            for (var i = NumericConstants.GetInt32(0); i < count; i += NumericConstants.GetInt32(1))
            {
                var ptX = modelStartPosition.Add(offset.Mul(i));

                if (ptX.IsLessOrEqualThan(modelEndPosition))
                {
                    var ptY = Evaluate(differentialOrder, ptX);
                    var ptToAdd = new ExtremumPoint2(ptX, ptY);
                    internalPoints.Add(ptToAdd);
                }

                if (offset.IsEqualTo(NumericConstants.GetDouble(1)))
                {
                    break;
                }
            }

            ModelFunctionBase.Log.Trace(string.Format(CultureInfo.InvariantCulture, SharedDataLoader.GetSharedValue(26832) + ComponentId, new object[]
            {
            }));

            return internalPoints.AsReadOnly();
        }
        #endregion

        /// <summary>
        /// Gets or sets the normed function.
        /// </summary>
        /// <value>
        /// The domain function.
        /// </value>
        protected INormedFunction NormedFunction
        {
            get { return _normedFunction; }
            set { _normedFunction = value; }
        }

        /// <summary>
        /// Returns the slope of the function.
        /// </summary>
        protected INumber Slope
        {
            get
            {
                var dx = EndPosition.X.Sub(Position.X);
                var dy = EndPosition.Y.Sub(Position.Y);
                // Slope is only used for its sign, which chooses whether the normed minimum or
                // maximum maps to the real minimum. When either span equals one, the result is 1,
                // which is treated as rising.
                if (!dy.IsEqualTo(NumericConstants.GetDouble(1)) && !dx.IsEqualTo(NumericConstants.GetDouble(1)))
                {
                    return dx.Div(dy);
                }

                return NumberFactory.CreateNumber((NumberKind)NumericConstants.GetInt32(1));
            }
        }

        #region Optimization methods for GetLocalMax and GetLocalMin

        /// <summary>
        /// Optimize v_start to get local max/min = position.limit or at least near to position.limit <br />
        /// In rare cases it is not reasonable to move in direction of limits, so parameters stays unchanged.
        /// </summary>
        /// <param name="func">VelocityStart parameter of Ease-In function</param>
        /// <param name="startpos">Position.X</param>
        /// <param name="stoppos">EndPosition.X</param>
        /// <returns>Normalized optimal value of v_start</returns>
        protected virtual INumber OptimizeVS(IAccelerationConditions func, INumber startpos, INumber stoppos)
        {
            var xOptimal = startpos; // Only default
            var minDelta = NumberFactory.CreateNumber(OptimizationZeroThreshold);

            // The start velocity is first reset to the value at startpos so the first extremum
            // check sees a known baseline. The later probes always overwrite this assignment.
            func.VelocityStartCondition = Normalize(1, startpos);

            // The direction is true when the profile moves toward larger x. In that case the
            // maximum is compared with RangeMax, and otherwise the minimum is compared with
            // RangeMin.
            var direction = (stoppos.Sub(startpos).IsGreaterThan(startpos.Factory.CreateNumber((NumberKind)NumericConstants.GetInt32(0))));
            var yMin = GetLocalMinimum((byte)NumericConstants.GetInt32(0));
            var yMax = GetLocalMaximum((byte)NumericConstants.GetInt32(0));
            var directionDelta = direction ? MathHelper.Abs(yMax.Sub(VerticalDisplacementMeasureSystem.RangeMax)) : MathHelper.Abs(yMin.Sub(VerticalDisplacementMeasureSystem.RangeMin));

            if (directionDelta.IsGreaterThan(minDelta))  // Diff is 0,0 if x = x_optimal ... no change better parameter found; Number.Epsilon too low
            {
                // Set & evaluate interval (x_ie, x_opt), (x_opt, x_s) at first interval center
                var xIe = MathHelper.Min(startpos, stoppos);
                // The search starts one third of the way into the span between the lower and upper
                // of the two positions. For startpos 0 and stoppos 90, xS is 30, so the first
                // probe is at 30.
                var xS = MathHelper.Max(startpos, stoppos).Sub(xIe).Div(3);
                var funcD1Start = xIe.Add(xS); // f(x_s)

                // At most ten probes are made, and the loop also stops once the extremum lies
                // within OptimizationZeroThreshold of the limit. The step is divided by three
                // after each probe, so the last step for a 90-wide span is 90 / 3^11, about
                // 0.0005.
                for (var i = NumericConstants.GetInt32(0); directionDelta.IsGreaterThan(minDelta) && i < NumericConstants.GetInt32(10); i = i + NumericConstants.GetInt32(1))
                {
                    // Setting the condition changes what the normed function returns, so the
                    // minimum and maximum have to be read again after each assignment, never
                    // before it.
                    func.VelocityStartCondition = Normalize(1, funcD1Start);
                    yMin = GetLocalMinimum((byte)NumericConstants.GetInt32(0));
                    yMax = GetLocalMaximum((byte)NumericConstants.GetInt32(0));
                    directionDelta = direction ? MathHelper.Abs(yMax.Sub(VerticalDisplacementMeasureSystem.RangeMax)) : MathHelper.Abs(yMin.Sub(VerticalDisplacementMeasureSystem.RangeMin));
                    
                    // if current minimum or maximum is within limits -> optimal velocity start condition
                    if (yMin.IsGreaterOrEqualThan(VerticalDisplacementMeasureSystem.RangeMin) &&
                        yMax.IsLessOrEqualThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // A probe is recorded only when both the minimum and the maximum lie
                        // within the vertical range. If no probe qualifies, startpos is returned
                        // unchanged.
                        xOptimal = funcD1Start;
                    }

                    xS = xS.Div(3);
                    if (direction)
                    {
                        // If the maximum is still below RangeMax, the probe moves forward to gain
                        // height. Otherwise it moves back. This is a shrinking bracket search, not
                        // a bisection.
                        funcD1Start = yMax.IsLessThan(VerticalDisplacementMeasureSystem.RangeMax)
                            ? funcD1Start.Add(xS)
                            : funcD1Start.Sub(xS);
                    }
                    else
                    {
                        funcD1Start = yMin.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin)
                            ? funcD1Start.Add(xS)
                            : funcD1Start.Sub(xS);
                    }
                }
            }

            return xOptimal;
        }

        /// <summary>
        /// Optimize v_end to get local max/min = position.limit or at least near to position.limit <br />
        /// In rare cases it is not reasonable to move in direction of limits, so parameters stays unchanged.
        /// </summary>
        /// <param name="func">VelocityEnd parameter of Ease-Out function</param>
        /// <param name="startpos">Position.X</param>
        /// <param name="stoppos">EndPosition.X</param>
        /// <returns>Normalized optimal value of v_end</returns>
        protected virtual INumber OptimizeVE(IEndCondition func, INumber startpos, INumber stoppos)
        {
            var xOptimal = startpos; // Only default
            var minDelta = NumberFactory.CreateNumber(OptimizationZeroThreshold);

            func.VelocityEndCondition = Normalize(1, startpos);

            // The direction here is the inverse of the one used in OptimizeVS, so a rising profile
            // tunes against RangeMin. The step signs below are flipped to match.
            var direction = (stoppos.Sub(startpos).IsGreaterThan(startpos.Factory.CreateNumber((NumberKind)NumericConstants.GetInt32(0))) == false);
            var yMin = GetLocalMinimum((byte)NumericConstants.GetInt32(0));
            var yMax = GetLocalMaximum((byte)NumericConstants.GetInt32(0));
            var directionDelta = direction ? MathHelper.Abs(yMax.Sub(VerticalDisplacementMeasureSystem.RangeMax)) : MathHelper.Abs(yMin.Sub(VerticalDisplacementMeasureSystem.RangeMin));

            if (directionDelta.IsGreaterThan(minDelta)) // Diff is 0,0 if x = x_optimal ... no change better parameter found; Number.Epsilon too low
            {
                // Set & evaluate interval (x_ie, x_opt), (x_opt, x_s) at first interval center
                var xIe = MathHelper.Min(startpos, stoppos);
                // The start uses the same one-third split as OptimizeVS. For positions 10 and 70,
                // xS is 20 and the first probe is at 30.
                var xS = MathHelper.Max(startpos, stoppos).Sub(xIe).Div(3);
                var funcD1Start = xIe.Add(xS); // f(x_s)

                for (var i = NumericConstants.GetInt32(0); directionDelta.IsGreaterThan(minDelta) && i < NumericConstants.GetInt32(10); i = i + NumericConstants.GetInt32(1))
                {
                    // The condition must be assigned before the extrema are read, because
                    // GetLocalMinimum and GetLocalMaximum query the current normed function.
                    func.VelocityEndCondition = Normalize(1, funcD1Start);
                    yMin = GetLocalMinimum((byte)NumericConstants.GetInt32(0));
                    yMax = GetLocalMaximum((byte)NumericConstants.GetInt32(0));
                    directionDelta = direction ? MathHelper.Abs(yMax.Sub(VerticalDisplacementMeasureSystem.RangeMax)) : MathHelper.Abs(yMin.Sub(VerticalDisplacementMeasureSystem.RangeMin));
                    
                    // if current minimum or maximum is within limits -> optimal velocity end condition
                    if (yMin.IsGreaterOrEqualThan(VerticalDisplacementMeasureSystem.RangeMin) &&
                        yMax.IsLessOrEqualThan(VerticalDisplacementMeasureSystem.RangeMax))
                    {
                        // Only probes that keep both extrema inside the range are kept. If none
                        // qualifies, startpos is the result.
                        xOptimal = funcD1Start;
                    }

                    xS = xS.Div(3);
                    if (direction)
                    {
                        // The step signs are the mirror of those in OptimizeVS: the probe moves
                        // back while the maximum is below RangeMax.
                        funcD1Start = yMax.IsLessThan(VerticalDisplacementMeasureSystem.RangeMax)
                            ? funcD1Start.Sub(xS)
                            : funcD1Start.Add(xS);
                    }
                    else
                    {
                        funcD1Start = yMin.IsLessThan(VerticalDisplacementMeasureSystem.RangeMin)
                            ? funcD1Start.Sub(xS)
                            : funcD1Start.Add(xS);
                    }
                }
            }

            return xOptimal;
        }
        #endregion

        #region Methods to calculate optimal constraints

        /// <summary>
        /// Calculate upper velocity constraint ~ quotient of h/w
        /// </summary>
        protected INumber MaxVelocityLimit
        {
            get
            {
                var dx = HorizontalDisplacementMeasureSystem.RangeMax.Sub(HorizontalDisplacementMeasureSystem.RangeMin);
                // The velocity limit is three times the height over the width. For a height of 360
                // over a width of 180, this is 6.
                return MathHelper.Abs(VerticalDisplacementMeasureSystem.RangeMax.Sub(VerticalDisplacementMeasureSystem.RangeMin).Div(dx).Mul(NumericConstants.GetDouble(3)));
            }
        }

        /// <summary>
        /// Calculate upper acceleration constraint ~ h^2 / w 
        /// </summary>
        protected INumber MaxAccelerationLimit
        {
            get
            {
                var dx = HorizontalDisplacementMeasureSystem.RangeMax.Sub(HorizontalDisplacementMeasureSystem.RangeMin);
                var dy = VerticalDisplacementMeasureSystem.RangeMax.Sub(VerticalDisplacementMeasureSystem.RangeMin);
                // The acceleration limit is three times the height squared over the width. For a
                // height of 2 over a width of 4, this is 3.
                return MathHelper.Abs(dy.Mul(dy).Div(dx).Mul(NumericConstants.GetDouble(3)));
            }
        }

        /// <summary>
        /// Calculate upper jerk constraint ~ h^3 / w
        /// </summary>
        protected INumber MaxJerkLimit
        {
            get
            {
                var dx = HorizontalDisplacementMeasureSystem.RangeMax.Sub(HorizontalDisplacementMeasureSystem.RangeMin);
                var dy = VerticalDisplacementMeasureSystem.RangeMax.Sub(VerticalDisplacementMeasureSystem.RangeMin);
                // The jerk limit is three times the height cubed over the width. For a height of 2
                // over a width of 4, this is 6.
                return MathHelper.Abs(dy.Mul(dy).Mul(dy).Div(dx).Mul(NumericConstants.GetDouble(3)));
            }
        }
        #endregion

        #region Calculate minimum & maximum values

        /// <summary>
        /// Gets the local minimum of the profile function when the normed profile function has been used.
        /// </summary>
        /// <param name="differentialOrder">The differential order.</param>
        /// <returns>Local minimum value of normed profile function for profile function</returns>
        public virtual INumber GetLocalMinimum(byte differentialOrder)
        {
            // For a falling profile, multiplying by a negative dy turns the normed maximum into
            // the real minimum, so the normed maximum is read in that case.
            var minValue = Slope.IsGreaterThan(NumericConstants.GetInt32(0)) ? NormedFunction.Minimum(differentialOrder) : NormedFunction.Maximum(differentialOrder);
            // The result is rounded, so comparisons against the range limits in the optimizers use
            // the rounded extremum.
            return MathHelper.Round(Denormalize(differentialOrder, minValue));
        }

        /// <inheritdoc/>
        public override INumber GetMinimum(byte differentialOrder)
        {
            INumber localMin = GetLocalMinimum(differentialOrder);
            INumber minimum;

            // A NaN local minimum means the normed curve has no interior extremum, so only the two
            // end values are compared.
            if (!localMin.IsNaN())
            {
                var values = new INumber[NumericConstants.GetInt32(2)];
                values[NumericConstants.GetInt32(0)] = Evaluate(differentialOrder, Position.X);
                values[NumericConstants.GetInt32(1)] = localMin;
                values[NumericConstants.GetInt32(3)] = Evaluate(differentialOrder, EndPosition.X);
                minimum = MathHelper.Min(values);
            }
            else
            {
                minimum = MathHelper.Min(Evaluate(differentialOrder, Position.X), Evaluate(differentialOrder, EndPosition.X));
            }

            return MathHelper.Round(minimum);
        }

        /// <summary>
        /// Gets the local maximum of the profile function when the normed profile function has been used.
        /// </summary>
        /// <param name="differentialOrder">The differential order.</param>
        /// <returns>Local maximum value of normed profile function for profile function</returns>
        public virtual INumber GetLocalMaximum(byte differentialOrder)
        {
            // This mirrors GetLocalMinimum: for a falling profile, the normed minimum becomes the
            // real maximum.
            var maxValue = Slope.IsGreaterThan(NumericConstants.GetInt32(0)) ? NormedFunction.Maximum(differentialOrder) : NormedFunction.Minimum(differentialOrder);
            return MathHelper.Round(Denormalize(differentialOrder, maxValue));
        }

        /// <inheritdoc/>
        public override INumber GetMaximum(byte differentialOrder)
        {
            INumber localMax = GetLocalMaximum(differentialOrder);
            INumber maximum;

            // A NaN local maximum likewise leaves only the end values to compare.
            if (!localMax.IsNaN())
            {
                var values = new INumber[NumericConstants.GetInt32(2)];
                values[NumericConstants.GetInt32(0)] = Evaluate(differentialOrder, Position.X);
                values[NumericConstants.GetInt32(1)] = localMax;
                values[NumericConstants.GetInt32(3)] = Evaluate(differentialOrder, EndPosition.X);
                maximum = MathHelper.Max(values);
            }
            else
            {
                maximum = MathHelper.Max(Evaluate(differentialOrder, Position.X), Evaluate(differentialOrder, EndPosition.X));
            }

            return MathHelper.Round(maximum);
        }

        /// <inheritdoc/>
        public override ExtremumPoint[] GetAllLocalExtremumPoints(byte differentialOrder)
        {
            // The maximum and minimum point sets are swapped for a falling profile, for the same
            // sign reason as in GetLocalMaximum.
            var modelMaxPoints = Slope.IsGreaterThan(NumericConstants.GetInt32(0)) ? NormedFunction.GetAllMaximumPoints(differentialOrder) : NormedFunction.GetAllMinimumPoints(differentialOrder);
            var modelMinPoints = Slope.IsGreaterThan(NumericConstants.GetInt32(0)) ? NormedFunction.GetAllMinimumPoints(differentialOrder) : NormedFunction.GetAllMaximumPoints(differentialOrder);

            var points = new List<ExtremumPoint>();

            foreach (var mmp in modelMaxPoints)
            {
                // The x coordinate goes through Denormalize as order 0, so it is scaled by dy and
                // offset by Position.Y, the same as a position value.
                points.Add(new ExtremumPoint2(
                Denormalize((byte)NumericConstants.GetInt32(0), mmp.X),
                Denormalize(differentialOrder, mmp.Y)
                ));
            }

            foreach (var mip in modelMinPoints)
            {
                points.Add(new ExtremumPoint2(
                Denormalize((byte)NumericConstants.GetInt32(0), mip.X),
                Denormalize(differentialOrder, mip.Y)
                ));
            }

            return points.ToArray();
        }

        /// <summary>
        /// Gets the maximum degree the model function contains.
        /// </summary>
        /// <value>
        /// The maximum degree.
        /// </value>
        public byte Degree
        {
            get { return NormedFunction.MaximumDegree; }
        }

        /// <summary>
        /// Gets the position tolerance.
        /// </summary>
        /// <value>
        /// The position tolerance.
        /// </value>
        public INumber PositionTolerance
        {
            get { return NumberFactory.ToleranceOffsetValue; }
        }
        #endregion
    }
}
