#region Using Directives

using System;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Capabilities that <see cref="IOperatable"/> implementers can have.
    /// </summary>
    [Flags]
    public enum Capabilities
    {
        /// <summary>
        /// Zero means no capability. With [Flags], HasFlag(None) is true for every value, so test
        /// for None with equality instead.
        /// </summary>
        None = 0,   //zero
        Cut = 1,
        Copy = 2,
        Paste = 3,
        Delete = 4,
        Move = 5,
        Control = 6,
        Flip = 7,
        ChangeColor = 8,
        Crop = 9,
        Slidable = 16,
    }
}
