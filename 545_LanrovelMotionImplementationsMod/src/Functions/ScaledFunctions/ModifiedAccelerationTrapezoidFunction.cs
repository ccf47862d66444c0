/*
 * Wraps a normed function and presents it in scaled terms between a start point and an end point,
 * with a switch point placed at the fraction Lambda of that interval. Velocity and acceleration
 * boundary conditions live in private fields in unscaled form. Each setter stores the unscaled
 * value, writes the normalized value into the normed function, drops the cached curve points and
 * raises change notifications. The Position and EndPosition setters call Update, which pushes the
 * stored conditions again, only while IsModelUpdateActive is true; ResetMarginValues and the flip
 * methods switch that flag off around their batches of changes. GetInternalPoints samples the
 * curve lazily and caches the result per derivation degree, and the jerk conditions are read-only
 * values evaluated from the curve.
 */
namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Implementations.Model.Functions.Base;

    /// <summary>
    /// Mechanical profile function, which returns the position as a function of a relative time parameter.
    /// The referenced normed function is scaled by a position and a time interval.
    /// </summary>
    [VersionStamp("1.0.0.0")]
    public class ModifiedAccelerationTrapezoidFunction : LambdaFunctionBase,
                                                         IModifiedAccelerationTrapezoidFunction
    {
        #region Private data fields

        /// <summary>
        /// Type codes handed to Scale, Unscale, Normalize and Denormalize for velocity and
        /// acceleration values, plus the derivation degree Evaluate uses for jerk; they are only
        /// passed on, never computed with here.
        /// </summary>
        private const byte VelocityType = 1;
        private const byte AccelerationType = 3;
        private const byte JerkDerivation = 2;

        /// <summary>
        /// The X values of the start and end points bound the sampling range in GetInternalPoints
        /// and are where the jerk conditions are evaluated.
        /// </summary>
        private ExtremumPoint _position;
        private ExtremumPoint _endPosition;
        /// <summary>
        /// Boundary conditions are held in unscaled form: setters store Unscale(value) and getters
        /// return Scale(field). A field stays null until Initialize or a setter runs, and
        /// UdateBoundaryConditions skips null fields.
        /// </summary>
        private INumber _velocityStartCondition;
        private INumber _velocityEndCondition;
        private INumber _accelerationStartCondition;
        private INumber _accelerationEndCondition;

        #endregion Private data fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifiedAccelerationTrapezoidFunction" /> class.
        /// </summary>
        /// <param name="normedFunction">The normed function.</param>
        /// <param name="classification">The classification.</param>
        public ModifiedAccelerationTrapezoidFunction(INormedModifiedAccelerationTrapezoidFunction normedFunction, FunctionClassification classification)
            : base(normedFunction, classification)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Delegates to the normed function; ResetMarginValues checks these flags before writing a
        /// condition.
        /// </summary>
        public bool IsVelocityStartConditionAdjustable
        {
            get { return NormedModifiedAccelerationTrapezoidFunction.IsVelocityStartConditionAdjustable; }
        }

        /// <summary>
        /// Gets or sets the velocity start condition.
        /// </summary>
        /// <value>
        /// The velocity start condition.
        /// </value>
        public INumber VelocityStartCondition
        {
            get { return Scale(VelocityType, _velocityStartCondition); }

            set
            {
                // The incoming value is unscaled first so that the comparison below is made
                // against the stored form; the first assignment always passes because the field is
                // still null.
                var scaledValue = Unscale(VelocityType, value);

                // An unchanged value returns early, so the normed function is not rewritten, the
                // cache is kept and no notification is raised.
                if (_velocityStartCondition != null && _velocityStartCondition.IsEqualTo(scaledValue)) { return; }

                _velocityStartCondition = scaledValue;

                // The normed function receives Normalize of the caller's value rather than the
                // stored unscaled one, so both representations come from the same input.
                NormedModifiedAccelerationTrapezoidFunction.VelocityStartCondition = Normalize(VelocityType, value);

                // Cached sample points were computed before this change, so they are discarded to
                // make GetInternalPoints sample again.
                ResetInternalPoints();

                RaisePropertyChanged(nameof(VelocityStartCondition));
            }
        }

        public bool IsAccelerationStartConditionAdjustable
        {
            get { return NormedModifiedAccelerationTrapezoidFunction.IsAccelerationStartConditionAdjustable; }
        }

        /// <summary>
        /// Gets or sets the acceleration start condition.
        /// </summary>
        /// <value>
        /// The acceleration start condition.
        /// </value>
        public INumber AccelerationStartCondition
        {
            get { return Scale(AccelerationType, _accelerationStartCondition); }

            set
            {
                var scaledValue = Unscale(AccelerationType, value);

                if (_accelerationStartCondition != null && _accelerationStartCondition.IsEqualTo(scaledValue)) { return; }

                _accelerationStartCondition = scaledValue;

                NormedModifiedAccelerationTrapezoidFunction.AccelerationStartCondition = Normalize(AccelerationType, value);

                ResetInternalPoints();

                // Jerk is evaluated from the curve at the start point, so a new start acceleration
                // also announces JerkStartCondition.
                RaisePropertyChanged(nameof(AccelerationStartCondition));
                RaisePropertyChanged(nameof(JerkStartCondition));
            }
        }

        public bool IsVelocityEndConditionAdjustable
        {
            get { return NormedModifiedAccelerationTrapezoidFunction.IsVelocityEndConditionAdjustable; }
        }

        /// <summary>
        /// Gets or sets the velocity end condition.
        /// </summary>
        /// <value>
        /// The velocity end condition.
        /// </value>
        public INumber VelocityEndCondition
        {
            get { return Scale(VelocityType, _velocityEndCondition); }

            set
            {
                var scaledValue = Unscale(VelocityType, value);

                if (_velocityEndCondition != null && _velocityEndCondition.IsEqualTo(scaledValue)) { return; }

                _velocityEndCondition = scaledValue;

                NormedModifiedAccelerationTrapezoidFunction.VelocityEndCondition = Normalize(VelocityType, value);

                ResetInternalPoints();

                RaisePropertyChanged(nameof(VelocityEndCondition));
            }
        }

        public bool IsAccelerationEndConditionAdjustable
        {
            get { return NormedModifiedAccelerationTrapezoidFunction.IsAccelerationEndConditionAdjustable; }
        }

        /// <summary>
        /// Gets or sets the acceleration end condition.
        /// </summary>
        /// <value>
        /// The acceleration end condition.
        /// </value>
        public INumber AccelerationEndCondition
        {
            get { return Scale(AccelerationType, _accelerationEndCondition); }

            set
            {
                var scaledValue = Unscale(AccelerationType, value);

                if (_accelerationEndCondition != null && _accelerationEndCondition.IsEqualTo(scaledValue)) { return; }

                _accelerationEndCondition = scaledValue;

                NormedModifiedAccelerationTrapezoidFunction.AccelerationEndCondition = Normalize(AccelerationType, value);

                ResetInternalPoints();

                // Mirrors the start setter: jerk at the end point is evaluated from the curve, so
                // JerkEndCondition is announced too.
                RaisePropertyChanged(nameof(AccelerationEndCondition));
                RaisePropertyChanged(nameof(JerkEndCondition));
            }
        }

        /// <summary>
        /// Gets the normed modified acceleration trapezoid function.
        /// </summary>
        /// <value>
        /// The normed modified acceleration trapezoid function.
        /// </value>
        protected INormedModifiedAccelerationTrapezoidFunction NormedModifiedAccelerationTrapezoidFunction
        {
            // The as-cast yields null when NormedFunction is of another type; Initialize checks
            // for that case, while the other members use the result directly.
            get { return NormedFunction as INormedModifiedAccelerationTrapezoidFunction; }
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets the internal points.
        /// </summary>
        /// <param name="degreeOfDerivation">The degree of derivation.</param>
        /// <param name="noOfCurvePoints">The number of curve points.</param>
        /// <param name="converter">A converter function to apply to every point returned. Null to return the point defined in k-space.</param>
        /// <returns>
        /// Collection of points.
        /// </returns>
        public override ReadOnlyCollection<ExtremumPoint> GetInternalPoints(byte degreeOfDerivation, int noOfCurvePoints, Func<INumber, INumber> converter)
        {
            // _internalPoints is indexed by derivation degree and holds null for a degree that has
            // not been sampled yet.
            var internalPoints = _internalPoints[degreeOfDerivation];

            if (internalPoints != null)
            {
                // The cache stays unconverted; a converter produces a fresh read-only copy in
                // which only the Y values are mapped.
                if (converter != null)
                {
                    return internalPoints.Select(point => new ExtremumPoint2(point.X, converter(point.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
                }

                return internalPoints;
            }

            Log.Trace($@"{nameof(GetInternalPoints)}                       *** Get new points of ModifiedAccelerationTrapezoidFunction, ComponentId={ComponentId}");

            List<ExtremumPoint> points = new List<ExtremumPoint>();

            // Sampling runs from Position.X to EndPosition.X in noOfCurvePoints evenly spaced
            // steps, and third marks the switch point at the fraction Lambda of that span.
            var xStart = Position.X;
            var xEnd = _endPosition.X;

            var length = xEnd.Sub(xStart);
            var third = xStart.Add((length.Mul(Lambda)));
            var distance = length.Div(noOfCurvePoints - 1);

            for (var i = 0; i < noOfCurvePoints; i += 1)
            {
                var x = xStart.Add(distance.Mul(i));

                // Within a distance of one stepsize (x/10) the sections have to touch each other.
                if (degreeOfDerivation == 2)
                {
                    // For derivation degree 2, a sample within one step of the switch point is
                    // moved to a tenth of a step from it, so both sides are sampled right next to
                    // the switch. Example: xStart 0, xEnd 10, 11 points and Lambda 0.45 give
                    // distance 1 and third 4.5; x = 4 becomes 4.4 and x = 5 becomes 4.6. A sample
                    // exactly on third is left as is.
                    if (x.IsLessThan(third) && x.Add(distance).IsGreaterThan(third))
                    {
                        x = third.Sub(distance.Div(10));
                    }
                    else if (x.IsGreaterThan(third) && x.Sub(distance).IsLessThan(third))
                    {
                        x = third.Add(distance.Div(10));
                    }
                }

                // Accumulated rounding can push x past xEnd; in that case the exact end point is
                // added instead and sampling stops, so no point lies beyond the end point.
                if (x.IsLessOrEqualThan(xEnd))
                {
                    points.Add(new ExtremumPoint2(x, Evaluate(degreeOfDerivation, x)));
                }
                else
                {
                    points.Add(new ExtremumPoint2(EndPosition.X, Evaluate(degreeOfDerivation, EndPosition.X)));
                    break;
                }

                // Stops as soon as a sample hits xEnd exactly, so the end point is not added a
                // second time.
                if (x.IsEqualTo(xEnd)) { break; }
            }

            Log.Trace($@"{nameof(GetInternalPoints)}                       *** Points of ModifiedAccelerationTrapezoidFunction computed, ComponentId={ComponentId}");

            // The unconverted list is cached so that later calls, with or without a converter, can
            // reuse it.
            _internalPoints[degreeOfDerivation] = points.AsReadOnly();

            // convert points with converter function
            if (converter != null)
            {
                return points.Select(point => new ExtremumPoint2(point.X, converter(point.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
            }

            return _internalPoints[degreeOfDerivation];
        }

        #region IFunction method implementations

        /// <summary>
        /// Gets or sets the position of a profile function.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public override ExtremumPoint Position
        {
            get { return _position; }
            set
            {
                // An equal point returns early, which avoids a cache reset, an Update and the
                // notifications.
                if (_position != null && _position.Equals(value))
                {
                    return;
                }

                _position = value;
                ResetInternalPoints();

                // While a batch operation has switched IsModelUpdateActive off, the normed
                // function is not updated for each intermediate change.
                if (IsModelUpdateActive)
                {
                    Update();
                }

                // Besides Position, the start velocity and acceleration are announced as changed
                // so that bound views re-read their scaled values.
                RaisePropertyChanged(nameof(Position));
                RaisePropertyChanged(nameof(VelocityStartCondition));
                RaisePropertyChanged(nameof(AccelerationStartCondition));
            }
        }

        /// <summary>
        /// Performs a deep copy of the object.
        /// </summary>
        /// <returns>
        /// A new fully qualified deep copy of the object
        /// </returns>
        public override object Clone()
        {
            // The normed function is cloned first so the copy gets its own normed instance;
            // BuildClonedObject then copies the scaled state onto it.
            ModifiedAccelerationTrapezoidFunction clonedObject = new ModifiedAccelerationTrapezoidFunction(NormedFunction.Clone() as INormedModifiedAccelerationTrapezoidFunction, Classification);

            BuildClonedObject(clonedObject);

            return clonedObject;
        }

        /// <summary>
        /// Resets the margin values of function, method sets min and max to zero.
        /// </summary>
        public override void ResetMarginValues()
        {
            // Model updates are switched off for the batch and switched back on in finally, even
            // if a setter throws.
            IsModelUpdateActive = false;

            try
            {
                // One zero value is passed to every adjustable setter; each setter unscales it
                // into its own field and pushes it to the normed function.
                INumber value = NumberFactory.CreateNumber(NumberKind.Zero);

                if (IsVelocityStartConditionAdjustable)
                {
                    VelocityStartCondition = value;
                }

                if (IsVelocityEndConditionAdjustable)
                {
                    VelocityEndCondition = value;
                }

                if (IsAccelerationStartConditionAdjustable)
                {
                    AccelerationStartCondition = value;
                }

                if (IsAccelerationEndConditionAdjustable)
                {
                    AccelerationEndCondition = value;
                }

                // IsJerkStartConditionAdjustable and IsJerkEndConditionAdjustable return false, so
                // these branches do not run and the throwing jerk setters are not reached.
                if (IsJerkStartConditionAdjustable)
                {
                    JerkStartCondition = value;
                }

                if (IsJerkEndConditionAdjustable)
                {
                    JerkEndCondition = value;
                }
            }
            finally
            {
                IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Builds the cloned object from an ScaledFunction.
        /// </summary>
        /// <param name="clonedComponent">The cloned component.</param>
        protected override void BuildClonedObject(ModelFunctionBase clonedComponent)
        {
            // A component of any other type is ignored without error.
            var clonedScaledFunction = clonedComponent as ModifiedAccelerationTrapezoidFunction;

            if (clonedScaledFunction == null) { return; }

            base.BuildClonedObject(clonedScaledFunction);

            // Fields are assigned directly rather than through the property setters, so the
            // clone's normed function, cache and notifications are not touched. _lambda likewise
            // bypasses the Lambda property.
            clonedScaledFunction._position = _position;
            clonedScaledFunction._endPosition = _endPosition;
            clonedScaledFunction._velocityStartCondition = _velocityStartCondition;
            clonedScaledFunction._velocityEndCondition = _velocityEndCondition;
            clonedScaledFunction._accelerationStartCondition = _accelerationStartCondition;
            clonedScaledFunction._accelerationEndCondition = _accelerationEndCondition;
            clonedScaledFunction._lambda = _lambda;
        }

        /// <summary>
        /// Resets the cached points and updates the boundary conditions of the normed function.
        /// </summary>
        public override void Update()
        {
            // The cache is cleared before the conditions are pushed again.
            ResetInternalPoints();

            UdateBoundaryConditions();
        }

        /// <summary>
        /// Updates the boundary conditions.
        /// </summary>
        private void UdateBoundaryConditions()
        {
            // Each non-null condition is scaled and then normalized again, so the normed function
            // follows the current scaling; for a null field the normed value is left as it was.
            if (_velocityStartCondition != null)
            {
                NormedModifiedAccelerationTrapezoidFunction.VelocityStartCondition = Normalize(VelocityType, Scale(VelocityType, _velocityStartCondition));
            }

            if (_velocityEndCondition != null)
            {
                NormedModifiedAccelerationTrapezoidFunction.VelocityEndCondition = Normalize(VelocityType, Scale(VelocityType, _velocityEndCondition));
            }

            if (_accelerationStartCondition != null)
            {
                NormedModifiedAccelerationTrapezoidFunction.AccelerationStartCondition = Normalize(AccelerationType, Scale(AccelerationType, _accelerationStartCondition));
            }

            if (_accelerationEndCondition != null)
            {
                NormedModifiedAccelerationTrapezoidFunction.AccelerationEndCondition = Normalize(AccelerationType, Scale(AccelerationType, _accelerationEndCondition));
            }
        }

        /// <summary>
        /// Gets or sets the end position of a profile function.
        /// </summary>
        /// <value>
        /// The end position.
        /// </value>
        public override ExtremumPoint EndPosition
        {
            get { return _endPosition; }
            set
            {
                if (_endPosition != null && _endPosition.Equals(value))
                {
                    return;
                }

                _endPosition = value;
                ResetInternalPoints();

                if (IsModelUpdateActive)
                {
                    Update();
                }

                // The end velocity and acceleration are announced along with EndPosition,
                // mirroring what the Position setter does for the start conditions.
                RaisePropertyChanged(nameof(EndPosition));
                RaisePropertyChanged(nameof(VelocityEndCondition));

                RaisePropertyChanged(nameof(AccelerationEndCondition));
            }
        }

        internal override void Initialize(INumberSet scaleFactor, HorizontalMeasureSystem horizontalMeasureSystem, IVerticalMeasureSystem verticalMeasureSystem, int x1, ExtremumPoint y1, ExtremumPoint y2)
        {
            base.Initialize(scaleFactor, horizontalMeasureSystem, verticalMeasureSystem, x1, y1, y2);

            // Lambda 0.5 places the switch point in the middle of the interval; FlipHorizontally
            // mirrors it from there.
            Lambda = NumberFactory.CreateNumber(0.5);

            if (NormedModifiedAccelerationTrapezoidFunction != null)
            {
                // Conditions are read back from the normed function through Denormalize and then
                // Unscale, mirroring the setters, which store Unscale(value) and push
                // Normalize(value).
                _velocityStartCondition = Unscale(VelocityType, Denormalize(VelocityType, NormedModifiedAccelerationTrapezoidFunction.VelocityStartCondition));
                _velocityEndCondition = Unscale(VelocityType, Denormalize(VelocityType, NormedModifiedAccelerationTrapezoidFunction.VelocityEndCondition));
                _accelerationStartCondition = Unscale(AccelerationType, Denormalize(AccelerationType, NormedModifiedAccelerationTrapezoidFunction.AccelerationStartCondition));
                _accelerationEndCondition = Unscale(AccelerationType, Denormalize(AccelerationType, NormedModifiedAccelerationTrapezoidFunction.AccelerationEndCondition));
            }
            else
            {
                // Without a normed function of the expected type, all four conditions start at
                // zero, created through scaleFactor.
                _velocityStartCondition = scaleFactor.CreateNumber(NumberKind.Zero);
                _velocityEndCondition = scaleFactor.CreateNumber(NumberKind.Zero);
                _accelerationStartCondition = scaleFactor.CreateNumber(NumberKind.Zero);
                _accelerationEndCondition = scaleFactor.CreateNumber(NumberKind.Zero);
            }
        }

        #endregion IFunction method implementations

        #region Supported functions for Command Factory

        /// <summary>
        /// Flips the acceleration trapezoid function vertically , possibly changing another new property, no undolog
        /// </summary>
        public void FlipVertically()
        {
            // Model updates are off so that the two setter calls do not each trigger Update; the
            // flag is restored in finally.
            IsModelUpdateActive = false;

            try
            {
                // Only the Y values of the start and end points are swapped; the X range stays the
                // same.
                var tmp = Position.Y;
                Position = new ExtremumPoint2(Position.X, EndPosition.Y);
                EndPosition = new ExtremumPoint2(EndPosition.X, tmp);

                RaisePropertyChanged("FlipVertically");
            }
            finally
            {
                IsModelUpdateActive = true;
            }
        }

        /// <summary>
        /// Flips the acceleration trapezoid function horizontally, possibly changing another new property, no undolog
        /// </summary>
        public void FlipHorizontally()
        {
            IsModelUpdateActive = false;

            try
            {
                var tmp = Position.Y;
                Position = new ExtremumPoint2(Position.X, EndPosition.Y);
                EndPosition = new ExtremumPoint2(EndPosition.X, tmp);
                // Together with the Y swap above, Lambda is mirrored about the middle: 0.3 becomes
                // 0.7, and 0.5 stays 0.5.
                Lambda = NumberFactory.CreateNumber(NumberKind.One).Sub(Lambda);

                RaisePropertyChanged("FlipHorizontally");
            }
            finally
            {
                IsModelUpdateActive = true;
            }
        }

        #endregion Supported functions for Command Factory

        public override string ToString()
        {
            // The display text comes from the localized resources, not from the function's values.
            return Resources.LocalizedText06;
        }

        /// <summary>
        /// Called when [lambda changed].
        /// </summary>
        protected override void OnLambdaChanged()
        {
            // The switch point used in GetInternalPoints depends on Lambda, so the cached points
            // are dropped.
            ResetInternalPoints();

            RaisePropertyChanged("ShiftTimingValue");
            RaisePropertyChanged("Lambda");
        }

        /// <summary>
        /// The jerk conditions cannot be adjusted; they are read from the curve.
        /// </summary>
        public bool IsJerkStartConditionAdjustable
        {
            get { return false; }
        }

        public INumber JerkStartCondition
        {
            get
            {
                // Evaluates the curve at derivation degree JerkDerivation at the start point, so
                // the result follows whatever the other conditions produce.
                return Evaluate(JerkDerivation, Position.X);
            }

            set
            {
                // Writing is rejected; callers check IsJerkStartConditionAdjustable first, as
                // ResetMarginValues does.
                throw new NotSupportedException();
            }
        }

        public bool IsJerkEndConditionAdjustable
        {
            get { return false; }
        }

        public INumber JerkEndCondition
        {
            get
            {
                // Same as JerkStartCondition, but evaluated at the end point.
                return Evaluate(JerkDerivation, EndPosition.X);
            }

            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
