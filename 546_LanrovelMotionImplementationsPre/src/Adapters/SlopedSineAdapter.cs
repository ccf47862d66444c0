using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// This class implements the <see cref="ISlopedSineAdapter"/> interface. 
    /// It adapts a <see cref="ISlopedSineFunction"/> object for viewing purposes.
    /// </summary>
    public class SlopedSineAdapter : AsymmetricObjectAdapter, ISlopedSineAdapter
    {
        private readonly ISlopedSineFunction _slopedSineFunction;

        /// <summary>
        /// if true the control points were swapped,
        /// i.e. the first control point moved to the last position
        /// and the last moved to the first.
        /// </summary>
        private bool _controlPointsSwapped;

        /// <summary>
        /// Initializes a new instance of the <see cref="SlopedSineAdapter"/> class.
        /// </summary>
        /// <param name="slopedSineFunction">The model object to adapt.</param>
        /// <param name="hMeasureSystemAdapter">measure system for horizontal axis</param>
        /// <param name="vMeasureSystemAdapter">measure system for vertical axis</param>
        public SlopedSineAdapter(ISlopedSineFunction slopedSineFunction, MeasureSystemObjectAdapter hMeasureSystemAdapter, MeasureSystemObjectAdapter vMeasureSystemAdapter)
            : base(slopedSineFunction, hMeasureSystemAdapter, vMeasureSystemAdapter)
        {
            _slopedSineFunction = slopedSineFunction;
        }

        /// <summary>
        /// Gets the velocity start condition.
        /// </summary>
        /// <value>The velocity start condition.</value>
        public INumber VelocityStartCondition
        {
            get
            {
                return _slopedSineFunction.VelocityStartCondition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the velocity start condition is read-only.
        /// </summary>
        public bool IsVelocityStartConditionReadOnly
        {
            // Read-only is the inverse of the model's adjustable flag; the same rule holds for
            // each boundary condition below.
            get { return _slopedSineFunction.IsVelocityStartConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// Gets the velocity end condition.
        /// </summary>
        /// <value>The velocity end condition.</value>
        public INumber VelocityEndCondition
        {
            get
            {
                return _slopedSineFunction.VelocityEndCondition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the velocity end condition is read-only.
        /// </summary>
        public bool IsVelocityEndConditionReadOnly
        {
            get { return _slopedSineFunction.IsVelocityEndConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// Gets the acceleration start condition.
        /// </summary>
        /// <value>The acceleration start condition.</value>
        public INumber AccelerationStartCondition
        {
            get
            {
                return _slopedSineFunction.AccelerationStartCondition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the acceleration start condition is read-only.
        /// </summary>
        public bool IsAccelerationStartConditionReadOnly
        {
            get { return _slopedSineFunction.IsAccelerationStartConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// Gets the acceleration end condition.
        /// </summary>
        /// <value>The acceleration end condition.</value>
        public INumber AccelerationEndCondition
        {
            get
            {
                return _slopedSineFunction.AccelerationEndCondition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the acceleration end condition is read-only.
        /// </summary>
        public bool IsAccelerationEndConditionReadOnly
        {
            get { return _slopedSineFunction.IsAccelerationEndConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// Gets the jerk start condition.
        /// </summary>
        /// <value>The jerk start condition.</value>
        public INumber JerkStartCondition
        {
            get
            {
                return _slopedSineFunction.JerkStartCondition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the jerk start condition is read-only.
        /// </summary>
        public bool IsJerkStartConditionReadOnly
        {
            get { return _slopedSineFunction.IsJerkStartConditionAdjustable ? false : true; }
        }

        /// <summary>
        /// Gets the jerk end condition.
        /// </summary>
        /// <value>The jerk end condition.</value>
        public INumber JerkEndCondition
        {
            get
            {
                return _slopedSineFunction.JerkEndCondition;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the jerk end condition is read-only.
        /// </summary>
        public bool IsJerkEndConditionReadOnly
        {
            get { return _slopedSineFunction.IsJerkEndConditionAdjustable ? false : true; }
        }

        #region IElementAdapter Members

        /// <summary>
        /// Gets the minimum number of control points needed to draw the curve.
        /// </summary>
        public override int MinimumPoints
        {
            get
            {
                // The count comes from a shared environment setting, not from the number of points
                // this adapter holds.
                return Common.Environment.MinimumPointCount;
            }
        }

        /// <summary>
        /// Gets the lambda value of the curve.
        /// </summary>
        public override INumber Lambda
        {
            get { return _slopedSineFunction.Lambda; }
        }

        /// <summary>
        /// Gets the control points defining the curve.
        /// </summary>
        /// <param name="degreeOfDerivation">The degree of derivation.</param>
        /// <returns>
        /// The control points.
        /// </returns>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            List<IPoint> list = new List<IPoint>();

            // Only degree 0 yields points; every higher derivative gets an empty read-only list,
            // never null.
            if (degreeOfDerivation == 0)
            {
                list.AddRange(ControlPoints);
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Called after the aspect ratio is changed. 
        /// Updates the control points of the adapter.
        /// </summary>
        /// <param name="propertyName">
        /// the name of the property whose change invoked the control points update
        /// </param>
        /// <param name="aspectRatio">new aspect ratio value</param>
        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // Returning early also skips storing the new aspect ratio, so updates received while
            // suspended are lost rather than queued.
            if (IsControlPointUpdateSuspended)
            {
                // while suspending updates, all property changed events will be
                // ignored
                return;
            }

            // The aspect ratio is stored before the property name check, so it is updated even
            // when the name matches no branch.
            AspectRatio = aspectRatio;

            if (propertyName == "Position" || propertyName == "Lambda" || propertyName == "Length" ||
                propertyName == "HeightIncrement" || propertyName == "Difference")
            {
                // The points are rebuilt from the model instead of being edited in place, so after
                // this the list holds exactly two entries: start at 0, end at 1.
                ControlPoints.Clear();

                ControlPoints.Add(_slopedSineFunction.Position);
                ControlPoints.Add(_slopedSineFunction.EndPosition);

                UpdateMinimumAndMaximum();

                // Only "Position" is raised here, even though both control points were rebuilt.
                InvokePropertyChanged("Position");
            }
            else if(propertyName == "EndPosition")
            {
                // An end position change keeps the existing control points and only recalculates
                // the bounds before notifying.
                UpdateMinimumAndMaximum();

                // update end control point location
                InvokePropertyChanged("EndPosition");

            }
        }

        /// <summary>
        /// Initializes the adapter. This adapter needs no further initialization.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Gets the default control points.
        /// </summary>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="aspectRatio">aspect ratio value</param>
        /// <returns>
        /// The default control points
        /// </returns>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint,
                                                                          INumber aspectRatio)
        {
            AspectRatio = aspectRatio;
            // The array has two slots, so the collection holds start and end; its count is 2.
            IPoint[] initializer = new IPoint[2];
            initializer[0] = startPoint;
            initializer[1] = endPoint;

            Collection<IPoint> points = new Collection<IPoint>(initializer);

            return points;
        }

        /// <summary>
        /// Relocates the control point to the given location.
        /// </summary>
        /// <param name="controlPointIndex">index of the control point (0 or 1)</param>
        /// <param name="location">the new location</param>
        /// <returns>true if the control points were swapped; false otherwise</returns>
        /// <remarks>
        /// after the relocation the start and end positions of the function are set
        /// to the first and second control points
        /// </remarks>
        public override bool RelocateControlPoint(int controlPointIndex, IPoint location)
        {
            if (controlPointIndex > -1 && controlPointIndex < ControlPoints.Count)
            {
                IPoint current = ControlPoints[controlPointIndex];

                // Relocating to the same location is skipped, so no model write or change
                // notification happens for a click without movement.
                if (current != null && !current.Equals(location))
                {
                    ControlPoints[controlPointIndex] = location;

                    // The start position is taken from index 0 and the end position from index 1,
                    // whichever index was moved.
                    _slopedSineFunction.Position = ControlPoints[0];
                    _slopedSineFunction.EndPosition = ControlPoints[1];

                    // The swap check runs after the model update, so the value passed to
                    // EndPosition is the point at index 1 before any swap.
                    _controlPointsSwapped = CheckAndSwapControlPoints();
                    UpdateMinimumAndMaximum();

                    InvokePropertyChanged("SlopedSineControlPoint");
                }
            }

            // If the index is out of range, the point is null, or the location is unchanged,
            // nothing is updated and the result of the last relocation is returned again.
            return _controlPointsSwapped;
        }

        /// <summary>
        /// Slides the object in X and Y directions.
        /// </summary>
        /// <param name="deltaX">delta x</param>
        /// <param name="deltaY">delta y</param>
        /// <returns>true if the slide results in valid control points, 
        /// false if a participating control point position is not valid</returns>
        public override bool SlideObject(INumber deltaX, INumber deltaY)
        {
            // The invariant culture keeps the trace text the same on every system locale.
            ComponentAdapter.Log.Trace(String.Format(CultureInfo.InvariantCulture, "SlopedSineAdapter.SlideObject begin: ID: {0}", ComponentId));

            // A zero shift in both directions changes nothing and raises no SlideObject
            // notification, but the method still returns true.
            if (!deltaX.IsEqualTo(0) || !deltaY.IsEqualTo(0))
            {
                List<IPoint> listOfPoints = new List<IPoint>();
                for (int index = 0; index < ControlPoints.Count; index++)
                {
                    IPoint point = ControlPoints[index];

                    // A new point is created instead of changing the stored one, so a failed check
                    // later in the loop leaves the current control points untouched.
                    point = new Point2D(point.X.Add(deltaX), point.Y.Add(deltaY));

                    // Only points for which IsStartOrEnd is true are checked; if any check fails
                    // the method returns before anything is changed, so the control points are
                    // either all moved or left as they were.
                    if (IsStartOrEnd(index) && !CanRelocateControlPointTo(index, point))
                    {
                        return false;
                    }

                    listOfPoints.Add(point);
                }

                // The list is replaced only after every shifted point is built and checked; this
                // keeps the order, so index 0 stays the start and index 1 the end.
                ControlPoints.Clear();

                foreach (IPoint controlPoint in listOfPoints)
                {
                    ControlPoints.Add(controlPoint);
                }

                InvokePropertyChanged("SlideObject");
            }

            ComponentAdapter.Log.Trace(String.Format(CultureInfo.InvariantCulture, "SlopedSineAdapter.SlideObject end: ID: {0}", ComponentId));

            return true;
        }

        /// <summary>
        /// Confirms wether the control point at the provided index is the start or 
        /// the end control point.
        /// </summary>
        /// <param name="controlPointIndex">the index of the control point</param>
        /// <returns>true if the control point is start or end control point; false otherwise</returns>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // Returns true for index 0 (start) and index 1 (end), and false for every other index.
            return (controlPointIndex == 0 || controlPointIndex == 1) ? true : false;
        }

        /// <summary>
        /// Gets the index of the opposite end control point.
        /// </summary>
        /// <param name="controlPointIndex">the index of the start or end control point</param>
        /// <returns>the index of the opposite end control point</returns>
        public override int OppositeEnd(int controlPointIndex)
        {
            // Maps 0 to 1 and 1 to 0; other inputs give indices outside the two end points, for
            // example 2 gives -1.
            return 1 - controlPointIndex;
        }

        /// <summary>
        /// Gets the index of a control point for the given value.
        /// </summary>
        /// <param name="value">the value to look up</param>
        /// <returns>always null for this adapter</returns>
        internal override int? TryGetControlPointIndex(int value)
        {
            // No value is ever mapped to a control point index by this adapter.
            return null;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return _slopedSineFunction.ToString();
        }

        #endregion
    }
}
