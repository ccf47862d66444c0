namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.Scan
{
    /// <summary>
    /// The device types of a scan result that the EtherNet/IP scanner factory handles (written from
    /// its callers): the device identification types of CIPConstants.
    /// </summary>
    public enum SlaveDeviceType
    {
        CANopen = CIPConstants.CANBUS_TYPE,
        EthernetIP = CIPConstants.ETHERNETIPTARGET_TYPE,
    }

    /// <summary>
    /// The parameters of a scanned EtherNet/IP device: the IDs CIPConstants gives the scanned
    /// device's parameters; the files name none for the product name, which takes the one after
    /// the scan's serial number.
    /// </summary>
    public enum EnIPParameterId
    {
        IP_Address = CIPConstants.ETHERNETIP_IPADDRESS,
        ProductType = CIPConstants.ETHERNETIP_PRODTYPE,
        MinorRevision = CIPConstants.ETHERNETIP_MINREV,
        ProductName = CIPConstants.ETHERNETIPSCAN_SERIALNUMER + 1,
    }

    /// <summary>The scan's parameters common to the scanned devices.</summary>
    public enum ScannerParameterId
    {
        SerialNumber = CIPConstants.ETHERNETIPSCAN_SERIALNUMER,
    }

    /// <summary>
    /// The values a scanned device that does not report them is taken to have: product type 12 (the
    /// CIP communications adapter) and minor revision 1.
    /// </summary>
    public enum EnIPParameterValues
    {
        ProductType = 12,
        MinorRevision = 1,
    }

    public static class ScannerHelper
    {
        /// <summary>The bytes of an IPv4 address.</summary>
        public const int IP4LENGTH = 4;
    }
}
