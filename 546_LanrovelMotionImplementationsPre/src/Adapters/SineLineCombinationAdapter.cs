namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;

    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    /// <summary>
    /// Contains all logic to adapt to aspect ratio and measure system of the profile designer
    /// </summary>
    public class SineLineCombinationAdapter : AsymmetricObjectAdapter,
        CoefficientAdapter,
        ILambdaAdapter,
        GraphicalObjectAdapter2,
        CurveAdapter,
        IComponentAdapter,
        IElementAdapter,
        INotifyPropertyChanged,
        IAspectRatioAdapter,
        IPresenterElement,
        ICoefficientAdapter,
        IControlPointsAdapter,
        AccelerationStartAdapter,
        AccelerationEndAdapter,
        IAspectRatioAdapter2,
        ISineLineCombinationAdapter
    {
        /// <summary>
        ///  internal function
        /// </summary>
        private readonly ISineLineCombinationFunction sineLineFunction;

        /// <summary>
        /// The end point was relocated
        /// </summary>
        private bool isRelocated;

        /// <summary>
        /// Initializes a new instance of the <see cref="SineLineCombinationAdapter"/> class.
        /// </summary>
        /// <param name="sineLineCombinationFunction">The sine line function.</param>
        /// <param name="hMeasureSystemAdapter">The horizontal measure system adapter.</param>
        /// <param name="vMeasureSystemAdapter">The vertical measure system adapter.</param>
        public SineLineCombinationAdapter(ISineLineCombinationFunction sineLineCombinationFunction, MeasureSystemObjectAdapter hMeasureSystemAdapter, MeasureSystemObjectAdapter vMeasureSystemAdapter)
            : base(sineLineCombinationFunction, hMeasureSystemAdapter, vMeasureSystemAdapter)
        {
            this.sineLineFunction = sineLineCombinationFunction;
        }

        /// <summary>
        /// Gets the velocity start condition of the end point.
        /// </summary>
        /// <value>The velocity start condition condition.</value>
        public INumber VelocityStartCondition
        {
            get { return this.sineLineFunction.VelocityStartCondition; }
        }

        /// <summary>
        /// Gets a value indicating whether the velocity start condition is adjustable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the velocity start condition cannot be adjusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsVelocityStartConditionReadOnly
        {
            // The adapter shows a read-only flag, so the function's adjustable flag is inverted
            // here and in the matching properties below.
            get { return this.sineLineFunction.IsVelocityStartConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the velocity end condition of the end point.
        /// </summary>
        /// <value>The velocity end condition</value>
        public INumber VelocityEndCondition
        {
            get { return this.sineLineFunction.VelocityEndCondition; }
        }

        /// <summary>
        /// Gets a value indicating whether the velocity end condition is adjustable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the velocity end condition cannot be adjusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsVelocityEndConditionReadOnly
        {
            get { return this.sineLineFunction.IsVelocityEndConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the acceleration start condition of the end point.
        /// </summary>
        /// <value>The acceleration start condition.</value>
        public INumber AccelerationStartCondition
        {
            get { return this.sineLineFunction.AccelerationStartCondition; }
        }

        /// <summary>
        /// Gets a value indicating whether the acceleration start condition is adjustable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the acceleration start condition cannot be adjusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsAccelerationStartConditionReadOnly
        {
            get { return this.sineLineFunction.IsAccelerationStartConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the acceleration end condition of the end point.
        /// </summary>
        /// <value>The acceleration end condition.</value>
        public INumber AccelerationEndCondition
        {
            get { return this.sineLineFunction.AccelerationEndCondition; }
        }

        /// <summary>
        /// Gets a value indicating whether the acceleration end condition is adjustable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the acceleration end condition cannot be adjusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsAccelerationEndConditionReadOnly
        {
            get { return this.sineLineFunction.IsAccelerationEndConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the jerk start condition of the end point.
        /// </summary>
        /// <value>The jerk start condition.</value>
        public INumber JerkStartCondition
        {
            get { return this.sineLineFunction.JerkStartCondition; }
        }

        /// <summary>
        /// Gets a value indicating whether the jerk start condition is adjustable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the jerk start condition cannot be adjusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsJerkStartConditionReadOnly
        {
            get { return this.sineLineFunction.IsJerkStartConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the jerk end condition of the end point.
        /// </summary>
        /// <value>The jerk end condition.</value>
        public INumber JerkEndCondition
        {
            get { return this.sineLineFunction.JerkEndCondition; }
        }

        /// <summary>
        /// Gets a value indicating whether the jerk end condition is adjustable.
        /// </summary>
        /// <value>
        /// <c>true</c> if the jerk end condition cannot be adjusted; otherwise, <c>false</c>.
        /// </value>
        public bool IsJerkEndConditionReadOnly
        {
            get { return this.sineLineFunction.IsJerkEndConditionAdjustable == false; }
        }

        /// <summary>
        /// Gets the minimum points.
        /// </summary>
        /// <value>The minimum points or 0 based indexes.</value>
        public override int MinimumPoints
        {
            // The minimum comes from a shared setting, not from this class; IsStartOrEnd depends
            // on this value matching the two points the list holds.
            get { return Environment.MinimumPointCount; }
        }

        /// <summary>
        /// Gets the lambda which is the position delta upon the object.
        /// </summary>
        /// <value>The lambda.</value>
        public override INumber Lambda
        {
            get { return this.sineLineFunction.Lambda; }
        }

        /// <summary>
        /// Gets the control points for a given degree.
        /// </summary>
        /// <param name="degreeOfDerivation">The degree of derivation.</param>
        /// <returns>
        /// A collection of points that represent the designed points of the function
        /// </returns>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            List<IPoint> points = new List<IPoint>();
            // Only degrees 0 and 2 give points; any other degree, including velocity at 1, returns
            // an empty collection, not null.
            switch (degreeOfDerivation)
            {
                case 0:
                    // Control points
                    points.AddRange(this.ControlPoints);
                    break;

                // At degree 2 the X values come from the start and end positions, so the two
                // acceleration points line up with the segment ends; for example, a segment from X
                // 0 to X 5 gives points at X 0 and X 5.
                case 2:
                    // acceleration start condition
                    points.Add(new Point2D(this.Position.X, this.AccelerationStartCondition));

                    // acceleration end condition
                    points.Add(new Point2D(this.EndPosition.X, this.AccelerationEndCondition));
                    break;
            }

            return points.AsReadOnly();
        }

        /// <summary>
        /// Updates control points independent of changes in the measure system.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While updates are suspended the call returns before the aspect ratio is stored, so
            // that value from the call is lost, not applied later.
            if (this.IsControlPointUpdateSuspended)
            {
                return;
            }

            // Update adapter
            this.AspectRatio = aspectRatio;
            // Any other property name only stores the aspect ratio and raises no change event.
            switch (propertyName)
            {
                // These three changes alter where the segment starts or ends, so the two points
                // are read again from the function, start first, then end, keeping index 0 as the
                // start and index 1 as the end.
                case "ControlPoints":
                case "EndPosition":
                case "Lambda":
                    this.ControlPoints.Clear();
                    this.ControlPoints.Add(this.sineLineFunction.Position);
                    this.ControlPoints.Add(this.sineLineFunction.EndPosition);
                    this.UpdateMinimumAndMaximum();
                    this.InvokePropertyChanged("ControlPoints");
                    break;

                // The acceleration end value is shown as a point at degree 2, so the bounds are
                // recomputed and listeners for the control points are told as well, even though
                // the list itself is unchanged.
                case "AccelerationEndCondition":
                    this.UpdateMinimumAndMaximum();
                    this.InvokePropertyChanged("AccelerationEndCondition");
                    this.InvokePropertyChanged("ControlPoints");
                    break;

                // The list is read again from the function, the bounds are recomputed and listeners
                // are told that both the position and the control points changed.
                case "Position":
                    this.ControlPoints.Clear();
                    this.ControlPoints.Add(this.sineLineFunction.Position);
                    this.ControlPoints.Add(this.sineLineFunction.EndPosition);
                    this.UpdateMinimumAndMaximum();
                    this.InvokePropertyChanged("Position");
                    this.InvokePropertyChanged("ControlPoints");
                    break;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Gets the default control points.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="aspectRatio">The aspect ratio.</param>
        /// <returns>
        /// A collection of control points
        /// </returns>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            this.AspectRatio = aspectRatio;
            // The default is always exactly two points, start then end, which matches OppositeEnd
            // and the rebuild in UpdateControlPoints.
            IPoint[] points = new IPoint[2];
            points[0] = startPoint;
            points[1] = endPoint;
            return new Collection<IPoint>(points);
        }

        /// <summary>
        /// Relocates the control point.
        /// </summary>
        /// <param name="controlPointIndex">Index of the control point.</param>
        /// <param name="location">The new location.</param>
        /// <returns>
        /// Indicates if the end point was relocated
        /// </returns>
        public override bool RelocateControlPoint(int controlPointIndex, IPoint location)
        {
            // An index outside the list is ignored instead of throwing.
            if (controlPointIndex > -1 && controlPointIndex < this.ControlPoints.Count)
            {
                IPoint existingPoint = this.ControlPoints[controlPointIndex];

                // Setting the same location again changes nothing and raises no event.
                if (existingPoint != null && !existingPoint.Equals(location))
                {
                    this.ControlPoints[controlPointIndex] = location;
                    // Index 0 is pushed to the function as the start position and index 1 as the
                    // end position.
                    this.sineLineFunction.Position = this.ControlPoints[0];
                    this.sineLineFunction.EndPosition = this.ControlPoints[1];

                    // Check if the control points are swaped
                    this.isRelocated = this.CheckAndSwapControlPoints();
                    this.UpdateMinimumAndMaximum();
                    this.InvokePropertyChanged("ControlPoints");
                }
            }

            // The flag is a field, so when the index is out of range or the location is unchanged
            // this returns the result of the last relocation that did change a point, not false.
            return this.isRelocated;
        }

        /// <summary>
        /// Slides the object.
        /// </summary>
        /// <param name="deltaX">The delta X.</param>
        /// <param name="deltaY">The delta Y.</param>
        /// <returns>
        /// True when the objects are slided, false otherwise
        /// </returns>
        public override bool SlideObject(INumber deltaX, INumber deltaY)
        {
            // The text is joined before formatting, so the string has no placeholders and the
            // culture argument has no effect on it.
            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture, "SlideObject for Sine Line Combination, for the Graph Block ID " + this.ComponentId));

            // Do nothing when there is no difference
            if (!deltaX.IsEqualTo(0) || !deltaY.IsEqualTo(0))
            {
                // Create a clone for the start and end point
                List<IPoint> newControlPoints = new List<IPoint>();

                for (int i = 0; i < this.ControlPoints.Count; i++)
                {
                    IPoint newPoint = this.ControlPoints[i];

                    // Add the delta upon the concerned coordinate, while preserving the other one
                    newPoint = new Point2D(newPoint.X.Add(deltaX), newPoint.Y.Add(deltaY));

                    // check only when start or end point are included
                    if (this.IsStartOrEnd(i) && !this.CanRelocateControlPointTo(i, newPoint))
                    {
                        return false;
                    }

                    newControlPoints.Add(newPoint);
                }

                // Update
                this.ControlPoints.Clear();
                foreach (var controlPoint in newControlPoints)
                {
                    this.ControlPoints.Add(controlPoint);
                }

                // Only the adapter's control points move here; the function is not given the new
                // start or end position in this method.
                this.InvokePropertyChanged("ControlPoints");
            }

            ComponentAdapter.Log.Trace(string.Format(CultureInfo.InvariantCulture, "SlideObject for Sine Line Combination, for the Graph Block ID " + this.ComponentId));

            return true;
        }

        /// <summary>
        /// Determines whether the given will be the start or end point.
        /// </summary>
        /// <param name="controlPointIndex">Index of the control point.</param>
        /// <returns>
        ///   <c>true</c> if the point will be the start or end point; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // The index is ignored: with exactly the minimum number of points every point counts
            // as a start or end point, and with any other count none does, so the relocation check
            // in SlideObject is skipped.
            return this.ControlPoints.Count == this.MinimumPoints ? true : false;
        }

        /// <summary>
        /// Returns the index of the opposite end.
        /// </summary>
        /// <param name="controlPointIndex">Index of the control point.</param>
        /// <returns>The index of the opposite</returns>
        public override int OppositeEnd(int controlPointIndex)
        {
            // This assumes only indexes 0 and 1; for example, 0 gives 1 and 1 gives 0, but 2 would
            // give -1.
            return 1 - controlPointIndex;
        }

        /// <summary>
        /// Gets the control point index belonging to the given index.
        /// </summary>
        /// <param name="controlPointIndex">Index of the control point.</param>
        /// <returns>
        /// Always <c>null</c>
        /// </returns>
        internal override int? TryGetControlPointIndex(int controlPointIndex)
        {
            // This segment has no control point mapping for any index, so callers always get null.
            return null;
        }

        /// <summary>
        /// Converts the <see cref="SineLineCombinationAdapter"/> to string.
        /// </summary>
        /// <returns>The string that represents the object</returns>
        public override string ToString()
        {
            return this.sineLineFunction.ToString();
        }

        /// <summary>
        /// Gets the coefficient, which is the duration in relation to other function 
        /// </summary>
        public INumber Coefficient
        {
            // The coefficient is read straight from the function's C value, with no scaling for
            // the measure system.
            get { return this.sineLineFunction.C; }
        }
    }
}
