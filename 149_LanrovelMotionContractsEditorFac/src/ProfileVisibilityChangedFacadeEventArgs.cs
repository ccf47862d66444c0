/*
 * Reports three separate bools instead of a ProfileVisibilities value. A receiver can rebuild the
 * flags: true, false, true gives Velocity | Jerk, 0x5.
 */
using System;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class ProfileVisibilityChangedFacadeEventArgs : EventArgs {
        public ProfileVisibilityChangedFacadeEventArgs(bool velocity, bool acceleration, bool jerk) {
            Velocity = velocity;
            Acceleration = acceleration;
            Jerk = jerk;
        }

        public bool Velocity { get; }

        public bool Acceleration { get; }

        public bool Jerk { get; }
    }
}
