namespace Lanrovel.Engineering.Trend
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Channel property changed event argument
    /// </summary>
    public class ChannelPropertyChangedEventArgs : EventArgs
    {
        private ChannelProperty property;

        private short channelNumber;

        private object value;

        /// <summary>
        /// Initializes a new instance of the ChannelPropertyChangedEventArgs class
        /// </summary>
        /// <param name="property">The change channel property</param>
        /// <param name="channelNumber">The channel number whose property was changed</param>
        /// <param name="value">The changed channel property value</param>
        public ChannelPropertyChangedEventArgs(ChannelProperty property, short channelNumber, object value)
        {
            this.property = property;

            this.channelNumber = channelNumber;

            this.value = value;
        }

        /// <summary>
        ///   Gets The change channel property
        /// </summary>
        public ChannelProperty Property
        {
            get
            {
                return property;
            }
        }

        ///<summary>
        ///   Gets The channel number whose property was changed
        /// </summary>
        public short ChannelNumber
        {
            get
            {
                return channelNumber;
            }
        }

        ///<summary>
        ///   Gets The changed channel property value
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "value", Justification = "Abbreviation not required here in the given context.")]
        public object Value
        {
            get
            {
                return value;
            }
        }
    }
}
