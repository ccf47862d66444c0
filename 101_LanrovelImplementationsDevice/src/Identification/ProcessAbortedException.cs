using System;
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.Device.Identification
{
    /// <summary>
    /// We derive a special exception since the abort of a device identification
    /// process will be sent to the callers because this exception will
    /// not be suppressed in the IDevice service implementation.
    /// </summary>
    [Serializable]
    internal class ProcessAbortedException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ProcessAbortedException() { }
    }
}
