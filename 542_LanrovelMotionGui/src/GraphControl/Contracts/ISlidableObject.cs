#region Using Directives



#endregion
namespace  Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Represents an <see cref="IOperatable"/> whose <see cref="ITransformHolder"/>
    /// can be slided.
    /// </summary>
    public interface ISlidableObject : IOperatable
    {
        /// <summary>
        /// Is this slideable object ready to be slided?
        /// </summary>
        bool CanSlide { get; }

        /// <summary>
        /// Sets this slidable object as ready to be slided.
        /// </summary>
        void SetReadyToSlide(bool ready);
    }
}
