using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Scaling of the vertical scale. 
    /// The Vertical scale of the curve/track graph represents a division of the velocity. 
    /// This division can be scaled in different ways.
    /// </summary>
    public enum VerticalScaling
    {
        /// <summary>
        /// Set to normed scaling resulting in a ruler with a division range mapping [0 .. 100] with 100 % unit.
        /// With 100 % is defined as the reference velocity scale. 
        /// </summary>
        Normed,

        /// <summary>
        /// Set to real-x scaling, resulting in a ruler wiith a division from 0 to the reference velocity.
        /// </summary>
        ReferenceVelocity,

        /// <summary>
        /// Shows the ruler with X axis Scale on the Vertical ruler.
        /// </summary>
        XY
    }

    /// <summary>
    /// Used to store the availbility of Profiles like Velocity, Acceleration, Jerk.
    /// </summary>
    [Flags]
    public enum ProfileVisibilities
    {
        /// <summary>
        /// None of the profiles are selected.
        /// </summary>
        None = 0,

        /// <summary>
        /// Velocity profile is selected.
        /// </summary>
        Velocity = 1,

        /// <summary>
        /// Acceleration profile is selected.
        /// </summary>
        Acceleration = 2,

        /// <summary>
        /// Jerk Profile is selected.
        /// </summary>
        Jerk = 4,

        // The names the editor facade (544) uses.
        Master = Velocity,
        Slave = Acceleration,
        Distance = Jerk
    }
}
