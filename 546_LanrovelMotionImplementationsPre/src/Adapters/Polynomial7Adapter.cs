/*
 * Presents a seven-coefficient polynomial segment model as four editable control points at indices
 * 0 to 3: start position, start handle, end handle and end position. UpdateControlPoints rebuilds
 * the handles from the model's start and end velocity conditions whenever a related property
 * changes, and a handle the user is dragging can take the place of its computed point. The handle
 * placement uses a scaling factor derived from the horizontal measure system's actual range
 * relative to its full range, and GetDefaultControlPoints applies the same rule to given start and
 * end points. GetControlPoints gives per-derivative boundary points, and OppositeEnd and
 * FindCounterpartIndex rely on the same 0 to 3 ordering.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Contracts.Presenter.Adapters;

// ReSharper disable CheckNamespace
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    // ReSharper restore CheckNamespace

    /// <summary>
    /// Polynomial7 adapter
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "Reviewed. Suppression is OK here.")]
    public class Polynomial7Adapter : PolynomialBaseAdapter, IPolynomial7Adapter
    {
        /// <summary>
        /// The polynomial object model.
        /// </summary>
        private readonly IPolynomial7Function polynomialObjectModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Polynomial7Adapter"/> class.
        /// </summary>
        /// <param name="polynomialObjectModel">Polynomial object model</param>
        /// <param name="hMeasureSystemObjectAdapter">Horizontal measure system adapter</param>
        /// <param name="vMeasureSystemObjectAdapter">Vertical measure system adapter</param>
        public Polynomial7Adapter(IPolynomial7Function polynomialObjectModel, MeasureSystemObjectAdapter hMeasureSystemObjectAdapter, MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
            : base(polynomialObjectModel, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
            // The base class receives the same model; this typed copy is kept to reach the
            // coefficients and the velocity conditions.
            this.polynomialObjectModel = polynomialObjectModel;
        }

        /// <inheritdoc/>
        public INumber C0
        {
            get
            {
                return polynomialObjectModel.C0;
            }
        }

        /// <inheritdoc/>
        public INumber C1
        {
            get
            {
                return polynomialObjectModel.C1;
            }
        }

        /// <inheritdoc/>
        public INumber C2
        {
            get
            {
                return polynomialObjectModel.C2;
            }
        }

        /// <inheritdoc/>
        public INumber C3
        {
            get
            {
                return polynomialObjectModel.C3;
            }
        }

        /// <inheritdoc/>
        public INumber C4
        {
            get
            {
                return polynomialObjectModel.C4;
            }
        }

        /// <inheritdoc/>
        public INumber C5
        {
            get
            {
                return polynomialObjectModel.C5;
            }
        }

        /// <inheritdoc/>
        public INumber C6
        {
            get
            {
                return polynomialObjectModel.C6;
            }
        }

        /// <inheritdoc/>
        public INumber C7
        {
            get
            {
                return polynomialObjectModel.C7;
            }
        }

        /// <inheritdoc/>
        public override int MinimumPoints
        {
            get { return Environment.MinimumPointCount; }
        }

        /// <inheritdoc/>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            // Degree 0 copies the current control points. Degrees 1 to 3 give two points, at the
            // start X and the end X, whose Y is the velocity, acceleration or jerk boundary
            // condition. Any other degree returns an empty collection.
            List<IPoint> points = new List<IPoint>();

            switch (degreeOfDerivation)
            {
                case 0:
                    points.AddRange(ControlPoints);
                    break;
                case 1:
                    points.Add(new Point2D(Position.X, VelocityStartCondition));
                    points.Add(new Point2D(EndPosition.X, VelocityEndCondition));
                    break;
                case 2:
                    points.Add(new Point2D(Position.X, AccelerationStartCondition));
                    points.Add(new Point2D(EndPosition.X, AccelerationEndCondition));
                    break;
                case 3:
                    points.Add(new Point2D(Position.X, JerkStartCondition));
                    points.Add(new Point2D(EndPosition.X, JerkEndCondition));
                    break;
            }

            // AsReadOnly wraps the new local list, so callers cannot change ControlPoints through
            // the result.
            return points.AsReadOnly();
        }

        /// <inheritdoc/>
        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While updates are suspended the call returns before AspectRatio is stored, so the
            // ratio passed in is not kept.
            if (IsControlPointUpdateSuspended)
            {
                return;
            }
            AspectRatio = aspectRatio;

            bool updateControlPoints = false;
            List<IPoint> controlPoints = new List<IPoint>();

            // Only the listed names rebuild the points; any other property name leaves
            // ControlPoints as they are and raises no event.
            switch (propertyName)
            {
                case "Polynomial7Adapter":
                case "PolynomialAdapter":
                case "Position":
                case "RangeMin":
                case "RangeMax":
                case "VelocityStartCondition":
                case "VelocityEndCondition":
                case "EndPosition":
                case "ControlPoints":
                    // The factor follows the visible share of the horizontal full range. For a
                    // full range of 0 to 360 shown as 90 to 270, the ratio is 180 / 360 = 0.5
                    // before Normalize; the result is then multiplied by the full span of 360 and
                    // the two ConstantTable values.
                    INumber yScalingFactor = MathHelper.Normalize(HorizontalMeasureSystem.ActualRangeMax.Sub(HorizontalMeasureSystem.ActualRangeMin).Div(HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin))).Mul(ConstantTable.GetSingle(0) * HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin).ToSingle() / ConstantTable.GetSingle(1));

                    // Points are collected in a local list first, in the order start, start
                    // handle, end handle, end, which the index checks below and OppositeEnd rely
                    // on.
                    controlPoints.Add(polynomialObjectModel.Position);
                    if (OverrideWithUserControlPoint != null)
                    {
                        // A user point replaces only the handle at SelectedControlPointIndex; with
                        // any other index both handles are still computed from the model even
                        // though an override is set.
                        if (SelectedControlPointIndex == 1)
                        {
                            // StartPoint Handle
                            controlPoints.Add(OverrideWithUserControlPoint);
                        }
                        else
                        {
                            controlPoints.Add(Utility.GetPointOnTheLine(polynomialObjectModel.Position, polynomialObjectModel.VelocityStartCondition, yScalingFactor, polynomialObjectModel.VerticalScaleFactor, aspectRatio));
                        }

                        // Selected index 2 marks the end handle being dragged.
                        if (SelectedControlPointIndex == 2)
                        {
                            // EndPoint Handle
                            controlPoints.Add(OverrideWithUserControlPoint);
                        }
                        else
                        {
                            // The end handle is computed with the sign of the scaling factor
                            // flipped, unlike the start handle.
                            controlPoints.Add(
                                Utility.GetPointOnTheLine(
                                    polynomialObjectModel.EndPosition,
                                    polynomialObjectModel.VelocityEndCondition,
                                    MathHelper.Negate(yScalingFactor),
                                    polynomialObjectModel.VerticalScaleFactor,
                                    aspectRatio));
                        }
                    }
                    else
                    {
                        // Without an override both handles follow the model's velocity conditions.
                        controlPoints.Add(Utility.GetPointOnTheLine(polynomialObjectModel.Position, polynomialObjectModel.VelocityStartCondition, yScalingFactor, polynomialObjectModel.VerticalScaleFactor, aspectRatio));
                        controlPoints.Add(Utility.GetPointOnTheLine(polynomialObjectModel.EndPosition, polynomialObjectModel.VelocityEndCondition, MathHelper.Negate(yScalingFactor), polynomialObjectModel.VerticalScaleFactor, aspectRatio));
                    }
                    
                    controlPoints.Add(polynomialObjectModel.EndPosition);

                    updateControlPoints = true;
                    break;
                default:
                    break;
            }

            // The control points needs to be updated after all the calculations are complete, so that when they get updated all at once we won't end up with multiple control points out of alignment
            if (updateControlPoints)
            {
                // Clearing and refilling keeps the same ControlPoints collection instance, so
                // anything holding that collection sees the new points.
                this.ControlPoints.Clear();

                foreach (IPoint point in controlPoints)
                {
                    this.ControlPoints.Add(point);
                }

                // UpdateMinimumAndMaximum runs after the refill so it sees all four new points,
                // and the change is announced only after that.
                UpdateMinimumAndMaximum();
                InvokePropertyChanged("ControlPoints");
            }
        }

        /// <inheritdoc />
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            // Uses the same four-point layout and scaling as UpdateControlPoints, but builds from
            // the given start and end points instead of the model positions and ignores any user
            // override; the result is returned, not stored.
            AspectRatio = aspectRatio;

            INumber yScalingFactor = MathHelper.Normalize(HorizontalMeasureSystem.ActualRangeMax.Sub(HorizontalMeasureSystem.ActualRangeMin).Div(HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin))).Mul(ConstantTable.GetSingle(0) * HorizontalMeasureSystem.RangeMax.Sub(HorizontalMeasureSystem.RangeMin).ToSingle() / ConstantTable.GetSingle(1));
            return new Collection<IPoint>(
                new List<IPoint>
                {
                    startPoint,
                    Utility.GetPointOnTheLine(startPoint, polynomialObjectModel.VelocityStartCondition, yScalingFactor, this.polynomialObjectModel.VerticalScaleFactor, aspectRatio),
                    Utility.GetPointOnTheLine(endPoint, polynomialObjectModel.VelocityEndCondition, MathHelper.Negate(yScalingFactor), this.polynomialObjectModel.VerticalScaleFactor, aspectRatio),
                    endPoint
                });
        }

        /// <inheritdoc/>
        public override int OppositeEnd(int controlPointIndex)
        {
            // Mirrors an index around 3: 1 gives 2, and 0 gives 3. checked throws on int.MinValue
            // instead of wrapping.
            return checked(3 - controlPointIndex);
        }

        /// <inheritdoc/>
        internal override int? FindCounterpartIndex(int originalIndex)
        {
            // Pairs each end point with its neighbouring handle and back (0 and 1, 3 and 2). Other
            // indices have no counterpart and give null.
            if (originalIndex == 0)
            {
                return 1;
            }

            if (originalIndex == 3)
            {
                return 2;
            }

            if (originalIndex == 1)
            {
                return 0;
            }

            if (originalIndex == 2)
            {
                return 3;
            }

            return null;
        }
    }
}
