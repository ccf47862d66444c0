namespace Lanrovel.Motion.Implementations.View
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// Extended similar interface for implementation
    /// </summary>
    public static class ExtensionMethod
    {
        #region Public methods

        /// <summary>
        /// To the point F.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>System.Drawing.PointF.</returns>
        public static PointF ToPointF(this IPoint point)
        {
            // Converts both coordinates to float, as System.Drawing needs, so precision can be
            // lost.
            return new PointF(point.X.ToSingle(), point.Y.ToSingle());
        }

        /// <summary>
        /// Points to pointf array.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>System.Drawing.PointF[].</returns>
        public static PointF[] ToPointFArray(this IEnumerable<IPoint> points)
        {
            // Evaluated at once, so the array does not reflect later changes to the source.
            return points.Select(p => p.ToPointF()).ToArray();
        }

        /// <summary>
        /// To the point xy.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="numberFactory">The number set.</param>
        /// <returns>The created point.</returns>
        public static IPoint ToPointXY(this PointF point, INumberSet numberFactory)
        {
            // Both coordinates are created through numberFactory, so the point uses that set's
            // number type.
            var x = numberFactory.CreateNumber(point.X);
            var y = numberFactory.CreateNumber(point.Y);

            return new ExtremumPoint { X = x, Y = y };
        }

        /// <summary>
        /// Convert Max method which accept params
        /// </summary>
        /// <param name="values">array of int</param>
        /// <returns>max value</returns>
        public static int Max(params int[] values)
        {
            // An empty argument list returns int.MinValue instead of throwing. Passing a null
            // array throws at the foreach.
            int maxValue = int.MinValue;
            foreach (int value in values)
            {
                if (value > maxValue)
                {
                    maxValue = value;
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Runs the command as a first execution (the views' call without the re-execution flag).
        /// </summary>
        public static Contracts.Presenter.ICommandResult Execute(this Contracts.Presenter.IUndoableCommand command, Contracts.EditorFacade.IView view, Dictionary<Contracts.Presenter.ParameterName, object> parameters)
        {
            return command.Execute(view, parameters, false);
        }

        /// <summary>
        /// The measure system applied to the graph control's X or Y axis.
        /// </summary>
        public static T GetAppliedMeasureSystemAdapter<T>(this Contracts.Presenter.Adapters.IGraphAdapter graphAdapter, Gui.GraphControl.Contracts.ScaleType axis)
            where T : Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter
        {
            return graphAdapter.GetAppliedMeasureSystemAdapter<T>(axis == Gui.GraphControl.Contracts.ScaleType.Y ? Contracts.Presenter.AxisScale.Y : Contracts.Presenter.AxisScale.X);
        }

        /// <summary>
        /// The graph control's axis of a presenter axis.
        /// </summary>
        public static Gui.GraphControl.Contracts.ScaleType ToScaleType(this Contracts.Presenter.AxisScale axis)
        {
            return axis == Contracts.Presenter.AxisScale.Y ? Gui.GraphControl.Contracts.ScaleType.Y : Gui.GraphControl.Contracts.ScaleType.X;
        }

        /// <summary>
        /// The controls' working direction of an adapter's (Positive, Negative and Both have the
        /// same values in both).
        /// </summary>
        public static Gui.PropertyControl.WorkingDirection ToControlValue(this Contracts.Presenter.WorkingDirection direction)
        {
            return (Gui.PropertyControl.WorkingDirection)(int)direction;
        }

        /// <summary>
        /// The adapters' working direction of a control's: Positive, Negative and Both by value,
        /// Forward and Backward by name, any other as Both.
        /// </summary>
        public static Contracts.Presenter.WorkingDirection ToPresenterValue(this Gui.PropertyControl.WorkingDirection direction)
        {
            if (direction <= Gui.PropertyControl.WorkingDirection.Both)
            {
                return (Contracts.Presenter.WorkingDirection)(int)direction;
            }

            return Enum.TryParse(direction.ToString(), out Contracts.Presenter.WorkingDirection presenterDirection) ? presenterDirection : Contracts.Presenter.WorkingDirection.Both;
        }

        /// <summary>
        /// The controls' track mode of an adapter's: Normal unless the control knows the same name.
        /// </summary>
        public static Gui.PropertyControl.TrackMode ToControlValue(this Contracts.Presenter.Adapters.TrackMode mode)
        {
            return Enum.TryParse(mode.ToString(), out Gui.PropertyControl.TrackMode controlMode) ? controlMode : Gui.PropertyControl.TrackMode.Normal;
        }

        /// <summary>
        /// The graph control's traverse type of a measure system's: a cyclic axis runs modulo, an
        /// axis that moves to and fro is limited, any other is unlimited.
        /// </summary>
        public static Gui.GraphControl.Contracts.TraverseType ToControlValue(this Contracts.Presenter.Adapters.TraverseMode mode)
        {
            switch (mode)
            {
                case Contracts.Presenter.Adapters.TraverseMode.Cyclic:
                    return Gui.GraphControl.Contracts.TraverseType.Modulo;
                case Contracts.Presenter.Adapters.TraverseMode.Bounceless:
                case Contracts.Presenter.Adapters.TraverseMode.LeftRight:
                case Contracts.Presenter.Adapters.TraverseMode.UpDown:
                    return Gui.GraphControl.Contracts.TraverseType.Limited;
                default:
                    return Gui.GraphControl.Contracts.TraverseType.Unlimited;
            }
        }

        /// <summary>
        /// The motion editor's number of a number: the views' numbers already are.
        /// </summary>
        public static INumber ToMotionEditorNumber(this INumber number)
        {
            return number;
        }

        #endregion Public methods
    }
}
