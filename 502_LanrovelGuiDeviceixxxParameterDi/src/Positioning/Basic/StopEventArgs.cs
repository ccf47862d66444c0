using System;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    /// <summary>
    /// The stop settings a halt control reports when they change: the velocity the stop
    /// distance is worked out from, and the set velocity entered while offline.
    /// </summary>
    public class StopEventArgs : EventArgs
    {
        public enum VelocityModes
        {
            Rated,
            Max,
            Set
        }

        public VelocityModes VelocityMode { get; set; }

        public double SetVelocityOffline { get; set; }
    }
}
