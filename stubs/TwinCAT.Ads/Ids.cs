// Stand-in for the TwinCAT ADS library's ids and addresses (no registry serves it): an AMS net id is six
// numbers 0-255 joined by dots; ids compare by their bytes.
namespace TwinCAT
{
    using System;

    public enum ConnectionState
    {
        None,
        Connected,
        Disconnected,
        Lost,
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState newState, ConnectionState oldState)
        {
            this.NewState = newState;
            this.OldState = oldState;
        }

        public ConnectionState NewState { get; }

        public ConnectionState OldState { get; }
    }
}

namespace TwinCAT.Ads
{
    using System;
    using System.Linq;

    public sealed class AmsNetId : IEquatable<AmsNetId>
    {
        private readonly byte[] bytes;

        public AmsNetId(string netId)
        {
            var parts = netId?.Split('.');
            if (parts == null || parts.Length != 6 || !parts.All(p => byte.TryParse(p, out _)))
                throw new FormatException($"'{netId}' is no AMS net id (six numbers 0-255 joined by dots).");
            this.bytes = parts.Select(byte.Parse).ToArray();
        }

        public bool Equals(AmsNetId other) => other != null && this.bytes.SequenceEqual(other.bytes);

        public override bool Equals(object obj) => this.Equals(obj as AmsNetId);

        public override int GetHashCode() => this.bytes.Aggregate(17, (h, b) => (h * 31) + b);

        public override string ToString() => string.Join(".", this.bytes);
    }

    public sealed class AmsAddress
    {
        public AmsAddress(AmsNetId netId, int port)
        {
            this.NetId = netId;
            this.Port = port;
        }

        public AmsNetId NetId { get; }

        public int Port { get; }

        public override string ToString() => $"{this.NetId}:{this.Port}";
    }
}
