using System;

namespace Lanrovel.Engineering.Trend
{
    /// <summary>
    /// Immutable except for the microsecond span, which can be corrected after the sample is
    /// queued.
    /// </summary>
    public class QueueValue
    {
        private object value;
        private DateTime timestamp;
        /// <summary>
        /// Time span since the start time of the (valid) chnnel range, where the sample is included
        /// It is alow the time base of the x-axis, but is is very fine tuned.
        /// </summary>
        private long spanFromStartTimeMicroseconds;
        /// <summary>
        /// Defaults to valid, but the only constructor always overwrites it.
        /// </summary>
        private bool isValid = true;
        
        public QueueValue(object value, DateTime timestamp, long spanFromStartTimeMicroseconds, bool isValid)
        {
            this.value = value;
            this.timestamp = timestamp;
            this.spanFromStartTimeMicroseconds = spanFromStartTimeMicroseconds;
            this.isValid = isValid;
        }

        public object Value { get { return value; } }
        public DateTime Timestamp { get { return timestamp; } }
        /// <summary>
        /// Settable so the offset can be re-based when the start of the channel range changes.
        /// </summary>
        public long SpanFromStartTimeMicroseconds { get { return spanFromStartTimeMicroseconds; } set { this.spanFromStartTimeMicroseconds = value; } }

        public bool IsValid { get { return this.isValid; } }
    }
}
