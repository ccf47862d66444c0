/*
 * Presents a cubic function as four control points: start, an arrow handle for the start velocity,
 * an arrow handle for the end velocity, and end. The default layout and UpdateControlPoints build
 * the same sequence, and an update can swap either handle for a point the user dragged. Each
 * rebuild refills the inherited ControlPoints list, refreshes the bounds and raises a change
 * notice. GetControlPoints reads the list back for degree 0 or gives the two velocity points for
 * degree 1.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    public class Polynomial3Adapter : PolynomialBaseAdapter, IPolynomial3Adapter
    {
        /// <summary>
        /// Held with its cubic type so the four coefficients and both velocity conditions are
        /// reachable without a cast.
        /// </summary>
        private readonly IPolynomial3Function polynomial3Function;

        public Polynomial3Adapter(
            IPolynomial3Function polynomialObjectModel,
            MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
            MeasureSystemObjectAdapter vMeasureSystemObjectAdapter
        ) : base(polynomialObjectModel, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
            this.polynomial3Function = polynomialObjectModel;
        }

        public INumber Coefficient0 { get { return this.polynomial3Function.C0; } }

        public INumber Coefficient1 { get { return this.polynomial3Function.C1; } }

        public INumber Coefficient2 { get { return this.polynomial3Function.C2; } }

        public INumber Coefficient3 { get { return this.polynomial3Function.C3; } }

        public override int MinimumPoints
        {
            get
            {
                return Common.Environment.MinimumPointCount;
            }
        }

        /// <summary>
        /// Builds a new read-only list per call; degrees other than 0 and 1 give an empty list.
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
                    // Both velocities are reported, start first, because the cubic keeps a handle
                    // at each end: the velocity at start x, then the velocity at end x.
                    controlPoints.Add(new Point2D(this.Position.X, this.VelocityStartCondition));
                    controlPoints.Add(new Point2D(this.EndPosition.X, this.VelocityEndCondition));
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

            // Stored before the property check, so it changes even when no rebuild follows.
            this.AspectRatio = aspectRatio;
            var isControlPointsUpdated = false;
            var controlPoints = new List<IPoint>();
            // Any name outside these five leaves the points, bounds and notifications untouched.
            if (propertyName == Utility.GetPropertyName<Polynomial3Adapter>(o => o.Position)
                || propertyName == Utility.GetPropertyName<Polynomial3Adapter>(o => o.EndPosition)
                || propertyName == Utility.GetPropertyName<Polynomial3Adapter>(o => o.VelocityStartCondition)
                || propertyName == Utility.GetPropertyName<Polynomial3Adapter>(o => o.VelocityEndCondition)
                || propertyName == Utility.GetPropertyName<Polynomial3Adapter>(o => o.SelectedControlPointIndex))
            {

                // Handle length is |actual span / full span| times 5% of the full span; for
                // example, a range of 0 to 10 shown from 2 to 6 gives |4/10| × 0.5 = 0.2.
                var arrowHeadDisplacement = Common.MathHelper.Abs(this.HorizontalMeasureSystem.ActualRangeMax.Sub(this.HorizontalMeasureSystem.ActualRangeMin).Div(this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin)))
                   .Mul(5.0 * this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin).ToSingle() / 100);

                // Index 0 is always the start, and after the two handles index 3 is the end, which
                // is what OppositeEnd mirrors.
                controlPoints.Add(this.polynomial3Function.Position);

                if (this.OverrideWithUserControlPoint != null)
                {
                    #region C1
                    // Handle 1 is replaced by the dragged point when it is selected; otherwise it
                    // is recomputed from its velocity condition.
                    if (this.SelectedControlPointIndex == 1)//Control Point 1
                    {
                        // The dragged point is taken as is, without being placed back on the
                        // velocity line.
                        controlPoints.Add(this.OverrideWithUserControlPoint);
                    }
                    else
                    {
                        controlPoints.Add(Utility.GetPointOnTheLine(
                            this.polynomial3Function.Position,
                            this.polynomial3Function.VelocityStartCondition,
                            arrowHeadDisplacement, this.polynomial3Function.VerticalScaleFactor, aspectRatio));
                    }
                    #endregion

                    #region C2
                    // Index 2 is checked for the end arrow, which is stored at position 2 of the
                    // list.
                    if (this.SelectedControlPointIndex == 2)//Control Point 2
                    {
                        controlPoints.Add(this.OverrideWithUserControlPoint);
                    }
                    else
                    {

                        // The negated length measures the end handle from the end point in the
                        // direction opposite to the start handle's offset.
                        controlPoints.Add(Utility.GetPointOnTheLine(
                                this.polynomial3Function.EndPosition,
                                this.polynomial3Function.VelocityEndCondition,
                                Common.MathHelper.Negate(arrowHeadDisplacement), this.polynomial3Function.VerticalScaleFactor, aspectRatio));


                    }
                    #endregion
                }
                else
                {
                    // With no dragged point, both handles come from their velocity conditions,
                    // matching GetDefaultControlPoints.
                    controlPoints.Add(Utility.GetPointOnTheLine(
                        this.polynomial3Function.Position,
                        this.polynomial3Function.VelocityStartCondition,
                        arrowHeadDisplacement, this.polynomial3Function.VerticalScaleFactor, aspectRatio));

                    controlPoints.Add(Utility.GetPointOnTheLine(
                        this.polynomial3Function.EndPosition,
                        this.polynomial3Function.VelocityEndCondition,
                        Common.MathHelper.Negate(arrowHeadDisplacement), this.polynomial3Function.VerticalScaleFactor, aspectRatio));
                }
                controlPoints.Add(this.polynomial3Function.EndPosition);
                isControlPointsUpdated = true;
            }

            // Clear and Add keep the same collection object, so anything holding it sees the four
            // new points. The bounds are refreshed before the change notice goes out.
            if (isControlPointsUpdated)
            {
                this.ControlPoints.Clear();
                foreach (var cp in controlPoints)
                {
                    this.ControlPoints.Add(cp);
                }
                this.UpdateMinimumAndMaximum();
                this.InvokePropertyChanged("ControlPoints");
            }
        }

        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            // Saved so later updates start from the ratio used for these defaults.
            this.AspectRatio = aspectRatio;

            var arrowHeadDisplacement = Common.MathHelper.Abs(this.HorizontalMeasureSystem.ActualRangeMax.Sub(this.HorizontalMeasureSystem.ActualRangeMin).Div(this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin)))
                    .Mul(5.0 * this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin).ToSingle() / 100);

            // Same order that UpdateControlPoints builds when nothing is dragged: start, start
            // handle, end handle, end.
            return new Collection<IPoint>(
                new List<IPoint>() { 
                    startPoint,
                    Utility.GetPointOnTheLine(startPoint, this.polynomial3Function.VelocityStartCondition, arrowHeadDisplacement, this.polynomial3Function.VerticalScaleFactor, aspectRatio),
                    Utility.GetPointOnTheLine(endPoint, this.polynomial3Function.VelocityEndCondition, Common.MathHelper.Negate(arrowHeadDisplacement), this.polynomial3Function.VerticalScaleFactor, aspectRatio),
                    endPoint
                }
            );
        }

        /// <summary>
        /// Mirrors an index about 1.5, so 0 maps to 3 and 1 maps to 2.
        /// </summary>
        public override int OppositeEnd(int controlPointIndex)
        {
            return 3 - controlPointIndex;
        }
    }
}
