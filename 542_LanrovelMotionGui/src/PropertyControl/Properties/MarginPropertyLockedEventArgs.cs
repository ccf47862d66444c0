/*
 * Event data for a margin lock change: the margin type, a byte derivation degree and the lock
 * state.
 */
using System;
using static Lanrovel.Motion.Gui.PropertyControl.MarginProperty;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public class MarginPropertyLockedEventArgs : EventArgs
    {
        public MarginType Margin { get; set; }
        public byte DegreeOfDerivation { get; set; }
        public bool Value { get; set; }
    }
}
