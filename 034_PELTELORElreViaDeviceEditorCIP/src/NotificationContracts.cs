using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The CIP devices' notification (a system instance): the buffers of the project's devices by kind.
    /// </summary>
    [ReleasedInterface]
    public interface ICIPNotification
    {
        /// <summary>The remote EtherNet/IP adapters below scanners.</summary>
        IDeviceManagerBuffer RemoteAdapterBuffer { get; }
    }
}

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// The EtherNet/IP adapter notification (a system instance): the buffers of the project's local adapters and modules.
    /// </summary>
    [ReleasedInterface]
    public interface IEnipAdapterNotification
    {
        IDeviceManagerBuffer LocalAdapterBuffer { get; }
        IDeviceManagerBuffer LocalModuleBuffer { get; }
    }
}
