/*
 * Builds lists of connection and channel entries from a Communication XML element and answers
 * lookups against them. The constructor reads the Connections and Channels children and turns each
 * child into a ConnectionInfo or ChannelInfo carrying its DisplayText. A null element leaves both
 * lists empty. Connections are matched by Id and channels by Name, using ordinal string equality.
 * When entries repeat, the first one in document order wins.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    internal class Communication : ICommunication
    {
        #region fields

        private readonly List<IConnectionInfo> connectionInfos = new List<IConnectionInfo>();
        private readonly List<IChannelInfo> channelInfos = new List<IChannelInfo>();
        #endregion

        #region construction

        public Communication(XElement communicationElement)
        {
            // A missing Communication element is allowed. Both lists stay empty, so no connection
            // is visible and every connection text lookup falls back to the id.
            if (communicationElement == null)
            {
                return;
            }

            ReadConnections(communicationElement.Element("Connections"));
            ReadChannels(communicationElement.Element("Channels"));
        }
        #endregion

        #region ICommunication members

        /// <summary>
        /// A connection counts as visible only if the XML lists it, so leaving it out hides it.
        /// </summary>
        public bool IsConnectionVisible(string connectionId)
        {
            return connectionInfos.Any(connectionInfo => connectionInfo.Id == connectionId);
        }

        public string GetConnectionText(string connectionId, CultureInfo culture)
        {
            // The loop returns on the first match, so with duplicate ids the earliest entry wins.
            // culture must not be null because its Name is read; for example, de-DE passes
            // "de-DE", which DisplayText lowercases before lookup.
            foreach (var connectionInfo in connectionInfos.Where(connectionInfo => connectionInfo.Id == connectionId))
            {
                return connectionInfo.GetDisplayText(culture.Name);
            }

            // An unknown id is returned unchanged as its own display text.
            return connectionId;
        }

        public IEnumerable<IChannelInfo> ChannelInfos => channelInfos;

        /// <summary>
        /// Returns null when no channel has that name.
        /// </summary>
        public IChannelInfo GetChannelInfo(string channelName)
        {
            return channelInfos.FirstOrDefault(channelInfo => channelInfo.Name == channelName);
        }

        public IEnumerable<IConnectionInfo> ConnectionInfos => connectionInfos;
        #endregion

        #region private

        private void ReadConnections(XElement connectionsElement)
        {
            connectionInfos.Clear();
            if (connectionsElement == null)
            {
                return;
            }

            foreach (var connectionElement in connectionsElement.Elements("Connection"))
            {
                // A missing Id attribute gives a null Id; such an entry can only match a null
                // connectionId.
                var connectionInfo =
                    new ConnectionInfo
                        {
                            Id = connectionElement.Attribute("Id")?.Value,
                            DisplayText = DisplayText.FromXml(connectionElement)
                        };
                connectionInfos.Add(connectionInfo);
            }
        }

        private void ReadChannels(XElement channelsElement)
        {
            channelInfos.Clear();
            if (channelsElement == null)
            {
                return;
            }

            foreach (var channelElement in channelsElement.Elements("Channel"))
            {
                var channelInfo = new ChannelInfo(channelElement.Attribute("Name")?.Value, DisplayText.FromXml(channelElement));
                channelInfos.Add(channelInfo);
            }
        }
        #endregion
    }
}
