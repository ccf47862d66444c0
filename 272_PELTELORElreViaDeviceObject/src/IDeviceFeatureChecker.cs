/*
 * Checks one device feature; an out flag says whether target settings get overridden.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterfaceAttribute]
    public interface IDeviceFeatureChecker
    {
        bool CheckFeatureSupport(IDeviceObject devicObject, DeviceFeatureEnum feature, out bool bOverrideTargetSettings);
    }
}
