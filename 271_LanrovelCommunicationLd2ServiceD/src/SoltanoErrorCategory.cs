/*
 * Categories for error codes; DriverResult sets Undefined whenever the code is None.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public enum SoltanoErrorCategory
    {
        Undefined,
        Win,
        Lanrovel,
        Gci,
        Device,
        Soltano,
        Udp,
        Esdcp,
        TcpIp,
        Usb,
        Ads,
        /// <summary>
        /// Invalid sits at 999, apart from the sequential categories 0 to 10.
        /// </summary>
        Invalid = 999,

        // Categories the ADS EtherCAT transport (524) reports.
        Connection = 5900,
        Transport = 5901,

        TransportLayer = 5902,
        Generic = 5903,
        Availability = 5904
    }
}
