using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// EventArgs for the ProfileVisibility changed event.
    /// </summary>
    public class ProfileVisibilityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ProfileVisibilityChangedEventArgs class.
        /// </summary>
        /// <param name="velocity">flag to indicate whether velocity is visible or not.</param>
        /// <param name="acceleration">flag to indicate whether acceleration is visible or not.</param>
        /// <param name="jerk">flag to indicate whether jerk is visible or not.</param>
        public ProfileVisibilityChangedEventArgs(bool velocity, bool acceleration, bool jerk)
        {
            // Three separate flags rather than a ProfileVisibilities mask; a combined mask would
            // be Velocity=1, Acceleration=2, Jerk=4, so all three make 7.
            Velocity = velocity;
            Acceleration = acceleration;
            Jerk = jerk;
        }

        /// <summary>
        /// Gets flag to indicate whether velocity is visible or not
        /// </summary>
        public bool Velocity
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets flag to indicate whether acceleration is visible or not
        /// </summary>
        public bool Acceleration
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets flag to indicate whether jerk is visible or not
        /// </summary>
        public bool Jerk
        {
            get;
            private set;
        }
    }
}
