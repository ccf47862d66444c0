using System;

namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// EventArges for event raised on refresh 
    /// </summary>
    public class ControlUpdationResumedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the flag indicating whether reset is enabled
        /// </summary>
        public bool InvalidateAll
        {
            // True asks the handler to invalidate all views, matching the reset flag of
            // SuspendAndUpdateControl.
            get;
            set;
        }
    }
}
