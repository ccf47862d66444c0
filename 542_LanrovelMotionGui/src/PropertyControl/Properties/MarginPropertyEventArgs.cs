/*
 * Event data pairing a margin property with its new value as text.
 */
using System;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public class MarginPropertyEventArgs : EventArgs
    {
        public MarginProperty Parameter { get; set; }
        public string Value { get; set; }
    }
}
