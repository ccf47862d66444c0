/*
 * Event data carrying the requested segment lock state as a boolean.
 */
using System;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    public class SegmentLockPropertyEventArgs : EventArgs
    {
        public bool Locked { get; set; }
    }
}
