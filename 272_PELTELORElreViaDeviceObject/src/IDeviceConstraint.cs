using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface is provided by the device constraint object
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceConstraint
    {
        /// <summary>
        /// When true, the limit counts matching devices at all nested levels instead of direct
        /// children only.
        /// </summary>
        bool CheckRecursive{ get; set;}
        /// <summary>
        /// Unsigned upper bound on how many devices matching DeviceIdentification are allowed.
        /// </summary>
        uint MaxNumber{ get; set;}
        IDeviceIdentification DeviceIdentification{ get; set;}
    }
}
