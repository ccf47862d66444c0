using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    /// <summary>
    /// Channel entry read from a Channel element; the name may be null when the element has no Name
    /// attribute.
    /// </summary>
    internal class ChannelInfo : IChannelInfo
    {
        #region fields

        private readonly DisplayText displayText;
        #endregion

        #region construction

        public ChannelInfo(string name, DisplayText displayText)
        {
            this.displayText = displayText;
            Name = name;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the default display text for the connection.
        /// </summary>
        public string DisplayText => displayText?.NeutralDisplayText;
        #endregion
    }
}
