/*
 * Presents a modified-sine motion function to an editor as a curve with draggable control points.
 * Most properties pass straight through to the wrapped function, and a condition counts as
 * read-only when the function reports it as not adjustable. The stored points are start, start
 * velocity handle, end velocity handle and end. UpdateControlPoints and GetDefaultControlPoints
 * build them the same way, placing each velocity handle on a line through its endpoint. Both use a
 * scale ratio taken from the horizontal measure system. UpdateControlPoints does nothing while
 * control-point updates are suspended.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    public class ModifiedSineAdapter : AsymmetricObjectAdapter, IModifiedSineAdapter
    {
        #region Constructors

        public ModifiedSineAdapter(IModifiedSineFunction modifiedSineFunction, MeasureSystemObjectAdapter hMeasureSystemObjectAdapter, MeasureSystemObjectAdapter vMeasureSystemObjectAdapter) : base(modifiedSineFunction, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
        }

        #endregion
        #region Properties

        protected IModifiedSineFunction ModifiedSineFunction
        {
            // Uses a soft cast of the base MathematicalObject, so a non-modified-sine object gives
            // null and every pass-through getter below would then fail.
            get { return MathematicalObject as IModifiedSineFunction; }
        }

        #endregion
        #region IModifiedSineAdapter implementation

        public override INumber Lambda
        {
            get { return ModifiedSineFunction.Lambda; }
        }

        public INumber VelocityStartCondition
        {
            get { return ModifiedSineFunction.VelocityStartCondition; }
        }

        public INumber VelocityEndCondition
        {
            get { return ModifiedSineFunction.VelocityEndCondition; }
        }

        public INumber AccelerationStartCondition
        {
            get { return ModifiedSineFunction.AccelerationStartCondition; }
        }

        public INumber AccelerationEndCondition
        {
            get { return ModifiedSineFunction.AccelerationEndCondition; }
        }

        /// <summary>
        /// This flag and the other ReadOnly flags decide which handles GetControlPoints returns for
        /// the velocity and acceleration views.
        /// </summary>
        public bool IsVelocityStartConditionReadOnly
        {
            get { return ModifiedSineFunction.IsVelocityStartConditionAdjustable == false; }
        }

        public bool IsVelocityEndConditionReadOnly
        {
            get { return ModifiedSineFunction.IsVelocityEndConditionAdjustable == false; }
        }

        public bool IsAccelerationStartConditionReadOnly
        {
            get { return ModifiedSineFunction.IsAccelerationStartConditionAdjustable == false; }
        }

        public bool IsAccelerationEndConditionReadOnly
        {
            get { return ModifiedSineFunction.IsAccelerationEndConditionAdjustable == false; }
        }

        #endregion
        #region ICurveAdapter implementation 

        public override int MinimumPoints
        {
            get { return Common.Environment.MinimumPointCount; }
        }

        /// <summary>
        /// Degree 0 returns a copy of the stored points. Degrees 1 and 2 build points from the
        /// adjustable conditions only: the start condition at the start X and the end condition at
        /// the end X. Any other degree returns an empty list.
        /// </summary>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            List<IPoint> controlPoints = new List<IPoint>();

            switch (degreeOfDerivation)
            {
                case 0:
                    // Control Points of the Lambda Function itself
                    controlPoints.AddRange(ControlPoints);
                    break;
                case 1:
                    // Includes Velocity conditions
                    if (IsVelocityStartConditionReadOnly == false)
                    {
                        // The Y of this point is the velocity value itself, not a position, so it
                        // belongs to the derivative view.
                        controlPoints.Add(new Point2D(Position.X, VelocityStartCondition));
                    }

                    if (IsVelocityEndConditionReadOnly == false)
                    {
                        controlPoints.Add(new Point2D(EndPosition.X, VelocityEndCondition));
                    }
                    break;
                case 2:
                    // Includes Acceleration conditions
                    if (IsAccelerationStartConditionReadOnly == false)
                    {
                        controlPoints.Add(new Point2D(Position.X, AccelerationStartCondition));
                    }

                    if (IsAccelerationEndConditionReadOnly == false)
                    {
                        controlPoints.Add(new Point2D(EndPosition.X, AccelerationEndCondition));
                    }
                    break;
            }

            return controlPoints.AsReadOnly();
        }

        /// <summary>
        /// The aspectRatio is stored before anything else so that later handle placement uses the
        /// caller's current view proportions.
        /// </summary>
        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            if (IsControlPointUpdateSuspended)
            {
                return;
            }

            AspectRatio = aspectRatio;

            bool bInvokePropertyChanged = false;
            List<IPoint> currentControlPoints = new List<IPoint>();

            switch (propertyName)
            {
                // The literal "ModifiedSine" and every condition name, jerk included, trigger the
                // same full rebuild of the control points.
                case "ModifiedSine":
                case nameof(VelocityStartCondition):
                case nameof(VelocityEndCondition):
                case nameof(AccelerationStartCondition):
                case nameof(AccelerationEndCondition):
                case nameof(JerkStartCondition):
                case nameof(JerkEndCondition):
                    // Divides the actual horizontal span by the full span and normalizes the
                    // result. It then multiplies that by ModifiedSineSectionArea times the full
                    // span over ScaleFactorsMaxInitValue, which sets how far the handles sit from
                    // their endpoints.
                    INumber scaleRatio = MathHelper.Normalize(HorizontalMeasureSystem.ActualRangeMax.Sub(HorizontalMeasureSystem.ActualRangeMin).Div(HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin))).Mul(ModifiedSineSectionArea * HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin).ToSingle() / ScaleFactorsMaxInitValue);

                    currentControlPoints.Add(ModifiedSineFunction.Position);

                    // While the user drags a handle, that handle takes the dragged point and the
                    // other is recomputed. A handle whose condition is read-only is then left out,
                    // so the list can be shorter than four.
                    if (OverrideWithUserControlPoint != null)
                    {
                        if (IsVelocityStartConditionReadOnly == false)
                        {
                            if (SelectedControlPointIndex == 1)
                            {
                                currentControlPoints.Add(OverrideWithUserControlPoint);
                            }
                            else
                            {
                                currentControlPoints.Add(Utility.GetPointOnTheLine(ModifiedSineFunction.Position, ModifiedSineFunction.VelocityStartCondition, scaleRatio, ModifiedSineFunction.VerticalScaleFactor, aspectRatio));
                            }
                        }

                        if (IsVelocityEndConditionReadOnly == false)
                        {
                            // The end handle's index depends on what is already in the list. It is
                            // 2 when the start handle was added and 1 when only the start position
                            // precedes it.
                            if (SelectedControlPointIndex == currentControlPoints.Count)
                            {
                                currentControlPoints.Add(OverrideWithUserControlPoint);
                            }
                            else
                            {
                                // The end handle uses the inverse ratio, so it is placed toward
                                // the inside of the segment from the end position.
                                currentControlPoints.Add(Utility.GetPointOnTheLine(ModifiedSineFunction.EndPosition, ModifiedSineFunction.VelocityEndCondition, scaleRatio.ToInverse(), ModifiedSineFunction.VerticalScaleFactor, aspectRatio));
                            }
                        }
                    }
                    else
                    {
                        // With no drag in progress, both velocity handles are added whatever their
                        // read-only state, which keeps the list at four points.
                        currentControlPoints.Add(Utility.GetPointOnTheLine(ModifiedSineFunction.Position, ModifiedSineFunction.VelocityStartCondition, scaleRatio, ModifiedSineFunction.VerticalScaleFactor, aspectRatio));
                        currentControlPoints.Add(Utility.GetPointOnTheLine(ModifiedSineFunction.EndPosition, ModifiedSineFunction.VelocityEndCondition, scaleRatio.ToInverse(), ModifiedSineFunction.VerticalScaleFactor, aspectRatio));
                    }

                    currentControlPoints.Add(ModifiedSineFunction.EndPosition);

                    bInvokePropertyChanged = true;
                    break;
                // A Lambda change leaves the points alone and only refreshes the bounds and raises
                // the Lambda change.
                case nameof(Lambda):
                    UpdateMinimumAndMaximum();
                    InvokePropertyChanged(nameof(Lambda));
                    break;
            }

            if (bInvokePropertyChanged == true)
            {
                // Clears and refills the collection in place rather than replacing it, so anything
                // already holding the collection sees the new points.
                this.ControlPoints.Clear();
                foreach (IPoint controlPoint in currentControlPoints)
                {
                    this.ControlPoints.Add(controlPoint);
                }

                // Bounds are recomputed before ControlPoints is raised, so listeners read
                // up-to-date limits.
                UpdateMinimumAndMaximum();
                InvokePropertyChanged(nameof(ControlPoints));
            }
        }

        /// <summary>
        /// Builds the same four-point layout as UpdateControlPoints, but around the caller's start
        /// and end points instead of the function's positions.
        /// </summary>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            AspectRatio = aspectRatio;

            INumber scaleRatio = MathHelper.Normalize(HorizontalMeasureSystem.ActualRangeMax.Sub(HorizontalMeasureSystem.ActualRangeMin).Div(HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin))).Mul(ModifiedSineSectionArea * HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin).ToSingle() / ScaleFactorsMaxInitValue);

            // Order matters: start, start handle, end handle, end. UpdateControlPoints,
            // OppositeEnd and IsStartOrEnd all rely on these indexes.
            return new Collection<IPoint>(new List<IPoint>() {
				startPoint,
				Utility.GetPointOnTheLine(startPoint, ModifiedSineFunction.VelocityStartCondition, scaleRatio, ModifiedSineFunction.VerticalScaleFactor, aspectRatio),
				Utility.GetPointOnTheLine(endPoint, ModifiedSineFunction.VelocityEndCondition, scaleRatio.ToInverse(), ModifiedSineFunction.VerticalScaleFactor, aspectRatio),
				endPoint
			});
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// With four or fewer points, every index counts as start or end. Only beyond four are the
        /// first and last indexes the only ends.
        /// </summary>
        public override bool IsStartOrEnd(int controlPointIndex)
        {
            if (ControlPoints.Count == 4)
            {
                return true;
            }
            if (ControlPoints.Count > 4)
            {
                return (controlPointIndex <= 0) || (controlPointIndex >= ControlPoints.Count - 1);
            }

            return true;
        }

        // ReSharper disable RedundantIfElseBlock
        public override int OppositeEnd(int controlPointIndex)
        {
            // Mirrors the index across the list. With four points, index 1 maps to 2 and index 0
            // maps to 3.
            return ControlPoints.Count - 1 - controlPointIndex;
        }

        /// <summary>
        /// Pairs indexes 0 and 1, and 4 and 5, so each end point is linked to its neighbour. Every
        /// other index has no counterpart and gives null.
        /// </summary>
        internal override int? GetCounterpartIndex(int controlPointIndex)
        {
            if (controlPointIndex == 0)
            {
                return 1;
            }
            else if (controlPointIndex == 5)
            {
                return 4;
            }
            else if (controlPointIndex == 1)
            {
                return 0;
            }
            else if (controlPointIndex == 4)
            {
                return 5;
            }

            return null;
        }
        // ReSharper restore RedundantIfElseBlock

        public IPoint GetDisplacementControlPointLocation(IPoint referencePosition, INumber xDistance, INumber yDistance)
        {
            // The point is placed on the curve first and then shifted. For example, reference X 2
            // with xDistance 0.5 evaluates the function at 2.5 and then adds yDistance to the
            // result.
            INumber x = referencePosition.X.Add(xDistance);
            INumber y = ModifiedSineFunction.Evaluate(0, x);

            y = y.Add(yDistance);

            return new Point2D(x, y);
        }

        public override string ToString()
        {
            // The text comes entirely from the wrapped function, so the adapter adds nothing of
            // its own.
            return ModifiedSineFunction.ToString();
        }

        #endregion

        #region IModifiedSineAdapter implementation

        public INumber JerkStartCondition
        {
            get { return ModifiedSineFunction.JerkStartCondition; }
        }

        public bool IsJerkStartConditionReadOnly
        {
            // This flag and IsJerkEndConditionReadOnly are not used by GetControlPoints, so jerk
            // conditions never produce handles in this class.
            get { return ModifiedSineFunction.IsJerkStartConditionAdjustable == false; }
        }

        public INumber JerkEndCondition
        {
            get { return ModifiedSineFunction.JerkEndCondition; }
        }

        public bool IsJerkEndConditionReadOnly
        {
            get { return ModifiedSineFunction.IsJerkEndConditionAdjustable == false; }
        }
        #endregion
    }
}
