namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{
    /// <summary>The IDs of an EtherNet/IP target's address parameters in its connector (as CIPConstants).</summary>
    public enum EthernetIPParameterEnum : long
    {
        IPAddress = CIPConstants.ETHERNETIP_IPADDRESS,
        MACAddress = CIPConstants.ETHERNETIP_MACADDRESS,
        BootPEnable = CIPConstants.ETHERNETIP_BOOTP,
    }
}
