/*
 * Event data pairing a position parameter with its new value as text.
 */
using System;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public class MarginPositionPropertyEventArgs : EventArgs
    {
        public PositionParameter Parameter { get; set; }
        public string Value { get; set; }
    }
}
