/*
 * Carries three independent settable flags for velocity, acceleration and jerk, so a handler can
 * see which of the three profiles are flagged.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ProfileChangedEventArgs : EventArgs
    {
        public bool Velocity { get; set; }
        public bool Acceleration { get; set; }
        public bool Jerk { get; set; }
        public ProfileChangedEventArgs() : base()
        {

        }
    }
}
