using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// The built-in communication settings: no channel is required or renamed and no connection
    /// is hidden, so the programs show their own connections with their own texts.
    /// </summary>
    internal class Communication : ICommunication
    {
        public IEnumerable<IChannelInfo> ChannelInfos => new List<IChannelInfo>();

        /// <summary>
        /// Null, so the channel keeps its own display text.
        /// </summary>
        public IChannelInfo GetChannelInfo(string channelName) => null;

        public IEnumerable<IConnectionInfo> ConnectionInfos => new List<IConnectionInfo>();

        public bool IsConnectionVisible(string connectionId) => true;

        /// <summary>
        /// Null, so the caller keeps the connection's text from its resources.
        /// </summary>
        public string GetConnectionText(string connectionId, CultureInfo culture) => null;
    }
}
