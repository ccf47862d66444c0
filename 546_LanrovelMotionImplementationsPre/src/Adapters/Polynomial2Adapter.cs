/*
 * Presents a quadratic function as three control points: its start, one arrow handle that shows a
 * velocity condition, and its end. The handle hangs off the start when the function reports the
 * start velocity as adjustable, and off the end otherwise. This holds both in the default layout
 * and in UpdateControlPoints, which rebuilds the inherited ControlPoints list when a position,
 * velocity or selection property changes, then refreshes the bounds and raises a change notice.
 * GetControlPoints reads that list back for degree 0 and gives a single velocity point for degree
 * 1.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    public class Polynomial2Adapter : PolynomialBaseAdapter, IPolynomial2Adapter
    {
        /// <summary>
        /// Same object the base receives, kept with its quadratic type so coefficients and velocity
        /// flags can be read without a cast.
        /// </summary>
        private readonly IPolynomial2Function polynomial2Function;

        public Polynomial2Adapter(
            IPolynomial2Function polynomial2Function,
            MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
            MeasureSystemObjectAdapter vMeasureSystemObjectAdapter
        ) : base(polynomial2Function, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
            this.polynomial2Function = polynomial2Function;
        }

        public INumber Coefficient0 { get { return this.polynomial2Function.C0; } }

        public INumber Coefficient1 { get { return this.polynomial2Function.C1; } }

        public INumber Coefficient2 { get { return this.polynomial2Function.C2; } }

        public override int MinimumPoints
        {
            get
            {
                return Common.Environment.MinimumPointCount;
            }
        }

        /// <summary>
        /// Builds a new read-only list on each call, so callers cannot alter the stored points; any
        /// degree other than 0 or 1 yields an empty list.
        /// </summary>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            var controlPoints = new List<IPoint>();

            switch (degreeOfDerivation)
            {
                case 0:
                    controlPoints.AddRange(this.ControlPoints);
                    break;
                case 1:
                    // One point, matching the single handle: start x with the start velocity when
                    // that is adjustable, otherwise end x with the end velocity.
                    controlPoints.Add(
                        this.polynomial2Function.IsVelocityStartConditionAdjustable
                            ? new Point2D(this.Position.X, this.VelocityStartCondition)
                            : new Point2D(this.EndPosition.X, this.VelocityEndCondition));
                    break;
            }

            return controlPoints.AsReadOnly();
        }

        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            if (this.IsControlPointUpdateSuspended)
            {
                return;
            }

            // The aspect ratio is stored even when the property name does not match and nothing is
            // rebuilt.
            this.AspectRatio = aspectRatio;
            var isControlPointsUpdated = false;
            List<IPoint> controlPoints = new List<IPoint>();
            // Only these five property names rebuild the points; any other name leaves
            // ControlPoints, the bounds and notifications untouched.
            if (propertyName == Utility.GetPropertyName<Polynomial2Adapter>(o => o.Position)
                || propertyName == Utility.GetPropertyName<Polynomial2Adapter>(o => o.EndPosition)
                || propertyName == Utility.GetPropertyName<Polynomial2Adapter>(o => o.VelocityStartCondition)
                || propertyName == Utility.GetPropertyName<Polynomial2Adapter>(o => o.VelocityEndCondition)
                || propertyName == Utility.GetPropertyName<Polynomial2Adapter>(o => o.SelectedControlPointIndex))
            {
                // Handle length in horizontal units is the ratio of the actual span to the full
                // span, times 5% of the full span. With a range of 0 to 10 and an actual range of
                // 2 to 6, this is 0.4 × 0.5 = 0.2, which is 5% of the actual span when the full
                // span is positive.
                var arrowHeadDisplacement = Common.MathHelper.Abs(this.HorizontalMeasureSystem.ActualRangeMax.Sub(this.HorizontalMeasureSystem.ActualRangeMin).Div(this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin)))
                    .Mul(5.0 * this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin).ToSingle() / 100);

                controlPoints.Add(this.polynomial2Function.Position);

                if (this.OverrideWithUserControlPoint != null)
                {
                    // A dragged point replaces the handle as is only when index 1 is selected;
                    // with any other selection the handle is recomputed just as when nothing is
                    // dragged.
                    if (this.SelectedControlPointIndex == 1)//Control Point 1
                    {
                        controlPoints.Add(this.OverrideWithUserControlPoint);
                    }
                    else if (this.polynomial2Function.IsVelocityStartConditionAdjustable)
                    {
                        controlPoints.Add(Utility.GetPointOnTheLine(
                            this.polynomial2Function.Position,
                            this.polynomial2Function.VelocityStartCondition,
                            arrowHeadDisplacement, this.polynomial2Function.VerticalScaleFactor, aspectRatio));
                    }
                    else
                    {
                        // Negating the length measures the handle from the end point in the
                        // direction opposite to a start handle's offset.
                        controlPoints.Add(Utility.GetPointOnTheLine(
                            this.polynomial2Function.EndPosition,
                            this.polynomial2Function.VelocityEndCondition,
                            Common.MathHelper.Negate(arrowHeadDisplacement), this.polynomial2Function.VerticalScaleFactor, aspectRatio));
                    }
                }
                else
                {
                    if (this.polynomial2Function.IsVelocityStartConditionAdjustable)
                    {
                        controlPoints.Add(Utility.GetPointOnTheLine(
                            this.polynomial2Function.Position,
                            this.polynomial2Function.VelocityStartCondition,
                            arrowHeadDisplacement, this.polynomial2Function.VerticalScaleFactor, aspectRatio));
                    }
                    else
                    {
                        controlPoints.Add(Utility.GetPointOnTheLine(
                            this.polynomial2Function.EndPosition,
                            this.polynomial2Function.VelocityEndCondition,
                            Common.MathHelper.Negate(arrowHeadDisplacement), this.polynomial2Function.VerticalScaleFactor, aspectRatio));
                    }
                }
                // The end point always goes last, so the list holds exactly three points and index
                // 2 is the end, which is what OppositeEnd mirrors.
                controlPoints.Add(this.polynomial2Function.EndPosition);
                isControlPointsUpdated = true;
            }

            if (!isControlPointsUpdated)
            {
                return;
            }

            // The existing collection is refilled in place rather than replaced, so anything
            // holding it sees the new points.
            this.ControlPoints.Clear();
            foreach (var cp in controlPoints)
            {
                this.ControlPoints.Add(cp);
            }
            // Bounds are refreshed from the new points before listeners are told of the change.
            this.UpdateMinimumAndMaximum();
            this.InvokePropertyChanged("ControlPoints");
        }

        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            // Stored so later updates start from the ratio used for these defaults; the handle
            // length below repeats the formula in UpdateControlPoints.
            this.AspectRatio = aspectRatio;

            var arrowHeadDisplacement = Common.MathHelper.Abs(this.HorizontalMeasureSystem.ActualRangeMax.Sub(this.HorizontalMeasureSystem.ActualRangeMin).Div(this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin)))
                    .Mul(5.0 * this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin).ToSingle() / 100);

            // Start, then one handle chosen by the same start-or-end rule, then end, so the
            // defaults match what UpdateControlPoints builds when nothing is dragged.
            return new Collection<IPoint>(
                new List<IPoint>() { 
                    startPoint,
                    this.polynomial2Function.IsVelocityStartConditionAdjustable
                    ? Utility.GetPointOnTheLine(startPoint, this.polynomial2Function.VelocityStartCondition, arrowHeadDisplacement, this.polynomial2Function.VerticalScaleFactor, aspectRatio)
                    : Utility.GetPointOnTheLine(endPoint, this.polynomial2Function.VelocityEndCondition, Common.MathHelper.Negate(arrowHeadDisplacement), this.polynomial2Function.VerticalScaleFactor, aspectRatio),
                    endPoint
                }
            );
        }

        /// <summary>
        /// Mirrors an index about 1, so 0 maps to 2 and 2 maps to 0.
        /// </summary>
        public override int OppositeEnd(int controlPointIndex)
        {
            return 2 - controlPointIndex;
        }
    }
}
