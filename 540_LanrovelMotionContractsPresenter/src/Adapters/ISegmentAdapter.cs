namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System.ComponentModel;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Commands;
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents a segment of a multisegment camming model.
    /// </summary>
    public interface ISegmentAdapter : IElementAdapter, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the segment id.
        /// </summary>
        int SegmentId { get; }

        /// <summary>
        /// Gets the segment index.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets a value indicating whether the segment is selected.
        /// </summary>
        bool IsSelected { get; }

        /// <summary>
        /// Gets the start position of the segment.
        /// </summary>
        MotionNumber Position { get; }

        /// <summary>
        /// Gets the end position of the segment.
        /// </summary>
        MotionNumber EndPosition { get; }

        /// <summary>
        /// Gets the width of the segment.
        /// </summary>
        MotionNumber Width { get; }

        /// <summary>
        /// Gets the segment adapter on the left side.
        /// </summary>
        ISegmentAdapter LeftSegmentAdapter { get; }

        /// <summary>
        /// Gets the segment adapter on the right side.
        /// </summary>
        ISegmentAdapter RightSegmentAdapter { get; }

        /// <summary>
        /// Gets a value indicating whether a margin value setting is synchronized.
        /// </summary>
        /// <param name="kind">The kind of margin value.</param>
        /// <param name="degree">The derivative degree.</param>
        /// <returns>True if synchronized, false otherwise.</returns>
        bool IsMarginValueSettingSynchronized(MarginValueKind kind, byte degree);

        /// <summary>
        /// Gets a value indicating whether a margin value setting is read-only.
        /// </summary>
        /// <param name="kind">The kind of margin value.</param>
        /// <param name="degree">The derivative degree.</param>
        /// <returns>True if read-only, false otherwise.</returns>
        bool IsMarginValueSettingReadOnly(MarginValueKind kind, byte degree);

        /// <summary>
        /// Initializes the segment adapter.
        /// </summary>
        /// <param name="stateManager">The application state manager.</param>
        void Initialize(IApplicationStateManager stateManager);
    }
}
