/*
 * Presents a fifth-degree polynomial motion segment to the editor as four control points: the
 * start position, a handle along the start velocity, a handle along the end velocity, and the end
 * position. Coefficients and boundary conditions are read through the function model kept in a
 * field. The base adapter owns the control-point collection and the measure systems.
 * UpdateControlPoints rebuilds that collection when one of the listed boundary properties changes,
 * and GetDefaultControlPoints produces the same layout for given end points. The index helpers
 * pair each end with its handle and with its mirror position.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Xml.Linq;

    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    public class Polynomial5Adapter : PolynomialBaseAdapter, IControlPointProvider, IPolynomial5Adapter, GraphicalObjectAdapter2, CurveAdapter, IComponentAdapter, IElementAdapter, INotifyPropertyChanged,
        IAspectRatioAdapter, IPresenterElement, ICoefficientAdapter, IControlPointsAdapter, AccelerationStartAdapter, AccelerationEndAdapter,
        IAspectRatioAdapter2, IVelocityPolynomial5Adapter

    {
        /// <summary>
        /// The same object handed to the base constructor, kept under its polynomial type so
        /// coefficients and velocity conditions can be read without casting.
        /// </summary>
        private readonly IPolynomial5Function polynomial;

        public Polynomial5Adapter(IPolynomial5Function polynomialObjectModel, MeasureSystemObjectAdapter hMeasureSystemObjectAdapter, MeasureSystemObjectAdapter vMeasureSystemObjectAdapter)
            : base(polynomialObjectModel, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
            this.polynomial = polynomialObjectModel;
        }

        /// <summary>
        /// C0 to C5 are read from the model on every access; the adapter stores no coefficient
        /// values of its own.
        /// </summary>
        public INumber C0
        {
            get { return this.polynomial.C0; }
        }

        public INumber C1
        {
            get { return this.polynomial.C1; }
        }

        public INumber C2
        {
            get { return this.polynomial.C2; }
        }

        public INumber C3
        {
            get { return this.polynomial.C3; }
        }

        public INumber C4
        {
            get { return this.polynomial.C4; }
        }

        public INumber C5
        {
            get { return this.polynomial.C5; }
        }

        /// <summary>
        /// Taken from the shared environment setting rather than fixed in this class.
        /// </summary>
        public override int MinimumPoints => Lanrovel.Motion.Common.Environment.MinimumPointCount;

        /// <summary>
        /// Degree 0 returns a new list holding the stored four points. Degrees 1 and 2 pair the
        /// start and end X with the velocity or acceleration boundary values, giving two points
        /// each. Any other degree matches no case and returns an empty list.
        /// </summary>
        public override ReadOnlyCollection<IPoint> GetControlPoints(byte degreeOfDerivation)
        {
            List<IPoint> controlPoints = new List<IPoint>();

            switch (degreeOfDerivation)
            {
                case 0:
                    {
                        controlPoints.AddRange(this.ControlPoints);
                        break;
                    }

                case 1:
                    {
                        controlPoints.Add(new Point2D(this.Position.X, this.VelocityStartCondition));
                        controlPoints.Add(new Point2D(this.EndPosition.X, this.VelocityEndCondition));
                        break;
                    }

                case 2:
                    {
                        controlPoints.Add(new Point2D(this.Position.X, this.AccelerationStartCondition));
                        controlPoints.Add(new Point2D(this.EndPosition.X, this.AccelerationEndCondition));
                        break;
                    }
            }

            return controlPoints.AsReadOnly();
        }

        public override void UpdateControlPoints(string propertyName, INumber aspectRatio)
        {
            // While suspended, the call is ignored entirely, including storing the aspect ratio.
            if (this.IsControlPointUpdateSuspended)
            {
                return;
            }

            this.AspectRatio = aspectRatio;

            bool update = false;

            List<IPoint> points = new List<IPoint>();

            // Only changes to these boundary properties rebuild the points; any other name leaves
            // the collection and the minimum and maximum untouched.
            if (propertyName == "IsFreezeDoublePoint" ||

                propertyName == "Position" ||

                propertyName == "EndPosition" ||

                propertyName == "VelocityStartCondition" ||

                propertyName == "VelocityEndCondition" ||

                propertyName == "AccelerationStartCondition" ||

               propertyName == "AccelerationEndCondition")

            {
                // Horizontal handle distance is the visible-to-full range ratio times a third of
                // the full range divided by 20. For example, a full range of 0..360 shown as
                // 0..180 gives 0.5 × (120 / 20) = 3 units.
                INumber controlPointXAxisOffset = this.HorizontalMeasureSystem.ActualRangeMax.Sub(this.HorizontalMeasureSystem.ActualRangeMin).Div(this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin)).Abs().Mul(1 / 3f * (this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin).ToSingle()) / 20f);

                points.Add(this.polynomial.Position);

                // A point supplied by the user replaces only the handle at the selected index, 1
                // or 2; the other handle is still derived from its velocity condition. With index
                // 0 or 3 selected, both handles are computed.
                if (this.OverrideWithUserControlPoint != null)
                {
                    if (this.SelectedControlPointIndex == 1)
                    {
                        points.Add(this.OverrideWithUserControlPoint);
                    }
                    else
                    {
                        points.Add(Utility.GetPointOnTheLine(this.polynomial.Position, this.polynomial.VelocityStartCondition, controlPointXAxisOffset, this.polynomial.VerticalScaleFactor, aspectRatio));
                    }

                    if (this.SelectedControlPointIndex == 2)
                    {
                        points.Add(this.OverrideWithUserControlPoint);
                    }
                    else
                    {
                        // The end handle uses the offset with the opposite sign to the start
                        // handle's.
                        points.Add(Utility.GetPointOnTheLine(this.polynomial.EndPosition, this.polynomial.VelocityEndCondition, controlPointXAxisOffset.Negate(), this.polynomial.VerticalScaleFactor, aspectRatio));
                    }
                }
                else
                {
                    points.Add(Utility.GetPointOnTheLine(this.polynomial.Position, this.polynomial.VelocityStartCondition, controlPointXAxisOffset, this.polynomial.VerticalScaleFactor, aspectRatio));
                    points.Add(Utility.GetPointOnTheLine(this.polynomial.EndPosition, this.polynomial.VelocityEndCondition, controlPointXAxisOffset.Negate(), this.polynomial.VerticalScaleFactor, aspectRatio));
                }

                points.Add(this.polynomial.EndPosition);

                update = true;
            }

            if (update)
            {
                // The collection is cleared and refilled in place rather than replaced, so holders
                // of it see the new points. The minimum and maximum recalculation and the Position
                // notification run only after all four points are in.
                this.ControlPoints.Clear();

                foreach (IPoint point in points)
                {
                    this.ControlPoints.Add(point);
                }

                UpdateMinimumAndMaximum();

                InvokePropertyChanged("Position");
            }
        }

        /// <summary>
        /// Builds the initial four-point layout for the given start and end points with the same
        /// offset formula as UpdateControlPoints, but without any user override. It also stores the
        /// aspect ratio.
        /// </summary>
        protected override Collection<IPoint> GetDefaultControlPoints(IPoint startPoint, IPoint endPoint, INumber aspectRatio)
        {
            this.AspectRatio = aspectRatio;

            INumber controlPointXAxisOffset = this.HorizontalMeasureSystem.ActualRangeMax.Sub(this.HorizontalMeasureSystem.ActualRangeMin).Div(this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin)).Abs().Mul(1 / 3f * (this.HorizontalMeasureSystem.RangeMax.Sub(this.HorizontalMeasureSystem.RangeMin).ToSingle()) / 20f);

            return new Collection<IPoint>(new List<IPoint>()

            {
                startPoint,

                Utility.GetPointOnTheLine(startPoint, this.polynomial.VelocityStartCondition, controlPointXAxisOffset, this.polynomial.VerticalScaleFactor, aspectRatio),

                Utility.GetPointOnTheLine(endPoint, this.polynomial.VelocityEndCondition, controlPointXAxisOffset.Negate(), this.polynomial.VerticalScaleFactor, aspectRatio),

                endPoint
            });
        }

        public override int OppositeEnd(int controlPointIndex)
        {
            // Mirrors an index across the four-point layout: 0↔3 and 1↔2. The checked context
            // makes a subtraction that overflows an int throw OverflowException instead of
            // wrapping.
            return checked(3 - controlPointIndex);
        }

        /// <summary>
        /// Pairs each end point with its adjacent handle: 0↔1 and 3↔2. Indices outside 0 to 3 have
        /// no counterpart and give null.
        /// </summary>
        internal override int? FindCounterpartIndex(int controlPointIndex)
        {
            if (controlPointIndex == 0)
            {
                return 1;
            }

            if (controlPointIndex == 3)
            {
                return 2;
            }

            if (controlPointIndex == 1)
            {
                return 0;
            }

            if (controlPointIndex == 2)
            {
                return 3;
            }

            return null;
        }
    }
}
