namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp
{
    /// <summary>
    /// Command word of an ESDCP frame.
    /// </summary>
    public enum EsdcpCommand : ushort
    {
        Discover = 0x01,
        Identity = 0x02,
        ConfigSet = 0x04,
        ConfigAcknowledged = 0x05,
        ConfigRejected = 0x06,
        ConfigResp = 0x11,
        DoNotCare = 0xff
    }

    /// <summary>
    /// Option code of an ESDCP option.
    /// </summary>
    public enum EsdcpOpt : byte
    {
        Nop = 0x00,
        DeviceName = 0x01,
        IpAddress = 0x03,
        NetMask = 0x04,
        GatewayAddress = 0x05
    }

    /// <summary>
    /// Data type of an ESDCP option.
    /// </summary>
    public enum EsdcpType : byte
    {
        None = 0x00,
        String = 0x01,
        Ipv4 = 0x02
    }
}
