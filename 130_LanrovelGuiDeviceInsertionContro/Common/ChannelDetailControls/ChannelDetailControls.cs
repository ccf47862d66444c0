using System.Linq;
using System.Net;

namespace Lanrovel.Gui.DeviceInsertion.Common.ChannelDetailControls
{
    /// <summary>A detail control whose typed addresses must be IP addresses.</summary>
    public interface IIPAddressValidation
    {
        bool IsIPValid();
    }

    /// <summary>The connections a channel finds itself: its scan, no addresses to type.</summary>
    public class CommonChannelDetailControl : ChannelDetailControl
    {
        public CommonChannelDetailControl(string id)
            : base(id)
        {
        }
    }

    public class SimulationChannelDetailControl : CommonChannelDetailControl
    {
        public SimulationChannelDetailControl(string id)
            : base(id)
        {
        }
    }

    public class DiagnosisChannelDetailControl : CommonChannelDetailControl
    {
        public DiagnosisChannelDetailControl(string id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// The connections over a network: the IP addresses typed, or a browse of the channel. An
    /// address of the local host's range stands for this machine.
    /// </summary>
    public class OpcEthernetChannelDetailControl : ChannelDetailControl, IIPAddressValidation
    {
        public OpcEthernetChannelDetailControl(string id, bool restrictSingleConnection, string localHost, string localHostIpBase, string localHostIpAddressLastNodeMin, string localHostIpAddressLastNodeMax)
            : base(id)
        {
            this.RestrictSingleConnection = restrictSingleConnection;
            this.LocalHost = localHost;
            this.LocalHostIpBase = localHostIpBase;
            this.LocalHostIpAddressLastNodeMin = int.Parse(localHostIpAddressLastNodeMin);
            this.LocalHostIpAddressLastNodeMax = int.Parse(localHostIpAddressLastNodeMax);
        }

        public bool RestrictSingleConnection { get; }

        public string LocalHost { get; }

        public string LocalHostIpBase { get; }

        public int LocalHostIpAddressLastNodeMin { get; }

        public int LocalHostIpAddressLastNodeMax { get; }

        /// <summary>Every address typed is an IPv4 address, and only one where the page restricts to a single connection.</summary>
        public bool IsIPValid()
        {
            var addresses = this.Addresses;
            return (!this.RestrictSingleConnection || addresses.Count <= 1)
                   && addresses.All(address => IPAddress.TryParse(address, out var ip) && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && address.Count(c => c == '.') == 3);
        }
    }

    public class TcpIpWithCredentialsChannelDetailControl : OpcEthernetChannelDetailControl
    {
        public TcpIpWithCredentialsChannelDetailControl(string id, bool restrictSingleConnection, string localHost, string localHostIpBase, string localHostIpAddressLastNodeMin, string localHostIpAddressLastNodeMax)
            : base(id, restrictSingleConnection, localHost, localHostIpBase, localHostIpAddressLastNodeMin, localHostIpAddressLastNodeMax)
        {
        }
    }

    /// <summary>The connections of a fieldbus: the node addresses typed, or the channel's scan.</summary>
    public class FieldbusChannelDetailControl : ChannelDetailControl
    {
        public FieldbusChannelDetailControl(string id, bool restrictSingleConnection)
            : base(id)
        {
            this.RestrictSingleConnection = restrictSingleConnection;
        }

        public bool RestrictSingleConnection { get; }
    }
}
