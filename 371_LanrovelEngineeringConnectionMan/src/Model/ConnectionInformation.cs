using System;
using System.Globalization;

namespace Lanrovel.Engineering.ConnectionManager.Contracts.Model
{
    /// <summary>
    /// Connection data as stored in and loaded from the connections file. It pairs a connection ID
    /// with its channel ID and optional credentials.
    /// </summary>
    public class ConnectionInformation
    {
        public ConnectionInformation(string connectionId, string channelId)
        {
            ConnectionId = connectionId;
            ChannelId = channelId;
        }

        /// <summary>
        /// Use this overload when the connection needs credentials. The two-argument overload
        /// leaves UserName and Password null.
        /// </summary>
        public ConnectionInformation(string connectionId, string channelId, string userName, string password)
        {
            ConnectionId = connectionId;
            ChannelId = channelId;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// ID of the connection.
        /// </summary>
        public string ConnectionId { get; set; }

        /// <summary>
        /// ID of the channel.
        /// </summary>
        public string ChannelId { get; set; }

        /// <summary>
        /// UserName of the connection.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password of the connection.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Returns true, if ConnectionId and the ChannelId are not empty.
        /// </summary>
        public bool IsValid
        {
            // Only the two IDs are checked, so an instance without credentials still counts as
            // valid.
            get { return !string.IsNullOrEmpty(ConnectionId) && !string.IsNullOrEmpty(ChannelId); }
        }

        /// <summary>
        /// Overrides the default ToString method and returns the ConnectionId and ChannelId.
        /// </summary>
        /// <returns>String containing ConnectionId and ChannelId.</returns>
        public override string ToString()
        {
            // Channel comes first, so ChannelId "A" and ConnectionId "B" give "A/B".
            // InvariantCulture keeps the text the same on every machine, and GetHashCode depends
            // on this string.
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", ChannelId, ConnectionId);
        }

        /// <summary>
        /// Overrides Equals method.
        /// Returns true if all properties of the objects are equal.
        /// </summary>
        /// <param name="obj">The object which should be compared.</param>
        /// <returns>Whether the objects are equal or not.</returns>
        public override bool Equals(object obj)
        {
            var connectionInformation = obj as ConnectionInformation;
            if (connectionInformation == null)
            {
                return false;
            }

            // When this ConnectionId is null, the ?? branch runs, and the objects differ only if
            // the other ID is not null. So two null IDs count as equal, and the comparison is
            // ordinal and case-sensitive.
            if (!ConnectionId?.Equals(connectionInformation.ConnectionId) ?? connectionInformation.ConnectionId != null)
            {
                return false;
            }

            if (!ChannelId?.Equals(connectionInformation.ChannelId) ?? connectionInformation.ChannelId != null)
            {
                return false;
            }

            if (!UserName?.Equals(connectionInformation.UserName) ?? connectionInformation.UserName != null)
            {
                return false;
            }

            // Credentials are part of equality. Two instances with the same channel and connection
            // IDs but different passwords are not equal.
            if (!Password?.Equals(connectionInformation.Password) ?? connectionInformation.Password != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overrides GetHashCode method.
        /// </summary>
        /// <returns>A hash code for the current ConnectionInformation.</returns>
        public override int GetHashCode()
        {
            // Equal objects always share both IDs and so the same string, which keeps the hash
            // consistent with Equals. Instances that differ only in credentials share a hash code.
            return ToString().GetHashCode();
        }
    }
}
