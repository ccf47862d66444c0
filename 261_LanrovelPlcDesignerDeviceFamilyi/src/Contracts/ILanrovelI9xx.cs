using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.DeviceFamilyi9xx.Contracts
{
    /// <summary>
    /// Written from its callers (no part declares it): the system interface under which the i9xx device family plug-in
    /// is registered, with the checks it serves: whether a device is an i9xx programmable device (its soft PLC) and
    /// whether an index of such a device is one of its soft PLC's parameters.
    /// </summary>
    public interface ILanrovelI9xx
    {
        bool IsI9xxProgrammableDevice(IDeviceObject devObj);

        bool IsI9xxSoftPlcParameter(IDeviceObject devObj, int parIndex);
    }
}
