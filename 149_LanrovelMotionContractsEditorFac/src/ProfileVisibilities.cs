/*
 * Combinable bit flags, so Velocity | Jerk is 0x5 and None is 0; the Has* aliases share the same
 * bits.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    [System.Flags]
    public enum ProfileVisibilities {
        None = 0x0,
        Velocity = 0x1,
        Acceleration = 0x2,
        Jerk = 0x4,

        // The names the cam editor plug-in (614) uses.
        HasVelocity = Velocity,
        HasAcceleration = Acceleration,
        HasJerk = Jerk
    }
}
