namespace Lanrovel.Implementations.GciManager.Results
{
    using Lanrovel.Engineering.GciManager.Contracts.Model;

    /// <summary>
    /// holds one log entry
    /// </summary>
    internal class GetLogLineByIndexResult : IGetLogLineByIndexResult
    {
        /// <summary>
        /// Values are stored as given, with seconds and milliseconds kept apart and not joined into
        /// a time.
        /// </summary>
        public GetLogLineByIndexResult(uint errorCode, uint powerupTime, uint rtcTimestampS, ushort rtcTimestampMS, byte eventTypeCounter)
        {
            ErrorCode = errorCode;
            PowerUpTime = powerupTime;
            RtcTimestampS = rtcTimestampS;
            RtcTimestampMS = rtcTimestampMS;
            EventTypeCounter = eventTypeCounter;
        }

        /// <summary>
        /// gets the error code of the entry
        /// </summary>
        public uint ErrorCode
        { get; private set; }

        /// <summary>
        /// gets the powerup time
        /// </summary>
        public uint PowerUpTime
        { get; private set; }

        /// <summary>
        /// gets the rtc seconds
        /// </summary>
        public uint RtcTimestampS
        { get; private set; }

        /// <summary>
        /// gets the rtc milliseconds
        /// </summary>
        public ushort RtcTimestampMS
        { get; private set; }

        /// <summary>
        /// gets the type of the errorcounter
        /// </summary>
        public byte EventTypeCounter
        { get; private set; }
    }
}
