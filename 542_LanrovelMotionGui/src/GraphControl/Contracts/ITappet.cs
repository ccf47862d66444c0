#region Using Directives


#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Interface for tappet graphical object implementations
    /// </summary>
    public interface ITappet : IGraphicalObject
    {
        /// <summary>
        /// Selection of the tappet
        /// </summary>
        bool IsSelected { get; }

        /// <summary>
        /// True if tappet segment can be left merged
        /// </summary>
        bool IsLeftMergeable { get; set; }

        /// <summary>
        /// True if tappet segment can be right merged
        /// </summary>
        bool IsRightMergeable { get; set; }

        /// <summary>
        /// Represents if the tappet is put in the user interface by someone or not.
        /// If there is null object in a 'slot' the value of the IsVisible return value
        /// is false, othervise it is true;
        /// </summary>
        int SelectedControlPoint { get; }

        /// <summary>
        /// Indicates if this graphical object is time based or not.
        /// </summary>
        bool IsTimeBased { get; set; }

        /// <summary>
        /// Working direction of the curve.
        /// </summary>
        Lanrovel.Motion.Gui.PropertyControl.WorkingDirection WorkingDirection { get; set; }

        /// <summary>
        /// Gets or sets the visibility of the tappet.
        /// </summary>
        bool IsVisible { get; set; }
  }
}
