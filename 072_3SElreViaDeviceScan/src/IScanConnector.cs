/*
 * One connector of a scan result, with its device type, its parameter count and its parameters
 * looked up by ID.
 */
namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanConnector
    {
        int DeviceType { get; }
        IScanParameter GetParameter(int parameterID);
        ushort NumParameters { get; }
    }
}
