namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System;
    using System.Collections.ObjectModel;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents an adapter which has the support to access and alter tappet properties directly related to curve graph.
    /// </summary>
    public interface ILambdaAdapter : IScalableCurveAdapter
    {
        /// <summary>
        /// Gets the range of the domain inspector.
        /// </summary>
        MotionNumber Lambda { get; }

        /// <summary>
        /// The section's second parameter, which the property box shows beside lambda.
        /// </summary>
        MotionNumber C { get; }
    }

    /// <summary>
    /// Represents an adapter allows to access and alter the point table of a curve graph.
    /// </summary>
    public interface IPointTableAdapter : IScalableCurveAdapter, IVelocityStartConditionAdapter, IVelocityEndConditionAdapter, IAccelerationStartConditionAdapter, IAccelerationEndConditionAdapter, IJerkStartConditionAdapter, IJerkEndConditionAdapter
    {
        /// <summary>
        /// The points in the units of the curve, as opposed to the normed points below. Compare
        /// against OriginalPoints to tell whether the table was edited.
        /// </summary>
        ReadOnlyCollection<IPoint> Points { get; }

        /// <summary>
        /// Gets a read-only collection of normed points of the graph to be displayed.
        /// </summary>
        ReadOnlyCollection<IPoint> NormedPoints { get; }

        /// <summary>
        /// This property is used to configure tappet to support table editing and to determine if the tappet table is modified or not.
        /// </summary>
        ReadOnlyCollection<IPoint> OriginalPoints { get; }

        /// <summary>
        /// Gets a value representing the path to the point table file.
        /// </summary>
        string PointTableFilePath { get; }

        /// <summary>
        /// Upper and lower bounds of the table values. Together with ResizeMode and the original
        /// width and height, they govern how the table is stretched when the tappet is resized.
        /// </summary>
        MotionNumber UpperBound { get; }
        MotionNumber LowerBound { get; }
        /// <summary>
        /// How the point table reacts when the tappet is resized.
        /// </summary>
        PResizeMode ResizeMode { get; }
        /// <summary>
        /// Width and height of the table as first loaded. Resizing works relative to these values,
        /// so they stay fixed after a resize.
        /// </summary>
        MotionNumber OriginalWidth { get; }
        MotionNumber OriginalHeight { get; }

        /// <summary>
        /// Gets a value indicating whether the point table data is modified at last operation.
        /// </summary>
        bool PointTableDirtyStatus { get; }

        /// <summary>
        /// Gets the time at which the last operation on the graph was done.
        /// </summary>
        DateTime LastModifiedPointTableTime { get; }
    }

    /// <summary>
    /// Represents an adapter which has the support to access and change graphical properties assocaited with graphical objects.         
    /// </summary>
    public interface ITappetAdapter : IComponentAdapter
    {
        /// <summary>
        /// The id of the track the tappet lies on.
        /// </summary>
        int TrackId { get; }

        /// <summary>
        /// Gets the end position of the tappet.
        /// </summary>
        IPoint EndPosition { get; }

        /// <summary>
        /// Gets the length of the tappet.
        /// </summary>
        MotionNumber Length { get; }

        /// <summary>
        /// Gets a value indicating whether the tappet can be merged with its left neighbour.
        /// </summary>
        bool IsLeftMergable { get; }

        /// <summary>
        /// Gets a value indicating whether the tappet can be merged with its right neighbour.
        /// </summary>
        bool IsRightMergable { get; }

        /// <summary>
        /// Gets the tappet adapter on the left side.
        /// </summary>
        ITappetAdapter LeftTappetAdapter { get; }

        /// <summary>
        /// Gets the tappet adapter on the right side.
        /// </summary>
        ITappetAdapter RightTappetAdapter { get; }

        /// <summary>
        /// Gets the number factory used for the tappet values.
        /// </summary>
        INumberSet NumberFactory { get; }

        /// <summary>
        /// Gets the internal points of the tappet.
        /// </summary>
        Collection<IPoint> InternalPoints { get; }
    }

    /// <summary>
    /// Represents a tappet adapter which belongs to a track.
    /// </summary>
    public interface ITrackTappetAdapter : ITappetAdapter
    {
        /// <summary>
        /// Gets the id of the track holding the tappet.
        /// </summary>
        int TrackId { get; }
    }
}
