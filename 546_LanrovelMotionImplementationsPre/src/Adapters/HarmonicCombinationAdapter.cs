using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Common;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    /// <summary>
    /// The Harmonic Combination Adapter wrapper around the HarmonicCombination Function
    /// </summary>
    public class HarmonicCombinationAdapter : AsymmetricObjectAdapter, IHarmonicCombinationAdapter
    {
        #region Constructors

        public HarmonicCombinationAdapter(IHarmonicCombinationFunction modelFunction,
                                          MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
                                          MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
            : base(modelFunction, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
        }

        #endregion

        #region Public Properties

        protected IHarmonicCombinationFunction HarmonicCombinationModel
        {
            // This yields null if the wrapped object is not a harmonic combination function. Every
            // member below then throws on access.
            get { return this.MathematicalObject as IHarmonicCombinationFunction; }
        }

        public override INumber Lambda
        {
            get { return HarmonicCombinationModel.Lambda; }
        }

        public INumber VelocityStartCondition
        {
            get { return HarmonicCombinationModel.VelocityStartCondition; }
        }

        public INumber VelocityEndCondition
        {
            get { return HarmonicCombinationModel.VelocityEndCondition; }
        }

        public INumber AccelerationStartCondition
        {
            get { return HarmonicCombinationModel.AccelerationStartCondition; }
        }

        public INumber AccelerationEndCondition
        {
            get { return HarmonicCombinationModel.AccelerationEndCondition; }
        }

        public bool IsVelocityStartConditionReadOnly
        {
            // The read-only flags are the inverse of the model's adjustable flags, so a condition
            // is editable only when the model allows it.
            get { return !((IHarmonicCombinationFunction)HarmonicCombinationModel).IsVelocityStartConditionAdjustable; }
        }

        public bool IsVelocityEndConditionReadOnly
        {
            get { return !((IHarmonicCombinationFunction)HarmonicCombinationModel).IsVelocityEndConditionAdjustable; }
        }

        public bool IsAccelerationStartConditionReadOnly
        {
            get { return !((IHarmonicCombinationFunction)HarmonicCombinationModel).IsAccelerationStartConditionAdjustable; }
        }

        public bool IsAccelerationEndConditionReadOnly
        {
            get { return !((IHarmonicCombinationFunction)HarmonicCombinationModel).IsAccelerationEndConditionAdjustable; }
        }

        /// <summary>
        /// Gets the minimum of points required for control points.
        /// </summary>
        /// <value>The minimum points of control points.</value>
        public override int MinimumPoints
        {
            // The minimum comes from the shared environment setting, not from this segment's own
            // point count.
            get { return Lanrovel.Motion.Common.Environment.MinimumPointCount; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the control points for the given degree of derivation.
        /// </summary>
        /// <param name="degreeOfDerivation">The degree of derivation.</param>
        /// <returns></returns>
        public override System.Collections.ObjectModel.ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            List<IPoint> returnValue = new List<IPoint>();

            // Degree 0 returns the position points. Degrees 1 and 2 return only the adjustable
            // conditions, placed at the start or end X with the condition value as Y. Any other
            // degree yields an empty list.
            switch (degreeOfDerivation)
            {
                // Position control points.
                case 0:
                    returnValue.AddRange(ControlPoints);
                    break;

                // Velocity control points.
                case 1:

                    if (!IsVelocityStartConditionReadOnly)
                    {
                        returnValue.Add(new Point2D(this.Position.X, VelocityStartCondition));
                    }

                    if (!IsVelocityEndConditionReadOnly)
                    {
                        returnValue.Add(new Point2D(this.EndPosition.X, VelocityEndCondition));
                    }

                    break;

                // Acceleration control points
                case 2:

                    if (!IsAccelerationStartConditionReadOnly)
                    {
                        returnValue.Add(new Point2D(this.Position.X, AccelerationStartCondition));
                    }
                    if (!IsAccelerationEndConditionReadOnly)
                    {
                        returnValue.Add(new Point2D(this.EndPosition.X, AccelerationEndCondition));
                    }
                    break;

            }
            // A read-only copy is returned, so callers cannot alter ControlPoints through it.
            return returnValue.AsReadOnly();
        }

        /// <summary>
        /// Updates the control points of the model based on the adapter when a specified property value changes that affects the control points of the model.
        /// </summary>
        /// <param name="propertyName">The name of the property which was changed.</param>
        /// <param name="aspectRatio">Aspect Ratio to know if the velocity or acceleration and scaled</param>
        /// <returns></returns>
        public override void UpdateControlPoints(String propertyName, INumber aspectRatio)
        {
            // This returns before AspectRatio is stored, so the ratio stays at its previous value
            // while updates are suspended.
            if (IsControlPointUpdateSuspended)
            {
                return;
            }
            AspectRatio = aspectRatio;

            bool doRefetch = false;
            List<IPoint> updateControlPoints = new List<IPoint>();
            // Only these property names rebuild the points. Any other name just stores the aspect
            // ratio and leaves ControlPoints untouched.
            switch (propertyName)
            {
                case nameof(Position):
                case nameof(EndPosition):
                case nameof(HorizontalMeasureSystem):
                case nameof(Lambda):
                case nameof(Constant):
                case nameof(IsCountingRanges):
                case nameof(DisplacementOffset):
                    {
                        //: update the function with new geometry
                        INumber udistance = (this.Position.X.IsLessThan(this.HorizontalMeasureSystem.ActualRangeMin) ? this.HorizontalMeasureSystem.ActualRangeMin : this.Position.X);
                        // Both ends are clamped to the horizontal measure system's actual range.
                        // This keeps handles inside the visible range when the segment reaches
                        // past it.
                        INumber edistance = (this.EndPosition.X.IsGreaterThan(this.HorizontalMeasureSystem.ActualRangeMax) ? this.HorizontalMeasureSystem.ActualRangeMax : this.EndPosition.X);

                        INumber tolerance = this.Position.X.Factory.ToleranceOffsetValue;
                        // The clamped span is divided by a table constant, capped at a second
                        // constant, and then raised to the factory tolerance. The tolerance floor
                        // comes last, so it wins even over the cap. If start and end share the
                        // same X, the span is 0 and the offset becomes the tolerance, which keeps
                        // the handle off the end point.
                        INumber distance = edistance.Sub(udistance).Div(ConstantTable.Get2(84));
                        distance = distance.IsLessThan(ConstantTable.Get2(14)) ? distance : NumberFactory.CreateNumber(ConstantTable.Get2(14));
                        distance = distance.IsLessThan(tolerance) ? tolerance : distance;
                        // With a zero vertical offset, each velocity handle sits on the position
                        // curve itself. Negating it at the end only mirrors the start handle.
                        INumber velocityDistance = distance.Factory.CreateNumber(0);

                        //: now update the control points accordingly
                        updateControlPoints.Add(HarmonicCombinationModel.Position);

                        // While a user drag is active, the point at the selected index is kept as
                        // given rather than recomputed. This stops the dragged handle snapping
                        // back onto the curve.
                        if (OverrideWithUserControlPoint != null)
                        {
                            if (!IsVelocityStartConditionReadOnly)
                            {
                                if (SelectedControlPointIndex == 1)
                                {
                                    // we're working the user control point
                                    updateControlPoints.Add(OverrideWithUserControlPoint);
                                }
                                else
                                {
                                    // re-calc the current control point location
                                    updateControlPoints.Add(GetDisplacementControlPointLocation(this.HarmonicCombinationModel.Position, distance, velocityDistance));
                                }
                            }
                            if (!IsVelocityEndConditionReadOnly)
                            {
                                if (SelectedControlPointIndex == updateControlPoints.Count)
                                {
                                    // we're working the user control point
                                    updateControlPoints.Add(OverrideWithUserControlPoint);
                                }
                                else
                                {
                                    // re-calc the current control point location
                                    updateControlPoints.Add(GetDisplacementControlPointLocation(this.HarmonicCombinationModel.EndPosition, distance.Mul(-1), velocityDistance.Mul(-1)));
                                }
                            }
                        }
                        else
                        {
                            // re-calc the current control point locations
                            if (!IsVelocityStartConditionReadOnly)
                            {
                                updateControlPoints.Add(GetDisplacementControlPointLocation(this.HarmonicCombinationModel.Position, distance, velocityDistance));
                            }
                            if (!IsVelocityEndConditionReadOnly)
                            {
                                // The end handle uses the negated offset so it moves inward from
                                // the end point toward the start.
                                updateControlPoints.Add(GetDisplacementControlPointLocation(this.HarmonicCombinationModel.EndPosition, distance.Mul(-1), velocityDistance.Mul(-1)));
                            }
                        }

                        updateControlPoints.Add(HarmonicCombinationModel.EndPosition);
                        doRefetch = true;
                    }
                    break;

            }

            if (doRefetch)
            {
                // update the local control points
                this.ControlPoints.Clear();
                foreach (IPoint point in updateControlPoints)
                {
                    this.ControlPoints.Add(point);
                }

                // update control point values
                UpdateMinimumAndMaximum();

                // Position is raised for every triggering property, not only for Position itself.
                InvokePropertyChanged(nameof(Position));
            }


        }

        /// <summary>
        /// Gets the default control points associated with the given DegreeOfDerivation for end points.
        /// </summary>
        /// <param name="startPoint">Start point used to recalculate the control points</param>
        /// <param name="endPoint">End point used to recalculate the control points</param>
        /// <comments>This function outputs the control points in the best format to agree with the spline and drag control points</comments>
        protected override System.Collections.ObjectModel.Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            AspectRatio = aspectRatio;
            INumber udistance = (this.Position.X.IsLessThan(this.HorizontalMeasureSystem.ActualRangeMin) ? this.HorizontalMeasureSystem.ActualRangeMin : this.Position.X);
            INumber edistance = (this.EndPosition.X.IsGreaterThan(this.HorizontalMeasureSystem.ActualRangeMax) ? this.HorizontalMeasureSystem.ActualRangeMax : this.EndPosition.X);

            INumber tolerance = this.Position.X.Factory.ToleranceOffsetValue;
            // This must stay in step with UpdateControlPoints, so that default and refreshed
            // handles land in the same place. The offset comes from the adapter's own positions,
            // but the handles are placed relative to startPoint and endPoint.
            INumber distance = edistance.Sub(udistance).Div(ConstantTable.Get2(84));
            distance = distance.IsLessThan(ConstantTable.Get2(14)) ? distance : NumberFactory.CreateNumber(ConstantTable.Get2(14));
            distance = distance.IsLessThan(tolerance) ? tolerance : distance;
            INumber velocityDistance = distance.Factory.CreateNumber(0);
            Collection<IPoint> returnValue = new Collection<IPoint>() { startPoint };

            if (!IsVelocityStartConditionReadOnly)
            {
                returnValue.Add(GetDisplacementControlPointLocation(startPoint, distance, velocityDistance));
            }

            if (!IsVelocityEndConditionReadOnly)
            {
                returnValue.Add(GetDisplacementControlPointLocation(endPoint, distance.Mul(-1), velocityDistance.Mul(-1)));
            }

            returnValue.Add(endPoint);
            return returnValue;
        }


        /// <summary>
        /// Returns wether the control point index selected is either the start or end point of the spline function.
        /// </summary>
        /// <param name="controlPointIndex">The control point to check.</param>
        /// <returns>True or False to indicate the evaluation.</returns>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // With 4 or fewer points, every index counts as start or end. Above 4, only index 0
            // and the last index do.
            if (ControlPoints.Count == 4)
            {
                return true;
            }
            else if (ControlPoints.Count > 4)
            {
                if (controlPointIndex > 0)
                {
                    return controlPointIndex < (ControlPoints.Count - 1) ? false : true;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Determines the opposite point across the hermit abscissa. (optional vector pointers).
        /// </summary>
        /// <param name="controlPointIndex">The control point offset index to determine the opposite.</param>
        /// <returns>the control point offset index of the opposite control point.</returns>
        public override int OppositeEnd(int controlPointIndex)
        {
            // This mirrors the index across the list. For example, with 4 points, index 1 maps to
            // 2 and index 0 maps to 3.
            return (ControlPoints.Count - 1) - controlPointIndex;
        }

        /// <summary>
        /// Returns the piece number associated with the control point mouse down for a hermite combination.
        /// </summary>
        /// <param name="controlPointIndex">The control point offset index to determine the opposite.</param>
        /// <returns>Nullable Integer: The piece number or null if not valid</returns>
        internal override int? GetDefaultSelectedPiece(int controlPointIndex)
        {
            // Indexes that are not listed here have no default piece and return null.
            switch (controlPointIndex)
            {
                case 0:
                    return 1;
                case 5:
                    return 4;
                case 1:
                    return 0;
                case 4:
                    return 5;

            }
            return null;
        }

        /// <summary>
        /// GetDisplacementControlPointLocation
        /// </summary>
        /// <param name="referencePosition">Start Point to Calculate Displacement</param>
        /// <param name="xDistance">Distance of the control point for X</param>
        /// <param name="yDistance">Distance of the control point for Y</param>
        /// <returns>Control Point</returns>
        public IPoint GetDisplacementControlPointLocation(IPoint referencePosition, INumber xDistance, INumber yDistance)
        {
            // X is shifted by xDistance. Y is read from the position curve (derivative 0) at that
            // X and then shifted by yDistance.
            INumber x = referencePosition.X.Add(xDistance);
            INumber y = HarmonicCombinationModel.Evaluate(0, x);

            y = y.Add(yDistance);

            return new Point2D(x, y);
        }
        #endregion

        #region Overrided Public Methods

        /// <summary>
        /// Returns the representation of the <see cref="HarmonicCombinationAdapter"/> object.
        /// </summary>
        /// <returns>String detailing the <see cref="HarmonicCombinationAdapter"/> object.</returns>
        public override string ToString()
        {
            // The text comes entirely from the wrapped model.
            return this.HarmonicCombinationModel.ToString();
        }

        #endregion

        public INumber JerkStartCondition
        {
            get { return HarmonicCombinationModel.JerkStartCondition; }
        }

        public bool IsJerkStartConditionReadOnly
        {
            get { return !((IHarmonicCombinationFunction)HarmonicCombinationModel).IsJerkStartConditionAdjustable; }
        }
		
        public INumber JerkEndCondition
        {
            get { return HarmonicCombinationModel.JerkEndCondition; }
        }

        public bool IsJerkEndConditionReadOnly
        {
            get { return !((IHarmonicCombinationFunction)HarmonicCombinationModel).IsJerkEndConditionAdjustable; }
        }
    }
}
