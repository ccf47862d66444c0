/*
 * Gives each connection kind its own detail control type, deriving from either
 * CommonChannelDetailControl or FieldbusChannelDetailControl. Apart from the gateway's
 * DeviceConnection, none adds behaviour to its base, so each kind's address handling, settings key
 * and connection creation come from ChannelDetailControl under the id passed in.
 */
using Lanrovel.Gui.DeviceInsertion.Common.ChannelDetailControls;

namespace Lanrovel.Gui.DeviceInsertionControls.Online.ChannelDetailControls
{
    // The EASY Starter connection kinds, in no part, written from Connection, which creates them.
    public class UsbWithCredentialsChannelDetailControl : CommonChannelDetailControl
    {
        public UsbWithCredentialsChannelDetailControl(string id)
            : base(id)
        {
        }
    }

    public class CanChannelDetailControl : FieldbusChannelDetailControl
    {
        /// <summary>
        /// restrictSingleConnection is only stored by FieldbusChannelDetailControl, which exposes
        /// it as RestrictSingleConnection.
        /// </summary>
        public CanChannelDetailControl(string id, bool restrictSingleConnection)
            : base(id, restrictSingleConnection)
        {
        }
    }

    public class AdsEthercatChannelDetailControl : FieldbusChannelDetailControl
    {
        public AdsEthercatChannelDetailControl(string id, bool restrictSingleConnection)
            : base(id, restrictSingleConnection)
        {
        }
    }

    public class Ld2AdsEthercatChannelDetailControl : FieldbusChannelDetailControl
    {
        /// <summary>
        /// The name is used as it stands; the class behaves like its two fieldbus siblings.
        /// </summary>
        public Ld2AdsEthercatChannelDetailControl(string id, bool restrictSingleConnection)
            : base(id, restrictSingleConnection)
        {
        }
    }

    public class SingleEthernetConnectionControl : CommonChannelDetailControl
    {
        public SingleEthernetConnectionControl(string id)
            : base(id)
        {
        }
    }

    public class EthercatSlaveConnectionControl : CommonChannelDetailControl
    {
        public EthercatSlaveConnectionControl(string id)
            : base(id)
        {
        }
    }

    /// <summary>The connections through a gateway IPC to the devices on its bus.</summary>
    public class GatewayIpcChannelDetailControl : FieldbusChannelDetailControl
    {
        /// <summary>
        /// The gateway page is built like the other fieldbus pages; the bus behind the gateway is
        /// set afterwards through DeviceConnection.
        /// </summary>
        public GatewayIpcChannelDetailControl(string id, bool restrictSingleConnection)
            : base(id, restrictSingleConnection)
        {
        }

        /// <summary>Gets or sets the bus behind the gateway.</summary>
        internal ConnectionId DeviceConnection { get; set; }
    }
}
