#region Using Directives

using System;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The possible states of an <see cref="IControllableObject"/> regarding flipping.
    /// </summary>
    [Flags]
    public enum FlipStates
    {
        /// <summary>
        /// Zero means not flipped. The bit flags below can be combined, so 3 means flipped both
        /// horizontally and vertically.
        /// </summary>
        None = 0,
        /// <summary>
        /// Bit 0, value 1. ToggleFlipState takes one of these bits to toggle that axis.
        /// </summary>
        HorizontallyFliped = 1 << 0,
        /// <summary>
        /// Bit 1, value 2. It can be set together with HorizontallyFliped.
        /// </summary>
        VerticallyFliped = 1 << 1,
        /// <summary>
        /// The names the control point manager gives the two bits: the start tail and the end tail.
        /// </summary>
        Start = HorizontallyFliped,
        End = VerticallyFliped,

        // The names the table view (548) uses.
        Horizontal = HorizontallyFliped,
        Vertical = VerticallyFliped,

        HorizontalFlipped = HorizontallyFliped,
        VerticalFlipped = VerticallyFliped,
    }
}
