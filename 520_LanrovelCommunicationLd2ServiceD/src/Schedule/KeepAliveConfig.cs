namespace Lanrovel.Communication.Ld2.Service.Driver.Common.Schedule
{
    /// <summary>
    /// Configuration for KeepAlive cycle
    /// </summary>
    public class KeepAliveConfig
    {
        /// <summary>
        /// Keep alive future tolerance time in milliseconds, if runtime is over, keep alive command is sended to device.
        /// </summary>
        public int KeepAliveFutureToleranceMs { get; set; } = 1000;

        /// <summary>
        /// Keep alive timeout time in milliseconds, if no data communication is done to device in this time, keep alive command is send to device to keep connection alive.
        /// Adjust this value to timeout time of your device
        /// </summary>
        public int KeepAliveTimeoutMs { get; set; } = 4000;

        /// <summary>
        /// Timer interval to re-planing keep alive command
        /// </summary>
        public int TimerIntervalMs { get; set; } = 5000;
    }
}
