/*
 * Wraps a function component for the presenter, handing it and the horizontal and vertical
 * measure-system adapters to the base class. Initialize fills the inherited ControlPoints list
 * with default points between the component's start and end. EndPositionIndex and IsStartOrEnd
 * read that list's count, so they follow whatever was stored there last.
 */
namespace Lanrovel.Motion.Implementations.Presenter.Adapters
{
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;
    using Lanrovel.Motion.Contracts.Model.Functions;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Adapters;

    public class MathematicalObjectAdapter :
        ComponentAdapter, CurveAdapter
    {
        private readonly IFunctionComponent mathematicalObject;

        public MathematicalObjectAdapter(
            IFunctionComponent mathematicalObject,
            MeasureSystemObjectAdapter hMeasureSystemObjectAdapter,
            MeasureSystemObjectAdapter vMeasureSystemObjectAdapter
        ) : base(mathematicalObject, hMeasureSystemObjectAdapter, vMeasureSystemObjectAdapter)
        {
            this.mathematicalObject = mathematicalObject;
        }

        protected IFunctionComponent MathematicalObject { get { return mathematicalObject; } }

        public INumberSet NumberFactory
        {
            get { return this.mathematicalObject.NumberFactory; }
        }

        public IPoint EndPosition { get { return mathematicalObject.EndPosition; } }

        public int EndPositionIndex
        {
            get
            {
                // Last index of the list; an empty list gives -1.
                return ControlPoints.Count - 1;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Clearing first stops points from an earlier call piling up ahead of the new
            // defaults.
            this.ControlPoints.Clear();
            foreach (var cp in this.GetDefaultControlPoints(this.mathematicalObject.Position, this.mathematicalObject.EndPosition))
            {
                this.ControlPoints.Add(cp);
            }
        }

        public override bool IsStartOrEnd(int controlPointIndex)
        {
            // Lists of four or fewer points treat every index as a start or end.
            if (this.ControlPoints.Count == 4)
            {
                return true;
            }
            else if (this.ControlPoints.Count > 4)
            {
                // With more than four points only index 0 or below, or the last index or beyond,
                // count; with six points, index 3 gives false and index 5 gives true.
                if (controlPointIndex > 0)
                {
                    return controlPointIndex < this.ControlPoints.Count - 1 == false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
