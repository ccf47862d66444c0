#region Using Directives



#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Types of clipping area that can be applied to
    /// an <see cref="IGraphicalObject"/> implementer's painting
    /// area.
    /// </summary>
    public enum ClipAreaType
    {
        /// <summary>
        /// Clip to the rectangular Bound of the object.
        /// </summary>
        Rectangle,
        /// <summary>
        /// Clip to the object's Region, which can follow shapes a rectangle cannot.
        /// </summary>
        Region
    }
}
