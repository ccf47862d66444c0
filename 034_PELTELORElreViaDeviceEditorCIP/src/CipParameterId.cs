namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Parameter IDs of the scanner connector that the scanner page converts (written from its
    /// callers, with CIPConstants' IDs): the TCP flags of older configurations and the bit mask that
    /// replaces them.
    /// </summary>
    public enum CipParameterId
    {
        TCPFlags = CIPConstants.ETHERNETIPSCANNER_CONFIGURATION_DEPRECATED,
        TCPFlags2 = CIPConstants.ETHERNETIPSCANNER_TCPFLAGS,
    }
}
