namespace Lanrovel.Datalogger.Core
{
    using System;
    
    /// <summary>
    /// This data model class represents the elements of the recorded queue entities.
    /// Value, Timestamp and SpanFromStartTimeMicroseconds define one recorded element.
    /// </summary>
    public class QueueValue
    {
        private object value;
        private DateTime timestamp;
        private long spanFromStartTimeMicroseconds;
        /// <summary>
        /// The true initializer is always overwritten by the constructor, so the flag takes
        /// whatever the caller passes.
        /// </summary>
        private bool isValid = true;

        /// <summary>
        /// Initializes a new instance of the QueueValue class.
        /// </summary>
        /// <param name="value">The value that recorded at this element</param>
        /// <param name="timestamp">The timestamp that the value was recorded</param>
        /// <param name="spanFromStartTimeMicroseconds">The time span in microseconds between the recording start timestamp and the timestamp this element was recorded.</param>
        /// <param name="isValid">Indicates if this is a valid value, if set to <c>false</c> the value will not be transferred into the plot (e.g. overload values in iDrive)</param>
        public QueueValue(object value, DateTime timestamp, long spanFromStartTimeMicroseconds, bool isValid)
        {
            this.value = value;
            this.timestamp = timestamp;
            this.spanFromStartTimeMicroseconds = spanFromStartTimeMicroseconds;
            this.isValid = isValid;
        }

        /// <summary>
        /// Gets the element's value.
        /// </summary>
        /// <value>
        /// The queue value element's value.
        /// </value>
        public object Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Gets the element's timestamp
        /// </summary>
        /// <value>
        /// The queue value element's timestamp.
        /// </value>
        public DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
        }

        /// <summary>
        /// Gets or sets the time span in microseconds from the recording start timestamp to the timestamp of this element.
        /// </summary>
        public long SpanFromStartTimeMicroseconds
        {
            get
            {
                return spanFromStartTimeMicroseconds;
            }
            // Nothing keeps this in step with Timestamp; a value of 1500000 means 1.5 seconds
            // after recording start.
            set
            {
                spanFromStartTimeMicroseconds = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a valid value. Typically the value should be tagged as invalid if it is an overload value in iDrive
        /// Invalid values will not be transfered into the plot.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            // Callers filter on this flag; an invalid element keeps its value and timestamp but
            // should not be plotted.
            get
            {
                return isValid;
            }
        }
    }
}
