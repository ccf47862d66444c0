using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Enum FlagsSupportedFunctions
    /// </summary>
    internal enum FlagsSupportedFunctions
    {
        /// <summary>
        /// The DHCP_ supported
        /// </summary>
        DHCP_SUPPORTED,
        /// <summary>
        /// The boot p_ supported
        /// </summary>
        BOOTP_SUPPORTED,
        /// <summary>
        /// The statici p_ supported
        /// </summary>
        STATICIP_SUPPORTED,
        /// <summary>
        /// The subnetmask_ supported
        /// </summary>
        SUBNETMASK_SUPPORTED,
        /// <summary>
        /// The gatewayadr_ supported
        /// </summary>
        GATEWAYADR_SUPPORTED,
        /// <summary>
        /// The ethspee d_ supported
        /// </summary>
        ETHSPEED_SUPPORTED,
        /// <summary>
        /// The ethduple x_ supported
        /// </summary>
        ETHDUPLEX_SUPPORTED,
        /// <summary>
        /// The op t_ auto_ reestablis h_ supported
        /// </summary>
        OPT_AUTO_REESTABLISH_SUPPORTED,
        /// <summary>
        /// The et h_ systemsetting s_ supported
        /// </summary>
        ETH_SYSTEMSETTINGS_SUPPORTED,
        /// <summary>
        /// The op t_ enabl e_ qos
        /// </summary>
        OPT_ENABLE_QOS
    }
}
