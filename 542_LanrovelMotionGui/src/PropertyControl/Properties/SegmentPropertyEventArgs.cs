/*
 * Event data carrying the edited segment position as raw text.
 */
using System;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public class SegmentPropertyEventArgs : EventArgs
    {
        public string Value { get; set; }
    }
}
