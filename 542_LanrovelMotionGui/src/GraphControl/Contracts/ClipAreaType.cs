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
        Region,
        // The names the graphical objects of another version of this control use: Bound is the
        // rectangle; the others match neither case of the clip region, which is then left to the
        // whole control.
        Bound = Rectangle,
        Outline,
        Area,
        Boundary,
        ClipAreaBoundary,
        ClipAreaOutline,
        FromPoints,
        OnlyEndPoints,
        SameAsObjectArea,
        UseInflatedObjectArea,
        LastInvalidatedArea,
        CurveLineArea,
    }
}
