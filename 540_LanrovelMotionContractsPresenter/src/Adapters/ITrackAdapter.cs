namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{    
    using System.ComponentModel;    
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Commands;

    /// <summary>
    /// Represents the track adapter.
    /// </summary>
    public interface ITrackAdapter : IElementAdapter, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the track id.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the track name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the current working direction of the track.
        /// </summary>
        WorkingDirection WorkingDirection { get; }

        /// <summary>
        /// Gets the current track mode.
        /// </summary>
        TrackMode TrackMode { get; }

        /// <summary>
        /// Gets a value indicating whether the track is selected.
        /// </summary>
        bool IsSelected { get; }
        
        /// <summary>
        /// Gets a value indicating whether the track is visible.
        /// </summary>
        bool IsVisible { get; }
    }
}
