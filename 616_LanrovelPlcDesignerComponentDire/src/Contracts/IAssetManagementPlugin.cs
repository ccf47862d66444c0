using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Contracts
{
    /// <summary>
    /// The component directory plug-in as the host knows it: the system interface under which the
    /// component manager creates it. It keeps the hardware component list of each controller's
    /// applications up to date; no caller asks it for more.
    /// </summary>
    [ReleasedInterface]
    public interface IAssetManagementPlugin
    {
    }
}
