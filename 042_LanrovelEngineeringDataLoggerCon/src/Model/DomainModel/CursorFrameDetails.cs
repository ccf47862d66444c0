namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    using System;

    /// <summary>
    /// CursorFrameDetails class.
    /// </summary>
    public class CursorFrameDetails
    {
        /// <summary>
        /// Gets or sets channel number.
        /// </summary>
        public Int16 ChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets timeStamp.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        ///  Gets or sets verticalValue.
        /// </summary>
        public double? VerticalValue { get; set; }

        /// <summary>
        /// Gets or sets horizontalValue.
        /// </summary>
        public double HorizontalValue { get; set; }

        /// <summary>
        /// Gets or sets HorizontalDelta.
        /// </summary>
        public double HorizontalDelta { get; set; }

        /// <summary>
        /// Gets or sets VerticalDelta.
        /// </summary>
        public double VerticalDelta { get; set; }

        /// <summary>
        /// Gets or sets DeltaTimeSpan.
        /// </summary>
        public TimeSpan DeltaTimeSpan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it has an error.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Gets or sets VerticalLineValue.
        /// </summary>
        public double? VerticalLineValue { get; set; }
    }
}
